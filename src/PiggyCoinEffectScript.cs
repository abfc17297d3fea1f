/*
 * Makes an effect follow the character. On x, it heads for a point DistDelta ahead of the
 * character at a speed proportional to the gap. On y, it rests 0.6 units above the character: on
 * contact it takes on the character's upward velocity, and otherwise it falls under Acceleration.
 * It destroys itself once Character is gone.
 */
using UnityEngine;

public class PiggyCoinEffectScript : MonoBehaviour {

    private Transform _transform;

    public CharacterController Character;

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

    public GameObject CrownSprite;

    private Animator _crownAnim;
    private Rigidbody2D _characterRigidBody;
    public float _curDist;
    public bool _coll;
	private float _newX;
	private float _newY;
    private float _newZ;

    private float _curCombo;
    public float MaxCombo;

    private Transform _crownTransform;
    private Vector3 _baseCrownScale;

    public ParticleSystem _particles;
	// Use this for initialization
	void Start () {
        _transform = transform;
        _crownAnim = CrownSprite.GetComponent<Animator>();
        _characterRigidBody = Character.GetComponent<Rigidbody2D>();
        _crownTransform = CrownSprite.transform;
        _baseCrownScale = _crownTransform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        if (!Character)
            Destroy(gameObject);

        _curPos = _transform.position;

        // Destroy takes effect only at the end of the frame, so this check keeps the rest of the
        // frame from using a missing character.
        if (Character && Character.CharacterControllerTransform){
            // Both branches steer toward the character's x plus DistDelta. With DistDelta 1 and
            // FollowSpeed 2, a character at 10 and an effect at 9 give a speed of 4.
            if (Character.CharacterControllerTransform.position.x - _transform.position.x > -DistDelta){
                AccelTime += Time.deltaTime;
                CurSpeed = FollowSpeed * (Character.CharacterControllerTransform.position.x - _transform.position.x + DistDelta);
            } else if (_transform.position.x - Character.CharacterControllerTransform.position.x > DistDelta){
                AccelTime += Time.deltaTime;
                CurSpeed = - FollowSpeed * (_transform.position.x - Character.CharacterControllerTransform.position.x - DistDelta);
            } else {
                CurSpeed = Speed;
                AccelTime = 0f;
            }
			_newX = _curPos.x + CurSpeed * Time.deltaTime;

            // A negative value means the effect is at or below its resting offset of 0.6 units
            // above the character.
            _curDist = transform.position.y - Character.CharacterControllerTransform.position.y - 0.6f;

			if (_curDist <= 0) {
				// If the character is not rising, _newY keeps its value from the last frame, so
				// the effect holds that height.
				if (_characterRigidBody.velocity.y > 0){
					_curVertSpeed = _characterRigidBody.velocity.y;
					_newY = Character.CharacterControllerTransform.position.y + 0.6f;
                }
			} else {
				// Above the offset, the vertical speed keeps dropping, which gives a ballistic
				// fall back onto the character.
				_curVertSpeed -= Acceleration * Time.deltaTime;
				_newY = _curPos.y + _curVertSpeed * Time.deltaTime;
            }
            _transform.position = _vector3x * _newX + _vector3y * _newY + _vector3z * _curPos.z;
		}

	}



}
