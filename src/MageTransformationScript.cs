using UnityEngine;

/// <summary>
/// On contact, tells any object tagged Monster to run TurnToSheep.
/// </summary>
public class MageTransformationScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if (coll.gameObject.tag == "Monster") {
			// SendMessage requires a receiver; a Monster without TurnToSheep makes Unity log an
			// error.
			coll.gameObject.SendMessage ("TurnToSheep");
		}
	}
}
