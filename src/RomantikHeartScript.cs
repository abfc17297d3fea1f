/*
 * Makes a heart follow the player and pulse faster as points come in. Each rise in
 * GameController.Points adds to a bonus capped at 20 that decays by one per second, and the Puls
 * animation restarts every 1 - bonus/20 seconds. Movement steers toward the player only outside
 * dead zones: DistDelta on x, and HightDelta around a point 1.4 units above the player on y.
 */
using UnityEngine;

public class RomantikHeartScript : MonoBehaviour {

    private Transform _transform;

    public CharacterController Player;

    private Vector3 _curPos;
    public float DistDelta;
    private float AccelTime;
    private float CurSpeed;
    public float FollowSpeed;
    public float Speed;
    public float _curVertDist;
    public float HightDelta;
    public float VertSpeed;
    public float Acceleration;
    public float CurVertSpeed;

    private Vector3 _vector3x = new Vector3(1, 0, 0);
    private Vector3 _vector3y = new Vector3(0, 1, 0);
    private Vector3 _vector3z = new Vector3(0, 0, 1);

    private float _newX;
    private float _newY;

	private float _pulsFrq = 1;
	public float _pulsTimer;

	private float _curPoints;
	private float _prevPoints;
	public float _pointsBonus;

	private Animator _heartAnim;
	// Use this for initialization
	void Start () {
		_transform = transform;
		_heartAnim = GetComponent<Animator>();
		_pulsTimer = _pulsFrq;
	}
	
	// Update is called once per frame
	void Update () {
        if (!Player) {
            Destroy(gameObject);
            // This returns at once because the code below reads Player.
            return;
        }

		_curPoints = Player.LevelController.GameController.Points;

		if (_curPoints > _prevPoints) {
			_pointsBonus += _curPoints - _prevPoints;
			// This raises _prevPoints to the current total, so each point counts once. A drop in
			// Points changes nothing.
			_prevPoints += _curPoints - _prevPoints;
		}
		if (_pointsBonus > 20f) {
			_pointsBonus = 20;
		}

		_pulsTimer -= Time.deltaTime;
		if (_pulsTimer <= 0) {
			// A bonus of 10 makes the next pulse come after 0.5 seconds. At the cap of 20, the
			// interval is 0, so it pulses every frame.
			_pulsTimer = _pulsFrq - _pointsBonus / 20f;
			_heartAnim.Play("Puls");
		}

		if (_pointsBonus > 0)
			_pointsBonus -= Time.deltaTime;
       

        _curPos = _transform.position;

        if (Player && Player.CharacterControllerTransform){
            // Beyond the dead zone, speed is proportional to the excess. With DistDelta 1 and
            // FollowSpeed 2, a player 3 units ahead gives a speed of 4. Inside the zone, the heart
            // drifts at Speed.
            if (Player.CharacterControllerTransform.position.x - _transform.position.x > DistDelta){
                CurSpeed = FollowSpeed * (Player.CharacterControllerTransform.position.x - _transform.position.x - DistDelta);
            } else if (_transform.position.x - Player.CharacterControllerTransform.position.x > DistDelta){
                CurSpeed = - FollowSpeed * (_transform.position.x - Player.CharacterControllerTransform.position.x - DistDelta);
            } else {
                CurSpeed = Speed;
                AccelTime = 0f;
            }
			
			if (transform.position.y - Player.CharacterControllerTransform.position.y - 1.4f > HightDelta){
				// Unlike the x axis, the vertical speed uses the whole gap to the target height,
				// not just the part beyond HightDelta.
				CurVertSpeed = - VertSpeed * (_transform.position.y - Player.CharacterControllerTransform.position.y - 1.4f);
			} else if (Player.CharacterControllerTransform.position.y + 1.4f - transform.position.y > HightDelta){
				CurVertSpeed = VertSpeed * (Player.CharacterControllerTransform.position.y + 1.4f - _transform.position.y);
			} else {
				CurVertSpeed = 0;
			}
            _newX = _curPos.x + CurSpeed * Time.deltaTime;
            _newY = _curPos.y + CurVertSpeed * Time.deltaTime;
            _transform.position = _vector3x * _newX + _vector3y * _newY + _vector3z * _curPos.z;
		}

	}
}
