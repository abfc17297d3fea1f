/*
 * Keeps a cloud at its cached local start position. It deactivates itself in Start, snaps back on
 * each enable, and also snaps back every frame while ReturnTime is set.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
    private Transform _transform;
    public float Speed;
    public float Border;
    public GameObject Parent;
    public float MovDist;
    private Vector3 _startPos;
	public bool ReturnTime;
	// Use this for initialization

	void Awake(){
		// This caching is done in Awake because OnEnable runs before Start and reads both fields.
		_transform = transform;
		_startPos = _transform.localPosition;
		
	}

	void Start () {
        gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (ReturnTime)
			transform.localPosition = _startPos;
	}

	void OnEnable(){
		_transform.localPosition = _startPos;
	}
}
