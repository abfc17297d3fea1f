/*
 * A creature that hops in place in a repeating cycle. A ground contact starts a random wait, drawn
 * between 1 and GroundedTimeout seconds, before the push begins. The push holds it still for
 * PushTime seconds, with the animator's "Pushing" flag set, and then Jump adds an upward force.
 * Once the tracked CurVertSpeed turns negative, gravity G is cut to a tenth for HoverTimeout
 * seconds. AppearFromPull puts it back into a falling state so the next landing restarts the
 * cycle.
 */
using UnityEngine;

	public class SheepScript : MonoBehaviour {
	
	
	public float VertForce;
	public float CurVertSpeed;
	public float VertSpeed;

	public float G;
	private Animator _anim;
	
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
	
	public float GroundedTimeout;
	public float _groundedTimer;
	
	public float BaseGravityScale;
	
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;
	public bool IsOpen;
	public float DeathTimer;
	private bool _isHited;
	public CoinScript Coin;
	
	public float HitPoints = 1; //количество попаданий

	private float HitedTimer;
	private Transform _transform;
	
	public AudioClip JumpSound;
	
	public bool IsJumping = true;
	private Rigidbody2D _rigidbody;
	
	public string[] Skills;
	public int Coins = 0;
	
	
	void Start () {
		
		_transform = transform;
		_anim = GetComponent<Animator>();
		_rigidbody = GetComponent<Rigidbody2D>();

		
	}
	
	void FixedUpdate () {
		if (!IsOpen && IsJumping){
			if (_pushing){
				_rigidbody.velocity*=0;
				CurPushTime +=Time.deltaTime;
				_anim.SetBool("Pushing", true);
				if (CurPushTime>=PushTime){
					_pushing = false;
					CurPushTime = 0;
					_anim.SetBool("Pushing", false);
					Jump();
				}
			}
			if (_jumping){
				JumpTime +=Time.deltaTime;
				CurVertSpeed-= G* Time.deltaTime;
				// Drop is only cleared by Jump, so the hover starts at most once per jump.
				if (!Drop && CurVertSpeed<0 && JumpTime>0.3f){
					Drop =true;
					Hover = true;
					G*=0.1f;
				}
				if (Hover){
					HoverTimer +=Time.deltaTime;
					if (HoverTimer>=HoverTimeout){
						Hover = false;
						G*=10;
						HoverTimer = 0;
					}
				}
				
			}
			// Landing sets JumpTime to 0, and it stays there while not jumping. OnCollisionStay2D
			// then stops re-rolling the wait, so the countdown can reach zero.
			if (isGrounded){
				JumpTime = 0;
				_jumping = false;
				_groundedTimer -=Time.deltaTime;
				if (_groundedTimer<=0){
					_pushing = true;
				}
			}
			
		}
		
	}
	void Update(){
		if (_isHited){
			HitedTimer += Time.deltaTime;
			if (HitedTimer>0.2f){
				_isHited = false;
				HitedTimer = 0;
			}
		}
	}
	
	/// <summary>
	/// Jump this instance.
	/// </summary>
	void Jump(){
		_anim.SetBool("Pushing", false);
		Drop = false;
		_jumping = true;
		isGrounded = false;
		_groundedTimer = 0;
		_rigidbody.AddForce(new Vector2(0,VertForce));
		GetComponent<AudioSource>().PlayOneShot(JumpSound);
	}
	
	public void Destr(){
		
		Destroy(gameObject);
		
	}

	/// <summary>
	/// Handed out again by RabbitPullScript: falls from where it was put and starts hopping anew.
	/// </summary>
	public void AppearFromPull(){
		// Setting _jumping lets JumpTime grow again, so a landing counts once 0.2 s have passed.
		GetComponent<Rigidbody2D>().velocity *= 0;
		_pushing = false;
		_jumping = true;
		isGrounded = false;
		JumpTime = 0;
	}
	
	void OnCollisionEnter2D(Collision2D Coll){
		if(!IsOpen){
			foreach (ContactPoint2D hit in Coll.contacts) {
				if (Coll.gameObject.tag == "Player"){
					if (!_isHited){
						_isHited = true;
						int rand = UnityEngine.Random.Range(0, Skills.Length);
					}
	
				}
				
				else{
					if (hit.normal.x==0){
						if (hit.normal.y>0 && JumpTime>0.2f){
							isGrounded = true;
							// GroundedTimeout is a float, so the wait is any float from 1 to
							// GroundedTimeout.
							_groundedTimer = UnityEngine.Random.Range(1,GroundedTimeout);
						}
					}
					
				}
			}
		}
		
		
	}
	void OnCollisionStay2D(Collision2D Coll){
		if (Coll.gameObject.layer == 8 && JumpTime>0.2f){
			foreach (ContactPoint2D hit in Coll.contacts) {
				if (hit.normal.y>0){
					isGrounded = true;
					_groundedTimer = UnityEngine.Random.Range(1,GroundedTimeout);
				}
			}
			
		}
	}
}
