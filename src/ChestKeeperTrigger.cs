/*
 * Calls KeeperClose on the linked MonsterBiter the first time a Player-tagged object enters the
 * trigger. _isTriggered blocks any repeats.
 */
using UnityEngine;

public class ChestKeeperTrigger : MonoBehaviour 
{

	private bool _isTriggered;

	[SerializeField] private MonsterBiter _MonsterBiter;

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

	void OnTriggerEnter2D(Collider2D myTrigger)
	{	
		if (myTrigger.gameObject.tag == "Player"&& _isTriggered==false)
		{
		   _isTriggered = true;
			_MonsterBiter.KeeperClose();
		}
	}
}
