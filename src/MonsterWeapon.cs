/*
 * Turns trigger contacts into messages: Player-tagged objects get DeathAhead, Tnt-tagged ones get
 * Detonate, and each contact plays HitSound.
 */
using UnityEngine;

public class MonsterWeapon : MonoBehaviour
{
	public AudioClip HitSound;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	void OnTriggerEnter2D (Collider2D myTrigger)
	{
		if (myTrigger.gameObject.tag == "Player")
		{
			myTrigger.gameObject.SendMessage("DeathAhead");
			GetComponent<AudioSource>().PlayOneShot(HitSound);
		}
		if (myTrigger.gameObject.tag == "Tnt")
		{
			myTrigger.gameObject.SendMessage("Detonate");
			GetComponent<AudioSource>().PlayOneShot(HitSound);
		}
	}

}
