/*
 * A helmet that, on KnockOff, detaches from its parent, turns dynamic and is thrown upward with
 * random spin and sideways force. It is destroyed three seconds later.
 */
using UnityEngine;

public class HelmScript : MonoBehaviour 
{

	private Rigidbody2D _rigidbody;

	void Start () 
	{
		_rigidbody = gameObject.GetComponent<Rigidbody2D> ();
		// Raises the center of mass 0.66 units above the pivot.
		_rigidbody.centerOfMass = new Vector2 (0, 0 + 0.66f);
	}
	
	void Update () 
	{
		
	}

	public void KnockOff()
	{
		gameObject.GetComponent<Transform> ().parent = null;
		_rigidbody.isKinematic = false;

		_rigidbody.AddTorque(Random.Range (-700, 700));
        _rigidbody.AddForce(new Vector2(Random.Range(-600, 600),650));
		Destroy (gameObject,3);
	}
}
