/*
 * Drives a guard that follows the player and shoots arrows. It tracks the UI combo score, which
 * decays by one every three seconds and is capped at MaxCombo. Its fire countdown runs only while
 * Monster colliders are inside its trigger, and each shot sets the next delay to 2 - 1.5 *
 * combo/MaxCombo seconds. When the player dies, the guard becomes a physics body with a random
 * push and spin, and it stops following.
 */
using UnityEngine;

public class TowerGuardScript : MonoBehaviour {
    
    private Transform _transform;

    public CharacterController Player;

    private Vector3 _curPos;
    public float DistDelta;
    private float AccelTime;
    private float CurSpeed;
    public float FollowSpeed;
    public float Speed;
    public float HightDelta;
    public float VertSpeed;
    public float Acceleration;
    public float _curVertSpeed;

    private Vector3 _vector3x = new Vector3(1, 0, 0);
    private Vector3 _vector3y = new Vector3(0, 1, 0);
    private Vector3 _vector3z = new Vector3(0, 0, 1);

    public GameObject GuardSprite;

    private Animator _guardAnim;
    private Rigidbody2D _playerRigidBody;
    public float _curDist;
    public bool _coll;
    private float _newX;
    private float _newY;
    private float _newZ;

	private Rigidbody2D _rigidbody;

	private bool _isDead;
	private float _fireRate = 2f;
	private float _fireTimer = 1f;

	public GameObject GuardArrow;

	private float _curCombo;
	public float MaxCombo;

    private Transform _guardTransform;
    private Vector3 _baseGuardScale;

	public ParticleSystem _particles;
	// Use this for initialization
	void Start () {
        _transform = transform;
        _guardAnim = GuardSprite.GetComponent<Animator>();
        _playerRigidBody = Player.GetComponent<Rigidbody2D>();
		_rigidbody = GetComponent<Rigidbody2D>();
        _guardTransform = GuardSprite.transform;
        _baseGuardScale = _guardTransform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        if (!Player)
            Destroy(gameObject);
       
		if (!_isDead && Player.IsDead) {
			_isDead = true;
			// The integer Random.Range with equal bounds returns 200, so the push on x is fixed.
			// The push on y is 100 to 299, and the torque is -1000 to -501.
			int _newForceX = Random.Range(200, 200);
			int _newForceY = Random.Range(100, 300);
			int _newTorque = Random.Range(-1000, -500);
			_rigidbody.isKinematic = false;
			_rigidbody.AddTorque(_newTorque);
			_rigidbody.AddForce(new Vector2(_newForceX, _newForceY));
		}

		// Only a higher ComboPoints raises _curCombo, so a falling UI combo does not lower it.
		if (UIController.ComboPoints > _curCombo)
			_curCombo = UIController.ComboPoints;

		if (_curCombo > 0)
			_curCombo -= Time.deltaTime / 3f;

		if (_curCombo >= MaxCombo)
			_curCombo = MaxCombo;

		
		// The timer starts at 1 second. Full combo gives a 0.5 second delay, and zero combo gives
		// 2 seconds.
		if (_fireTimer <= 0) {
			Instantiate(GuardArrow, _transform.position, Quaternion.identity);
			_fireTimer = _fireRate - 1.5f * _curCombo / MaxCombo;
		}
		
		// Firing happens before this return, so a dead guard still shoots while Monsters are in
		// range. Once physics owns the body, following stops.
		if (_isDead)
			return;
			

        _curPos = _transform.position;

        if (Player && Player.CharacterControllerTransform){
            // Both branches steer toward the player's x plus DistDelta, at FollowSpeed times the
            // gap.
            if (Player.CharacterControllerTransform.position.x - _transform.position.x > -DistDelta){
                AccelTime += Time.deltaTime;
                CurSpeed = FollowSpeed * (Player.CharacterControllerTransform.position.x - _transform.position.x + DistDelta);
            } else if (_transform.position.x - Player.CharacterControllerTransform.position.x > DistDelta){
                AccelTime += Time.deltaTime;
                CurSpeed = - FollowSpeed * (_transform.position.x - Player.CharacterControllerTransform.position.x - DistDelta);
            } else {
                CurSpeed = Speed;
                AccelTime = 0f;
            }
            _newX = _curPos.x + CurSpeed * Time.deltaTime;

            // The guard rests 0.9 units above the player and takes on the player's upward velocity
            // on contact.
            _curDist = transform.position.y - Player.CharacterControllerTransform.position.y - 0.9f;

			if (_curDist <= 0 && !Player.IsDead) {
				if (_playerRigidBody.velocity.y > 0){
                    _curVertSpeed = _playerRigidBody.velocity.y;
                    _newY = Player.CharacterControllerTransform.position.y + 0.9f;
                }
			} else {
                _curVertSpeed -= Acceleration * Time.deltaTime;
                _newY = _curPos.y + _curVertSpeed * Time.deltaTime;
            }
            _transform.position = _vector3x * _newX + _vector3y * _newY + _vector3z * _curPos.z;
		}

	}

	/// <summary>
	/// This runs once per Monster collider per physics step. In that step, Time.deltaTime is the
	/// fixed step, so each Monster drains one second per second, and two Monsters halve the wait.
	/// </summary>
	void OnTriggerStay2D(Collider2D coll){
		if (coll.gameObject.tag == "Monster")
		    _fireTimer -= Time.deltaTime;
	}


}
