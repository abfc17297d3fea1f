using UnityEngine;

/// <summary>
/// Records its local pose so a fallen bridge block can be restored.
/// </summary>
public class BridgeBlockScript : MonoBehaviour {

    public Vector3 _startPos;
	private Quaternion _startRotation;
	// Use this for initialization

	void Awake(){
		_startPos = transform.localPosition;
		_startRotation = transform.localRotation;
	}

	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ReturnToStart(){
		transform.localPosition = _startPos;
		transform.localRotation = _startRotation;
	}
}
