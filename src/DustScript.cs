/*
 * Gives a dust particle one random push at start, then destroys it once its random lifetime of 0.2
 * to 0.5 seconds has passed.
 */
using UnityEngine;

public class DustScript : MonoBehaviour {

	public float VertForce;

	public float LifeTime;
	float LifeTimer;

	// Use this for initialization
	void Start () {
		LifeTime = Random.Range(0.2f,0.5f);
		// Integer Random.Range excludes its maximum, so the push runs from -300 to 299.
		int randomHorForce = Random.Range(-300,300);
		float randomVertForce = Random.Range(VertForce, VertForce*2);
		GetComponent<Rigidbody2D>().AddForce( new Vector2( randomHorForce, randomVertForce));
	}
	
	// Update is called once per frame
	void Update () {
		LifeTimer += Time.deltaTime;
		if( LifeTimer > LifeTime ) {
			Destroy(gameObject);
		}
	}
}
