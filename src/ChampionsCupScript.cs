/*
 * Cup that destroys itself on a physics step once its player is gone.
 */
using UnityEngine;

public class ChampionsCupScript : MonoBehaviour {
	public CharacterController Player;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		if (!Player) {
			Destroy(gameObject);
		}
	}
}
