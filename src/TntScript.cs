/*
 * Runs a TNT crate that is armed by a Player or Monster touch: Trig starts the flashing, Update
 * waits DetonateTimeout, then Detonate spawns a Blast and removes the crate. While armed and
 * IsJumping, FixedUpdate runs a cycle of holding still, jumping, hovering and landing, which a
 * dashing player's side hit pauses through Bump. Once the crate has been seen and has left view,
 * it is removed when it is 25 units from LcTransform.
 */
using UnityEngine;

public class TntScript : MonoBehaviour {

	public float VertForce;
	public float CurVertSpeed;
	public float VertSpeed;
	public float BumpVertForce;
	public float BumpHorizForce;
	public float G;
	public GameController GameController;
	public float CurSpeed;
	public float JumpTime;
	public bool _jumping;
	public float _x;
	public float _y;
	public bool _pushing;
	public float PushTime;
	public float CurPushTime;
	public int Level;
	public bool isGrounded;
	public float BaseGravityScale;
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;
	public float DeathTimer;
	private bool _isHited;
	private float HitedTimer;
	public float HitPoints = 1.0f;
	private Transform _transform;
	private AudioSource _audiosource;
	public AudioClip JumpSound;
	public AudioClip HitSound;
	private Rigidbody2D _rigidbody;
	public GameObject Blast;
	private bool _isBlast;
	private float _lifeTimer;
	public float LifeTime;
	public float BlastTime;
	public Transform LcTransform;
	public Monster Kamikaze;
	private bool _isVisible;
	private bool _toDestroy;
	public GameObject Flash;
	private Animator _animFlash;
	private bool _isDetonate;
	private float _detonateTimer;
	public float DetonateTimeout;
	private CharacterController _player;
	private float _bumpTimer;
	public bool IsJumping = true;

	// Use this for initialization
	void Start () {
		// Always takes the shared transform from SpawnController. Flash is dereferenced here, so
		// it must be assigned.
		LcTransform = SpawnController.LcStaticTransform;
		_transform = transform;
		_audiosource = GetComponent<AudioSource>();
		_rigidbody = GetComponent<Rigidbody2D>();
		_animFlash = Flash.gameObject.GetComponent<Animator>();
	}

	
		

	void FixedUpdate() {

		// For example, with LcTransform at x 100, a crate at x 74 is 26 units away and is removed.
		if (_toDestroy && LcTransform) {
			if(Mathf.Abs(LcTransform.position.x - _transform.position.x) > 25f) {
				Destroy(gameObject);
			}
		}
		// While _bumpTimer is positive the hop cycle is skipped. When it runs out, the crate
		// counts as airborne with a fresh jump clock.
		if(_bumpTimer > 0.0f) {
			_bumpTimer -= Time.deltaTime;
			if(_bumpTimer <= 0.0f) {
				isGrounded = false;
				JumpTime = 0.0f;
			}
		}



		if(IsJumping) {
			if(_isDetonate && _bumpTimer <=0) {
				// In the pushing phase, velocity is zeroed each step for PushTime seconds, and
				// then Jump starts the airborne phase.
				if(_pushing) {
					_rigidbody.velocity *=0;
					CurPushTime += Time.deltaTime;
					if(CurPushTime >= PushTime) {
						_pushing = false;
						CurPushTime = 0.0f;
						Jump();
					}
				}
				if(_jumping) {
					JumpTime += Time.deltaTime;
					CurVertSpeed -= G*Time.deltaTime;
					
					// After 0.3 s of a falling jump, G drops to a tenth for HoverTimeout seconds;
					// for example, G 20 becomes 2 and is later multiplied back to 20. Drop stops
					// this from firing twice per jump.
					if(!Drop && CurVertSpeed<0 && JumpTime > 0.3f) {
						Drop = true;
						Hover = true;
						G *=0.1f;
					}
					if(Hover) {
						HoverTimer += Time.deltaTime;
						if(HoverTimer >= HoverTimeout) {
							Hover = false;
							G *= 10;
							HoverTimer = 0.0f;
						}
					}
					
					
					// Landing is set by the collision callbacks and returns the crate to the
					// pushing phase.
					if(isGrounded) {
						JumpTime = 0.0f;
						_jumping = false;
						_pushing = true;
					}
				}
			}
		}
	}

	public void Detonate() {
		// Spawns the blast once, even if a DeathTrigger also calls this.
		if(_isBlast) return;
		_isBlast = true;

		Object curBlast = Instantiate(Blast, _transform.position + new Vector3(1, 0, 0), Quaternion.identity);

		// This name lets other crates' OnTriggerEnter2D recognise the blast and detonate in turn.
		curBlast.name = "DeathTrigger";
		

		Destroy(gameObject);
	}


	void BlastSound() {
		_audiosource.PlayOneShot(HitSound);
	}

	// Update is called once per frame
	void Update () {


		if(_isHited) {
			HitedTimer += Time.deltaTime;
			if(HitedTimer > 0.2f) {
				_isHited = false;
				HitedTimer = 0.0f;
			}
		}

		if(_isDetonate) {
			_detonateTimer += Time.deltaTime;
			if(_detonateTimer > DetonateTimeout) {
				Detonate();
			}
		}
	}

	void Jump() {
		Drop = false;
		_jumping = true;
		isGrounded = false;

		_rigidbody.AddForce(new Vector2(0, VertForce));

		GetComponent<AudioSource>().PlayOneShot(JumpSound);
	}

	public void Destr() {
		Destroy(gameObject);
	}
	
	void Trig() {
		if(_isDetonate) return;
		_isDetonate = true;

		if(Flash) {
			Flash.gameObject.SetActive(true);
			_animFlash.Play ("TnTFlashing");
			
			_rigidbody.velocity = new Vector2(0, 0);
		}
	}

	void Bump() {
		
		// Frees rotation and knocks the crate back with torque and force. The 0.3 s _bumpTimer
		// pauses the hop cycle.
		if(Flash) {
			_rigidbody.fixedAngle = false;
			_audiosource.PlayOneShot(HitSound);
			_rigidbody.velocity = new Vector2(0, 0);
			_rigidbody.AddTorque(-400);
			_rigidbody.AddForce(new Vector2(BumpHorizForce, BumpVertForce));
			_bumpTimer = 0.3f;
			isGrounded = false;
			JumpTime = 0f;
		}
	}

	void OnCollisionEnter2D(Collision2D Coll)  {
		foreach (ContactPoint2D item in Coll.contacts) {
			if(Kamikaze && Coll.gameObject.name == Kamikaze.name) continue;		
			if(Coll.gameObject.tag == "Player" || Coll.gameObject.tag == "Monster") {
				if(!_player && Coll.gameObject.tag == "Player") {
					_player = Coll.gameObject.GetComponent<CharacterController>();
				}
				
				// The first touch arms the crate. A player on a horizontal contact whose normal
				// points along +x is also sent StopMovment.
				if(!_isDetonate) {
					Trig();
					if(item.normal.x > 0) {
						if(item.normal.y == 0) {
							if(Coll.gameObject.tag == "Player") {
								Coll.gameObject.SendMessage("StopMovment");
								_audiosource.PlayOneShot(HitSound);
							}
						}
					}
				}else if(_isDetonate) {
					// Once the crate is armed, only a dashing player on such a contact bumps both
					// the crate and itself. The return stops after the first bump.
					if(item.normal.x > 0) {
						if(item.normal.y == 0) {
								if(Coll.gameObject.tag == "Player") {
									if(_player && _player._dashing) {
										Bump();
										Coll.gameObject.SendMessage("Bump");
										return;
									}
								}				
						}
					}
				}
			}
			else {
				if(Coll.gameObject.tag == "Tnt")  {
					continue;
				}
				// Ground on layer 8 counts only with a straight-up normal and a jump older than
				// 0.2 s, so contacts made during takeoff do not land the crate.
				if(Coll.gameObject.layer == 8) {
					if(item.normal.x == 0) {
						if(item.normal.y > 0){
							if(JumpTime>0.2f) {
								isGrounded = true;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Repeats the enter rules on every physics step that a contact lasts, so standing on ground
	/// keeps isGrounded set.
	/// </summary>
	void OnCollisionStay2D(Collision2D Coll)  {
		foreach (ContactPoint2D item in Coll.contacts) {
			if(Kamikaze && Coll.gameObject.name == Kamikaze.name) continue;		
			if(Coll.gameObject.tag == "Player" || Coll.gameObject.tag == "Monster") {
				if(!_player && Coll.gameObject.tag == "Player") {
					_player = Coll.gameObject.GetComponent<CharacterController>();
				}
				
				if(!_isDetonate) {
					Trig();
					if(item.normal.x > 0) {
						if(item.normal.y == 0) {
							if(Coll.gameObject.tag == "Player") {
								Coll.gameObject.SendMessage("StopMovment");
								_audiosource.PlayOneShot(HitSound);
							}
						}
					}
				}else if(_isDetonate) {
					if(item.normal.x > 0) {
						if(item.normal.y == 0) {
							if(Coll.gameObject.tag == "Player") {
								if(_player && _player._dashing) {
									Bump();
									Coll.gameObject.SendMessage("Bump");
									return;
								}
							}				
						}
					}
				}
			}
			else {
				if(Coll.gameObject.tag == "Tnt")  {
					continue;
				}
				if(Coll.gameObject.layer == 8) {
					if(item.normal.x == 0) {
						if(item.normal.y > 0){
							if(JumpTime>0.2f) {
								isGrounded = true;
							}
						}
					}
				}
			}
		}
	}
	
		
	void OnTriggerEnter2D(Collider2D myTrigger) {

		if(myTrigger.gameObject.name == "DeathTrigger") {
			Detonate();
		}
	}
	
	void OnBecameVisible() {
		if(!_isVisible) {
			_isVisible = true;
		}
	}
	
	void OnBecameInvisible() {
		if(_isVisible) {
			_toDestroy = true;
		}
	}
}
