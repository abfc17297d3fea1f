using UnityEngine;

/// <summary>
/// Bird that flies off when touched by the player and resets after 10 s.
/// </summary>
public class BirdScript : MonoBehaviour {
    public bool isTriggered;
    public GameObject Parent;

    private float _direction;
    public float _flightTime;
    
    private Vector3 _startPos;
    private Vector3 _curPos;

    private Vector3 _directionVector;
	// Use this for initialization
	void Start () {
        _curPos = transform.position;
        // Straight up until a trigger picks the random direction and renews this vector.
        _directionVector = new Vector3(_direction, 10, 0);

	}
	
	// Update is called once per frame
	void Update () {
        if (isTriggered){
            _curPos += _directionVector * Time.deltaTime;
            _flightTime += Time.deltaTime;
            if (_flightTime > 10){
                _curPos = Parent.transform.position;
                isTriggered = false;
                _flightTime = 0;
            }
            transform.position = _curPos;
        }
	}

    void OnTriggerEnter2D(Collider2D Coll) {
        if (Coll.gameObject.tag == "Player"){
            isTriggered = true;
            _direction = Random.Range(-10, 10);
            _directionVector = new Vector3(_direction, 10, 0);
        }
    }
}
