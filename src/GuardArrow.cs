/*
 * Arrow launched with a random forward and upward push on start, which destroys itself after
 * LifeTime seconds.
 */
using UnityEngine;

public class GuardArrow : MonoBehaviour {

	Vector3 _startPos;
	Transform _transform;
	Rigidbody2D _rigidbody;

	public float VertForce;
	public float LifeTime;
	float LifeTimer;

	// Use this for initialization
	void Start () {
		_transform = transform;

		_startPos = transform.position;

		// With VertForce 100, the push is 100 to 300 sideways and 100 to 150 upward.
		float forceX = Random.Range (VertForce, VertForce*3);
		float forceY = Random.Range (VertForce, VertForce*1.5f);
		
		GetComponent<Rigidbody2D>().AddForce(new Vector2(forceX, forceY));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate () {
		LifeTimer += Time.deltaTime;

		if (LifeTimer > LifeTime) {
			Destroy(gameObject);
		}
	}
}
