/*
 * A chest that hops in place until the player touches it, then bursts into coins. In FixedUpdate
 * it alternates a push, where it is held still for PushTime seconds, with a jump started by Jump's
 * upward force. During the jump, once the tracked CurVertSpeed turns negative, gravity G is cut
 * for a hover. A ground contact reported by the collision callbacks ends the jump and starts the
 * next push. A player collision calls Open, which ends the cycle and spawns CoinsNum coins.
 */
using UnityEngine;

public class GiftChest : MonoBehaviour {
	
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
	
	public float BaseGravityScale;
	
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;
	public bool IsOpen;
	public float DeathTimer;
	private bool _isHited;
	public CoinScript Coin;
	public int CoinsNum;
	
	public float HitPoints = 1; //количество попаданий

	private float HitedTimer;
	private Transform _transform;
	
	public AudioClip JumpSound;
	public AudioClip OpenSound;
	
	public bool IsJumping = true;
	private Rigidbody2D _rigidbody;
	
	public string[] Skills;

	public BloodScript Chip;
	public BloodScript SmallChip;
	public BloodScript VerySmallChip;
	
	public Transform LcTransform;
	private bool _isVisible;
	private bool _toDestroy;
	
	void Start(){
		LcTransform = SpawnController.LcStaticTransform;
		_transform = transform;
		_anim = GetComponent<Animator>();
		_rigidbody = GetComponent<Rigidbody2D>();
	}
	
	void FixedUpdate () {
		
		if (_toDestroy){
			// _toDestroy is only set after the chest has been on screen and then left it, so an
			// unseen chest is never removed here.
			if (Mathf.Abs(LcTransform.position.x-_transform.position.x)>25){
				Destroy(gameObject);
			}
		}
		if (!IsOpen && IsJumping){
			if (_pushing){
				// Zeroing velocity on every physics step keeps the chest still for the whole push.
				_rigidbody.velocity*=0;
				CurPushTime +=Time.deltaTime;
				if (CurPushTime>=PushTime){
					_pushing = false;
					CurPushTime = 0;
					Jump();
				}
			}
			if (_jumping){
				JumpTime +=Time.deltaTime;
				CurVertSpeed-= G* Time.deltaTime;
				// Drop stays true until the next Jump, so the hover starts at most once per jump.
				// With G = 20, G is 2 for HoverTimeout seconds and then 20 again.
				if (!Drop && !Hover && CurVertSpeed<0 && JumpTime>0.3f){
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
				if (isGrounded){
					JumpTime = 0;
					_jumping = false;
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
		
		
		Drop = false;
		_jumping = true;
		isGrounded = false;
		CurVertSpeed = VertSpeed;
		_rigidbody.AddForce(new Vector2(0,VertForce));
		GetComponent<AudioSource>().PlayOneShot(JumpSound);
	}
	
	public void Destr(){
		
		Destroy(gameObject);
		
	}
	public void Open(){
		_anim.Play("Open");
		_rigidbody.gravityScale = 3;
		IsOpen = true;
		_rigidbody.velocity = new Vector2(0,0);
		// Runs CoinsNum times; zero or a negative count spawns no coin.
		for(int k = 1; k <= CoinsNum; k++) {
				
			Instantiate(Coin, _transform.position, Quaternion.identity);
		}
		
		GetComponent<AudioSource>().PlayOneShot(OpenSound);
		Destroy(gameObject, 2);
	}
	
	void OnCollisionEnter2D(Collision2D Coll){
		if(!IsOpen){
			foreach (ContactPoint2D hit in Coll.contacts) {
				if (Coll.gameObject.tag == "Player"){
					if (!_isHited){
						_isHited = true;
						Open();
					}
					
				}
				
				else{
					// The JumpTime check ignores contacts in the first 0.2 s after take-off, so
					// leaving the ground is not taken as a landing.
					if (hit.normal.x==0){
						if (hit.normal.y>0 && JumpTime>0.2f){
							isGrounded = true;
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
				}
			}
			
		}
	}
	void OnBecameVisible(){
		// The flag lets OnBecameInvisible act only after the chest was seen at least once.
		if (!_isVisible){
			_isVisible = true;
		}
	}
	void OnBecameInvisible(){
		if (_isVisible){
			_toDestroy = true;
		}
	}
}
