using UnityEngine;

/// <summary>
/// Sensor on a monster that counts touching a wall as landing.
/// </summary>
public class Monster_bot : MonoBehaviour
{

	private string _objName;
	public Monster Monster;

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
		_objName = myTrigger.gameObject.name;
		// Only after 0.3 s of jumping, so the wall touched at launch does not end the jump.
		if (_objName == "Wall" && Monster.JumpTime > 0.3f)
		{
			Monster.isGrounded = true;
		}
	}

}
