/*
 * On the first player entry, tells the game controller that princess saving has begun, then
 * disables itself so it cannot fire again.
 */
using UnityEngine;

public class PrincessTriggerScript : MonoBehaviour 
{

	private bool _isTriggered;

	[SerializeField] private LevelBlock LevelBlock;

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

	void OnTriggerEnter2D (Collider2D myTrigger)
	{
		if(_isTriggered) return;
		if (myTrigger.gameObject.tag.Equals("Player"))
		{
			LevelBlock.LevelController.GameController.PrincessSaving();
			_isTriggered = true;
			gameObject.SetActive(false);
		}
	}
}
