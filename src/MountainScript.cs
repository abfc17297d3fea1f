/*
 * Scrolls a background object along x at Speed plus SpeedCoef times the level speed. Outside the
 * tutorial, an object more than 22 units from the level controller is recycled: islands are
 * destroyed, and anything else is moved 20 units to the controller's other side at a random
 * height.
 */
using UnityEngine;

public class MountainScript : MonoBehaviour {

    public LevelController LevelController;
    private Transform _lcTransform;
	private Vector3 _curPos;
	private Vector3 _startPos;
    public float Speed;
    public bool IsIsland;
	public float SpeedCoef = .1f;

	private Transform _transform;

    private Vector3 _vector3x = new Vector3(1, 0, 0);
    private Vector3 _vector3y = new Vector3(0, 1, 0);
    private Vector3 _vector3z = new Vector3(0, 0, 1);

	// Use this for initialization
	void Start () {
        _transform = transform;
        _lcTransform = LevelController.transform;
		_curPos = _transform.position;
		_startPos = _transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        _transform.position += _vector3x * (Speed + LevelController.CurSpeed * SpeedCoef) * Time.deltaTime;

		// With the controller at x 100 and the object at 77, the gap is 23, so the object moves to
		// x 120. The new y is the controller's y plus -10 to 9, and z is kept.
		if (_lcTransform.position.x - _transform.position.x > 22 && !LevelController.GameController.IsTutorial){
			if (IsIsland)
				Destroy(gameObject);
			else
				_transform.position = _vector3x * (_lcTransform.position.x + 20) + _vector3y * (_lcTransform.position.y + Random.Range(-10, 10)) + _vector3z * _transform.position.z;
		}

		// This mirrors the case above. An object more than 22 units ahead reappears 20 units
		// behind the controller.
		if (_transform.position.x - _lcTransform.position.x > 22 && !LevelController.GameController.IsTutorial){
			_transform.position = _vector3x * (_lcTransform.position.x - 20) + _vector3y * (_lcTransform.position.y + Random.Range(-10, 10)) + _vector3z * _transform.position.z;
		}


	}

	/// <summary>
	/// Reset and GoToStart both restore the position cached in Start.
	/// </summary>
	public void Reset(){
		_transform.position = _startPos;
	}

	public void GoToStart(){
        _transform.position = _startPos;
	}
}
