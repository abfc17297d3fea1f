using UnityEngine;

/// <summary>
/// The princess at the end of the rescue block: cheers when saved, then teleports home.
/// </summary>
public class GirlScript : MonoBehaviour {

	public GameObject TeleportEffect;
	private Animator _anim;

	void Start () {
		_anim = GetComponent<Animator>();
	}

	public void Saved () {
		_anim.Play("Saved");
	}

	// Invoked by name from PrincessStopTrigger.
	void TeleportHome () {
		Instantiate(TeleportEffect, transform.position, Quaternion.identity);
		gameObject.SetActive(false);
	}
}
