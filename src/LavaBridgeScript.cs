/*
 * Drops bridge blocks one by one after the player enters the trigger. While the game is started,
 * FixedUpdate counts down BlocFallStep between drops and walks Blocks in order until the last one
 * falls. Reset rearms the bridge and returns every block to Idle.
 */
using UnityEngine;

public class LavaBridgeScript : MonoBehaviour 
{

	public bool IsFalling;
	public bool IsFallingEnd;
	private int _curBlockNum;
	public float BlocFallStep;
	private float _curBlocFallStep;
	public LavaBridgeBlockScript[] Blocks;

	private Transform _transform;
	private float _startX;

	void Start () {
		_curBlocFallStep = BlocFallStep;
		_transform = transform;	
		_startX = _transform.position.x;
	}

	void FixedUpdate () {

		if (IsFalling && !IsFallingEnd && GameController.isGameStarted)
		{
            _curBlocFallStep -= Time.deltaTime;
            // After Start, the first drop waits a full BlocFallStep. After Reset the step is 0, so
            // the first block falls on the next tick. With a step of 0.5 and four blocks, the last
            // block falls 1.5 s after the first.
            if (_curBlocFallStep <= 0 && !IsFallingEnd)
            {
                Blocks[_curBlockNum].DropDown();
                if (_curBlockNum == Blocks.Length - 1)
                {
                    _curBlocFallStep = 0;
                    IsFallingEnd = true;
                    _curBlockNum = 0;
                }
                else
                {
                    _curBlockNum++;
                    _curBlocFallStep = BlocFallStep;
                }
            }
		}
	}

	void OnTriggerEnter2D(Collider2D myTrigger)
	{	
		if (myTrigger.gameObject.tag == "Player" && IsFalling == false)
		{
            IsFalling = true;
		}
	}

	public void Reset()
	{
		_curBlocFallStep = 0;
		_curBlockNum = 0;
		IsFalling = false;
		IsFallingEnd = false;

		foreach (LavaBridgeBlockScript block in Blocks)
		{
			block.ReturnToStart ();
		}
	}
}
