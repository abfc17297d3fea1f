/*
 * On the first player contact, stops the player, marks the princess saved, opens the level's big
 * chest and disables this trigger. When PrincessSaved returns true, the princess's TeleportHome
 * runs two seconds later through Invoke.
 */
using UnityEngine;

public class PrincessStopTrigger : MonoBehaviour 
{

	private bool _isTriggered;

	[SerializeField] private LevelBlock LevelBlock;
	[SerializeField] private GirlScript Princess;

	void Start () 
	{

	}

	void Update () 
	{

	}

	void OnTriggerEnter2D (Collider2D myTrigger)
	{
		if (_isTriggered) return;
		if (myTrigger.gameObject.tag.Equals("Player"))
		{
            GameController.PlayerCharacter.StopWalking();
			Princess.Saved ();
		    if (LevelBlock.LevelController.GameController.PrincessSaved())
		    {
		        Princess.Invoke("TeleportHome", 2);
		    }
		    _isTriggered = true;
            LevelBlock.OpenBigChest();
            gameObject.SetActive(false);
		}
	}
}
