/*
 * Flings a bird off with a random push and spin, then after ThrowAwayTime makes its body
 * kinematic, straightens it and steers it toward a point 1.4 above the player. It is destroyed
 * when it touches a Player-tagged collider, and it also destroys itself once the player is gone.
 */
using UnityEngine;

public class NestboxBirdScript : MonoBehaviour {

	Transform _transform;

	public CharacterController Player;

	public float ThrowAwayTime;
	Rigidbody2D _rigidbody;
	public float Force;

	bool _isReturnTime;

	public float DistDelta;
	float AccelTime;
	float Speed;
	float CurSpeed;
	float _newX;
	float _newY;
	public float CurVertSpeed;
	public float VertSpeed;
	Vector3 _vector3x = new Vector3 (1f, 0f, 0f);
	Vector3 _vector3y = new Vector3 (0f, 1f, 0f);
	Vector3 _vector3z = new Vector3 (0f, 0f, 1f);
	Vector3 _curPos;
	public float FollowSpeed;
	public float HightDelta;

	// Use this for initialization
	void Start () {
		_transform = transform;

		_rigidbody = GetComponent<Rigidbody2D> ();

		// With Force 100, the push is 50 to 150 leftward and 100 to 250 upward.
		float forceX = Random.Range (-Force * 0.5f, -Force*1.5f);
		float forceY = Random.Range (Force, Force * 2.5f);
		
		GetComponent<Rigidbody2D>().AddForce(new Vector2(forceX, forceY));
		
		int torque = Random.Range (-1000, -500);
		
		GetComponent<Rigidbody2D>().AddTorque(torque);
		
		Invoke ("ReturnToNest", ThrowAwayTime);
	}
	
	// Update is called once per frame
	void Update () {
		if (!Player) {
			Destroy(gameObject);
		}

		if (_isReturnTime && Player && Player.CharacterControllerTransform) {
			
			_curPos = _transform.position;
			if (Player.CharacterControllerTransform.position.x - _transform.position.x > DistDelta) {
				// Outside the DistDelta band the bird moves at a constant FollowSpeed. Inside the
				// band it takes Speed, which is never assigned here and so stays 0, stopping
				// horizontal motion.
				CurSpeed = FollowSpeed;
			}
			else if (_transform.position.x - Player.CharacterControllerTransform.position.x > DistDelta) {
				CurSpeed = -FollowSpeed;
			}
			else {
				CurSpeed = Speed;
				AccelTime = 0f;
			}
			
			if (base.transform.position.y - Player.CharacterControllerTransform.position.y -1.4f > HightDelta) {
				// Vertical speed uses the full offset from the target height: VertSpeed 2 and an
				// offset of 3 give 6 downward.
				CurVertSpeed = -VertSpeed * (_transform.position.y - Player.CharacterControllerTransform.position.y  -1.4f);
			}
			else if (Player.CharacterControllerTransform.position.y +1.4f - base.transform.position.y > HightDelta) {
				CurVertSpeed = VertSpeed * (Player.CharacterControllerTransform.position.y +1.4f- _transform.position.y);
			}
			else {
				CurVertSpeed = 0f;
			}
			
			_newX = _curPos.x + CurSpeed * Time.deltaTime;
			_newY = _curPos.y + CurVertSpeed * Time.deltaTime;
			
			_transform.position = _vector3x * _newX + _vector3y * _newY + _vector3z * _curPos.z;
		}
	}

	void ReturnToNest () {
		_rigidbody.isKinematic = true;
		_transform.localRotation = Quaternion.identity;
		_isReturnTime = true;
	}



	void OnTriggerEnter2D (Collider2D coll) {
		// Until ReturnToNest runs, touching the player does not remove the bird.
		if (_isReturnTime) {
			if (coll.gameObject.tag == "Player") {
				Destroy (gameObject);
			}
		}
	}
}
