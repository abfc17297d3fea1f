/*
 * While a player-tagged object stays in this trigger and GameController.TowerJump is set, the game
 * phase becomes 2.
 */
using UnityEngine;

public class PhaseTrigger : MonoBehaviour {

	public GameController GameController;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerStay2D(Collider2D myTrigger) {
		if (myTrigger.gameObject.tag == "Player" && GameController.TowerJump){
			GameController.Phase = 2;
		}
	}
}
