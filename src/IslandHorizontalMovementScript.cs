/*
 * Stores the local position in Awake and restores it each time the object is enabled, undoing any
 * movement made while it was active.
 */
using UnityEngine;

public class IslandHorizontalMovementScript : MonoBehaviour 
{

	public Vector3 _startPos;

	void Awake () 
	{
		_startPos = transform.localPosition;
	}

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

	void OnEnable()
	{
		transform.localPosition = _startPos;
	}
}
