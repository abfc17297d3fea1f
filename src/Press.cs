/*
 * Runs a repeating cycle: wait, fall until touching the floor, wait, then rise back to the
 * starting height. One flag is set for each phase, and CurTimer times the waits.
 */
using UnityEngine;

public class Press : MonoBehaviour
{
    public bool IsIdle;
    public bool IsFalling;
    public bool IsDown;
    public bool IsLift;
    public float FallingSpeed;
    public float IdleTimeout;
    public float DownTimeout;
    public float LiftSpeed;
    private Vector3 _startPos;
    private Transform _transform;
    public float CurTimer;
	// Use this for initialization
	void Start ()
	{
		// Lifting stops when the object gets back to this height.
		_startPos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if (IsIdle)
	    {
	        CurTimer += Time.deltaTime;
            GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
            if(CurTimer>=IdleTimeout)
            {
                IsIdle = false;
                IsFalling = true;
                CurTimer = 0;
            }
	    }
        // Falling has no time limit and ends only on contact with an object tagged Floor. CurTimer
        // is not reset when falling ends, so time spent falling counts toward DownTimeout.
        if (IsFalling)
        {
            CurTimer += Time.deltaTime;
        }

	    if (IsDown)
	    {
	        CurTimer += Time.deltaTime;
	        if (CurTimer >= DownTimeout)
	        {
	            IsDown = false;
	            IsLift = true;
                CurTimer = 0;
	        }	       
	    }

	    if (IsLift)
	    { 
            GetComponent<Rigidbody2D>().velocity = new Vector2(0,LiftSpeed);
            // Rises at LiftSpeed until at or above the start height. The upward velocity lasts
            // until the idle phase zeroes it on the next frame.
            if(transform.position.y>=_startPos.y)
            {
                IsLift = false;
                IsIdle = true;
                CurTimer = 0;
            }   
        }
		
	}

    void OnCollisionStay2D(Collision2D Coll)
    {
        if (Coll.gameObject.tag == "Floor" && IsFalling)
        {
            IsFalling = false;
            IsDown = true;
        }
    }


}
