using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Updates the text and plays the blink animation only when the score changes.
/// </summary>
public class ScoreScript : MonoBehaviour {
	
	public static ScoreScript Instance;

	public int Score;
	
	private int ShownScore;

    Text text;
	
	private Animator _animScore;
	
	void Awake () {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		text = GetComponent <Text> ();
		_animScore = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Score!=ShownScore){
			text.text = ""+Score;
			ShownScore = Score;
			_animScore.Play("Blink");
		}

	}

	/// <summary>
	/// The game-over screen shows the run's final score at once, without the blink.
	/// </summary>
	public void GameOver () {
		text.text = ""+Score;
		ShownScore = Score;
	}
}
