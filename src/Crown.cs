/*
 * Floats a crown over the character, scaling its sprite and toggling particles by a combo value
 * that follows UIController.ComboPoints upward, decays by one per second and is capped at
 * MaxCombo. Horizontally it is pulled toward a point DistDelta ahead of the character. Vertically
 * it rides the character's upward velocity at a perch 0.9 above it, and otherwise falls under
 * Acceleration.
 */
using UnityEngine;

public class Crown : MonoBehaviour {
	public CharacterController Character;
	Transform _transform;
	Vector3 _vector3x = new Vector3 (1f, 0f, 0f);
	Vector3 _vector3y = new Vector3 (0f, 1f, 0f);
	Vector3 _vector3z = new Vector3 (0f, 0f, 1f);
	Vector3 _curPos;
	public float DistDelta;
	float AccelTime;
	float CurSpeed;
	public float FollowSpeed;
	public float Speed;
	public float HightDelta;
	public float VertSpeed;
	public float Acceleration;
	public float _curVertSpeed;
	public GameObject CrownSprite;
	Animator _crownAnim;
	Rigidbody2D _characterRigidBody;

	public float _curDist;
	public bool _coll;
	float _newX;
	float _newY;
	float _newZ;

	float _curCombo;

	public float MaxCombo;
	Transform _crownTransform;
	Vector3 _baseCrownScale;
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
		if (!Character) {
			Destroy(gameObject);
		}

		if (UIController.ComboPoints > _curCombo) {
			_curCombo = UIController.ComboPoints;
		}

		if (_curCombo > 0f) {
			_curCombo -= Time.deltaTime;
		}

		if (_curCombo >= MaxCombo) {
			_curCombo = MaxCombo;
		}

		if (_curCombo > 1f) {
			_particles.gameObject.SetActive (true);
		} 
		else {
			_particles.gameObject.SetActive (false);
		}

		// Scale goes from the base scale at combo 0 to double at MaxCombo, so a combo of 5 of 10
		// gives 1.5 times.
		_crownTransform.localScale = _baseCrownScale * (1f + _curCombo/MaxCombo);

		_curPos = _transform.position;
		if (Character && Character.CharacterControllerTransform) {
			// Both branches pull toward a point DistDelta ahead of the character: DistDelta 1 with
			// both at x 0 gives FollowSpeed forward. The constant-Speed branch runs only when the
			// crown sits exactly DistDelta ahead.
			if (Character.CharacterControllerTransform.position.x - _transform.position.x > -DistDelta) {
				AccelTime += Time.deltaTime;
				CurSpeed = FollowSpeed * (Character.CharacterControllerTransform.position.x - _transform.position.x + DistDelta);
			}
			else if (_transform.position.x - Character.CharacterControllerTransform.position.x > DistDelta) {
				AccelTime += Time.deltaTime;
				CurSpeed = -FollowSpeed * (_transform.position.x - Character.CharacterControllerTransform.position.x - DistDelta);
			}
			else {
				CurSpeed = Speed;
				AccelTime = 0f;
			}
				
			_newX = _curPos.x + CurSpeed * Time.deltaTime;

			_curDist = base.transform.position.y - Character.CharacterControllerTransform.position.y - 0.9f;
			if (_curDist <= 0f) {
				// At or below the perch the crown only follows upward motion, copying the rising
				// speed so that the falling branch continues from it. Otherwise _newY keeps last
				// frame's value.
				if (_characterRigidBody.velocity.y > 0f) {
					_curVertSpeed = _characterRigidBody.velocity.y;
					_newY = Character.CharacterControllerTransform.position.y + 0.9f;
				}
			}
			else {
				_curVertSpeed -= Acceleration * Time.deltaTime;
				_newY = _curPos.y + _curVertSpeed  * Time.deltaTime;
			}

			_transform.position = _vector3x * _newX + _vector3y * _newY + _vector3z * _curPos.z;
		}
	}
}
