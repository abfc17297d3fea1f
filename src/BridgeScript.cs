/*
 * Collapses a bridge block by block once the player enters its trigger. Every BlocFallStep
 * seconds, the next block in array order gets a non-kinematic Rigidbody2D, so physics drops it.
 * Reset makes every block kinematic again and returns it to its start pose.
 */
using UnityEngine;

public class BridgeScript : MonoBehaviour {

    public bool IsFalling;
    public bool IsFallingEnd;
    private int _curBlockNum;
    public float BlocFallStep;
    private float _curBlocFallStep;
    public BridgeBlockScript[] Blocks;

    private Transform _transform;

    private float _startX;
	// Use this for initialization
	void Start () {
        _curBlocFallStep = BlocFallStep;
        _transform = transform;
        _startX = _transform.position.x;
	}

	// Update is called once per frame
	void Update () {
        if (IsFalling && !IsFallingEnd){
            _curBlocFallStep -= Time.deltaTime;
            // From the value set in Start, four blocks with BlocFallStep 0.5 drop at 0.5, 1, 1.5
            // and 2 seconds after the trigger.
            if (_curBlocFallStep <= 0 && !IsFallingEnd){
                Blocks[_curBlockNum].GetComponent<Rigidbody2D>().isKinematic = false;

                // After the last block, IsFallingEnd stops the countdown, and the index goes back
                // to 0.
                if (_curBlockNum == Blocks.Length - 1){
                    _curBlocFallStep = 0;
                    IsFallingEnd = true;
                    _curBlockNum = 0;
                }
                else{
                    _curBlockNum += 1;
                    _curBlocFallStep = BlocFallStep;
                }
            }
        }
	}

    void OnTriggerEnter2D(Collider2D myTrigger) {
        if (myTrigger.gameObject.tag == "Player" && !IsFalling){
            IsFalling = true;
        }
    }

    public void Reset() {
        _curBlocFallStep = 0;
        _curBlockNum = 0;
        IsFalling = false;
        IsFallingEnd = false;
        foreach (BridgeBlockScript _block in Blocks) {
            // The block must be made kinematic before ReturnToStart, or gravity would pull it off
            // its restored pose.
            _block.GetComponent<Rigidbody2D>().isKinematic = true;
            _block.ReturnToStart(); 
        }
    }
}
