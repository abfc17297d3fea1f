/*
 * Destroys itself after 5 s and gets a random spin and upward push with the same ranges as
 * Monster.Death.
 */
using UnityEngine;

public class MonsterFaceScript : MonoBehaviour
{
	void Start ()
	{
		Destroy(gameObject, 5.0f);

		var RandomAngle = Random.Range (-700, 700);
		GetComponent<Rigidbody2D>().AddTorque (RandomAngle);
		var RandomForceX = Random.Range (-600, 600);
		GetComponent<Rigidbody2D>().AddForce(new Vector2(RandomForceX,200));
	}

	void Update ()
	{

	}

}
