/*
 * Counts down to a Blast. A thrown bomb is pushed right by a force of 2000, while a dropped one
 * plays its sound and blows after 0.3 s. On touching a Monster it turns kinematic and parents
 * itself to it, riding along until the blast.
 */
using UnityEngine;

public class BombScript : MonoBehaviour {

	public GameObject Blast;
	public float LifeTime;
	public float BlastTime;
	private float _lifeTimer;
	private Transform _transform;
	public bool IsThrowingBomb;
	public AudioClip DropBombSound;

	// Use this for initialization
	void Start () {
		_transform = transform;
		if(IsThrowingBomb) {
			GetComponent<Rigidbody2D>().AddForce(new Vector2(2000, 0));
		}else {
			GetComponent<AudioSource>().PlayOneShot(DropBombSound);
			LifeTime = 0.3f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		_lifeTimer += Time.deltaTime;
		
		if(_lifeTimer > LifeTime ) {
			Instantiate(Blast, _transform.position + new Vector3(1, -1, 0), Quaternion.identity);
			GetComponent<SpriteRenderer>().enabled = false;
			GetComponent<BoxCollider2D>().enabled = false;
			Destroy(gameObject, 2.0f);
			// The spent bomb stays hidden for its last 2 seconds. Subtracting 20 keeps the timer
			// below LifeTime, so no second Blast spawns.
			_lifeTimer -=20;
			
		}
	}
	
	
	void  OnTriggerEnter2D(Collider2D myTrigger)
	{
		if(myTrigger.gameObject.tag == "Monster") {
			GetComponent<Rigidbody2D>().isKinematic = true;
			_transform.parent = myTrigger.gameObject.transform;
		}
	}
}
