/*
 * Plays the hit sound, picks a random sprite for hero bomb blasts and removes itself after 2
 * seconds. While it exists, its trigger damages Monster objects by 2 and tells Tnt objects to
 * Detonate; a detonating crate spawns another blast, so blasts can chain.
 */
using UnityEngine;

public class BlastScript : MonoBehaviour {

	public BloodScript Spark;
	public SmokeScript Smoke;
	public AudioClip HitSound;
	public bool IsHeroBombBlast;
	public Sprite[] BlastSprites;

	// Use this for initialization
	void Start () {
		if(IsHeroBombBlast) {
			GetComponent<SpriteRenderer>().sprite = BlastSprites[Random.Range(0,BlastSprites.Length)];
		}
		GetComponent<AudioSource>().PlayOneShot(HitSound);
		Destroy(gameObject, 2.0f);
	}

	void OnTriggerEnter2D(Collider2D myTrigger) {
		if(myTrigger.gameObject.tag == "Monster") {
			if(myTrigger.gameObject) {
				myTrigger.gameObject.SendMessage("Damage", 2);
			}
			GetComponent<AudioSource>().PlayOneShot(HitSound);
		} else if(myTrigger.gameObject.tag == "Tnt") {
			if(myTrigger.gameObject) {
				myTrigger.gameObject.SendMessage("Detonate");
			}
		}

	}

	public void BlastSound () {
		GetComponent<AudioSource>().PlayOneShot(HitSound);
	}
}
