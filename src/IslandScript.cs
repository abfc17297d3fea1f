/*
 * Starts one of two swing animations on an island, chosen with equal chance, after a random delay
 * of up to two seconds. Each enable restores the local start position and draws a new delay.
 */
using UnityEngine;

public class IslandScript : MonoBehaviour {

	public bool MoveUp;
	private Animator _anim;
	private float _waitTimer;
	public Vector3 _startPos;

	void Awake(){
		_startPos = transform.localPosition;
	}

	void Start () {
		_anim = GetComponent<Animator>();
		_waitTimer = Random.Range(0f, 2f);
	}
	
	// Update is called once per frame
	void Update () {
		if (_waitTimer > 0){
			_waitTimer -= Time.deltaTime;
			if (_waitTimer <= 0){
				// The integer Random.Range excludes its max, so _rand is 0 or 1.
				int _rand = Random.Range(0, 2);
				if (_rand == 1)
					_anim.Play("SwingingUp");
				else
					_anim.Play("Swinging");
			}
		}
		
	}

	void OnEnable(){
		transform.localPosition = _startPos;
		_waitTimer = Random.Range(0f, 2f);
	}
}
