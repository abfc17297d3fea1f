/*
 * Moves a background cloud left each frame by its own Speed plus a tenth of the level controller's
 * CurSpeed. Once the cloud trails the controller by more than Border on x, it jumps forward by
 * MovDist.
 */
using UnityEngine;

public class BackCloud : MonoBehaviour {

    private Transform _transform;
    private Vector3 _curPos;
    public float Speed;
    public float Border;
    public LevelController LevelController;
    private Transform _parentTransform;
    public float MovDist;

    private Vector3 _vectorSpeed;
    private Vector3 _vectrorMovDist;
    private Vector3 _vector3x = new Vector3(1, 0, 0);
	// Use this for initialization
	void Start () {
        _transform = transform;
        _parentTransform = LevelController.transform;
        _vectorSpeed = new Vector3(-Speed, 0, 0);
        _vectrorMovDist = new Vector3(MovDist, 0, 0);
        _curPos = _transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        _curPos = _transform.position;
        // Both terms point toward negative x. For example, Speed 2 and CurSpeed 10 move it 3 units
        // per second.
        _transform.position = _curPos + _vectorSpeed * Time.deltaTime - _vector3x * (LevelController.CurSpeed * .1f * Time.deltaTime);

        if (_parentTransform.position.x - _transform.position.x > Border){
            // The jump adds MovDist to the position from before this frame's move. For example, x
            // 5 with MovDist 40 gives x 45.
            _transform.position = _curPos + _vectrorMovDist;
        }
	}
}
