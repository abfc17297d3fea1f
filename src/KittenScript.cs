/*
 * Drives a kitten that follows the player in a push-then-jump cycle. FixedUpdate holds it still
 * for PushTime, then Jump adds a force sized by how far the player is ahead and above, and landing
 * restarts the push. Collision callbacks set isGrounded and a wall flag that triggers a jump on
 * leaving. Death and FallDeath turn the kitten into a spinning trigger that is destroyed once it
 * becomes visible.
 */
using UnityEngine;

public class KittenScript : MonoBehaviour {
	public CharacterController Player;

	public float MovingSpeed;
	public float JumpVertForce;
	public float JumpHorizForce;
	float _curJumpHorizForce;
	float _curJumpVertForce;
	float _curVertSpeed;
	public float VertSpeed;
	public float G;
	public bool IsDead;

	Animator _anim;

	public float CurSpeed;
	public float JumpTime;
	public bool _jumping;
	public bool _pushing;
	public float PushTime;
	float _curPushTime;
	public int Level;
	public bool isGrounded;

	public float BaseGravityScale;

	public float HitPoints = 1f;

	public bool Hover;
	public bool Drop;

	public float HoverTimeout;
	float _hoverTimer;

	bool _isHited;
	float HitedTimer;

	Transform _transform;

	public bool IsJumping = true;
	public AudioClip JumpSound;

	Vector2 _vector2x = new Vector2 (1f, 0f);
	Vector2 _vector2y = new Vector2 (0f, 1f);

	Rigidbody2D _rigidbody;

	public int Coins;

	bool _isVisible;

	bool _toDestroy;

	float _prevY;
	float _jumpsCount;

	BoxCollider2D _boxCollider;

	public ParticleSystem WhiteBloodParticles;

	public bool _wallJump;
	// Use this for initialization
	void Start () {
		_transform = transform;
		// Any Player value set in the inspector is overwritten here by
		// GameController.PlayerCharacter.
		Player = GameController.PlayerCharacter;
		_anim = GetComponent<Animator>();
		_rigidbody = GetComponent<Rigidbody2D> ();
		_curJumpHorizForce = JumpHorizForce;
		_curJumpVertForce = JumpVertForce;
		_boxCollider = GetComponent<BoxCollider2D> ();
	}

	void FixedUpdate () {
		if (!Player || !Player.CharacterControllerTransform) {
			Destroy(gameObject);
		}
		
		if (_toDestroy) {
			
		}
		
		if (IsDead) {
			return;
		}
		
		if (IsJumping) {
			// Перед прыжком отталкиваемся
			if (_pushing) {
				_rigidbody.velocity *= 0f;
				_curPushTime += Time.deltaTime;

				if (_curPushTime >= PushTime) {
					_pushing = false;
					_curPushTime = 0f;
					_anim.SetBool("Pushing", false);
					Jump();
				}
			}
			
			// Подкидываем
			if (_jumping) {
				JumpTime += Time.deltaTime;

				if (_wallJump) {
				}

				if (Player && Player.CharacterControllerTransform) {
					if (Player.CharacterControllerTransform.position.x < _transform.position.x ) {
						_rigidbody.velocity = _vector2y * _rigidbody.velocity.y;
					}
				}

				// After dropping more than 0.2 below its takeoff height while the player is over 2
				// ahead, the kitten jumps again in mid-air. The _jumpsCount check allows up to six
				// jumps in total between landings.
				if (_transform.position.y < _prevY - 0.2f){
					if (Player && Player.CharacterControllerTransform) {
						if (Player.CharacterControllerTransform.position.x - 2f > _transform.position.x && _jumpsCount < 6f) {
							_rigidbody.velocity = _vector2x * 0f;
							Jump();
						}
					}
				}

				_curVertSpeed -= G * Time.deltaTime;

				if (!Drop) {
					// Starting to fall after 0.3 s sets Drop once per jump (Jump clears it),
					// re-enables the collider that Teleporting turned off, and cuts G to a tenth.
					// The ×10 below restores G after HoverTimeout, so the two must stay paired.
					if (_rigidbody.velocity.y < 0f && JumpTime > 0.3f) {
						Drop = true;
						Hover = true;

						if (!GetComponent<BoxCollider2D>().enabled) {
							GetComponent<BoxCollider2D>().enabled = true;
						}

						G *= 0.1f;
					}
				}

				if (Hover) {
					_hoverTimer += Time.deltaTime;
					
					if (_hoverTimer >= HoverTimeout) {
						Hover = false;
						G *= 10f;
						_hoverTimer = 0f;
					}
				}

				// Landing ends the jump and restarts the push, so the next Jump comes from the
				// push timer.
				if (isGrounded) {
					JumpTime = 0f;
					_jumping = false;
					_pushing = true;
					_anim.SetBool("Pushing", true);
					_anim.SetBool("Jumping", false);
				}
			}
		}
	}



	// Update is called once per frame
	void Update () {
		if (_isHited) {
			HitedTimer += Time.deltaTime;

			if (HitedTimer > 0.2f) {
				_isHited = false;
				HitedTimer = 0f;
			}
		}
	}

	void Jump () {
		if (!Player) {
			Destroy (gameObject);
		}
		_anim.SetBool("Pushing", false);
		Drop = false;
		_jumping = true;
		isGrounded = false;

		// Only a kitten more than 2 behind the player gets horizontal force; otherwise it jumps
		// straight up at half the current vertical force.
		if (Player && Player.CharacterControllerTransform && Player.CharacterControllerTransform.position.x - 2f > _transform.position.x) {
			_curJumpHorizForce = JumpHorizForce;
		}
		else {
			_curJumpHorizForce = 0;
			_curJumpVertForce *= 0.5f;
		}

		if (Player && Player.CharacterControllerTransform) {
			// These height checks replace any halving: a player more than 3 above gives 1.3 times
			// JumpVertForce and more than 5 above gives 2 times, with the later check winning.
			if (Player.CharacterControllerTransform.position.y - 3f > _transform.position.y) {
				_curJumpVertForce = JumpVertForce * 1.3f;
			}
		}
		if (Player && Player.CharacterControllerTransform) {
			if (Player.CharacterControllerTransform.position.y - 5f > _transform.position.y) {
				_curJumpVertForce = JumpVertForce * 2;
			}
		}
				
		_rigidbody.AddForce(new Vector2(_curJumpHorizForce, _curJumpVertForce));
		GetComponent<AudioSource>().PlayOneShot(JumpSound);
		// Resetting the force makes a halving or boost last for one jump only; _prevY feeds the
		// mid-air rejump check.
		_curJumpVertForce = JumpVertForce;
		_prevY = _transform.position.y;
		_jumpsCount += 1f;
	}

	void OnCollisionEnter2D (Collision2D Coll) {
		foreach(ContactPoint2D contact in Coll.contacts) {
			if (Coll.gameObject.tag == "Player") {
				continue;
			}
			// Only contacts whose normal has zero x count as ground, and only after 0.2 s of jump
			// so the takeoff contact does not end it. Player contacts are skipped.
			if (contact.normal.x == 0) {
				if (contact.normal.y > 0 && JumpTime > 0.2f) {
					isGrounded = true;
					_jumpsCount = 0f;
				}
			}


		}
	}

	void OnCollisionStay2D (Collision2D Coll) {
		foreach(ContactPoint2D contact in Coll.contacts) {
			if (Coll.gameObject.layer == 8 && JumpTime > 0.2f) {
				if (contact.normal.y > 0) {
					isGrounded = true;
					_jumpsCount = 0f;
				}
			}

			// A layer-8 contact with negative normal x, more than 0.3 above the kitten's origin
			// and not on an object named Bridge, flags a wall. Leaving layer 8 then forces a jump.
			if (contact.normal.x < 0) {
				if (contact.point.y - 0.3f > _transform.position.y) {
					if (Coll.gameObject.layer == 8 && Coll.gameObject.name != "Bridge") {
						_wallJump = true;
					}
				}
			}
		}
	}

	void OnCollisionExit2D (Collision2D Coll) {
		if (IsDead) {
			return;
		}

		if (Coll.gameObject.layer == 8 && _wallJump) {
			_wallJump = false;
			Jump ();
		}
	}



	public void FallDeath () {
		_rigidbody.fixedAngle = false;
		_rigidbody.gravityScale = 3f;
		IsDead = true;
		
		int randTorque = Random.Range (0, 200);
		
		_rigidbody.AddTorque(randTorque);
		_boxCollider.isTrigger = true;
		
		WhiteBloodParticles.Play();
	}
	public void Death () {

		if (!IsDead) {
			_rigidbody.fixedAngle = false;
			_rigidbody.gravityScale = 3f;
			IsDead = true;
			_anim.SetBool("Pushing", false);
			_rigidbody.velocity = new Vector2(0f, 0f);

			// The IsDead guard makes Death run only once. A random torque and sideways force, plus
			// a fixed upward force of 200, fling the body.
			int randTorque = Random.Range (-700, 700);

			_rigidbody.AddTorque(randTorque);

			int randForce = Random.Range (-600, 600);

			_rigidbody.AddForce(new Vector2(randForce, 200f));
			_boxCollider.isTrigger = true;


			if (!GameController.IsNoBlood) {
				BloodManagerScript.BloodSpawn (30, _transform.position);
			}
			else {
				WhiteBloodParticles.Play();
			}

		}
	}

	void OnBecameVisible () {
		if (IsDead) {
			Destroy (gameObject);
		}
	}

	void Teleporting () {
		_rigidbody.velocity = new Vector2(0f, 0f);
		// The doubled force feeds this Jump, subject to the halving and height overrides there.
		// The collider turned off here comes back in the hover step once the kitten starts
		// falling.
		_curJumpVertForce = JumpVertForce*2f;
		Jump ();
		JumpTime = 0f;
		GetComponent<BoxCollider2D>().enabled = false;
	}

	void OnTriggerEnter2D (Collider2D myTrigger) {
		if (myTrigger.gameObject.name == "FallTrigger") {

			FallDeath ();
		}

	}
}
