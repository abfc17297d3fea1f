using System.Collections.Generic;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.UI.Weapons;
using UnityEngine;
using Bombs = Assets.Scripts.Player.Weapons.Bombs;


/// <summary>
/// Drives the hero: taps start horizontal dashes, or vertical ones while sliding on a wall.
/// FixedUpdate runs one state at a time, in priority bump, dash, vertical dash, then push and jump.
/// </summary>
public class CharacterController : MonoBehaviour {
	
	public Transform CharacterControllerTransform;
	public LevelController LevelController;
	public string Name;
	public string Id;

	public float MovingSpeed = 4f; // speed of the character
	private Vector2 _dashVelocityVector = new Vector2(1f,0f);
	public float CurSpeed;

	public float VertForce; // force when jumping
	public float VertSpeed; // variable is stack overhead of vertical speed when need full vertical force
	public float CurVertSpeed;
	public float PrevVertSpeed;
	public float G;  // gravity force
	public float a; // G + VertSpeed
	public float JumpTime; // time for jumping
	public float DashTime; // time for dashing
	public float CurDashTime; // current dash time
	public float DashSpeed; // speed of dashing
	public float DashAccelTime;
	public float DashCruiseTime;
	public float DashDecelTime;
	public float DashFreaseTime;
	public float Speed;
	public float DashAcceleration;
	public float CruiseSpeed;
	public float DashDeceleration;
	
	public float ConstDashSpeed;

	public float CurBumpTime;
	public float BumpTime; // time of bumping after colision with another bomb
	public float BumpSpeed;
	

	public LayerMask whatIsGround; // enabled layers 
	public bool isGrounded; // variable represents that the ground is touched by feet
	
	public bool _jumping; // boleans that represents action that executes by character
	public bool _dashing;
	public bool _bumping;
	public bool _pushing;

	public float PushTime; // time for character preparaton before jump
	public float CurPushTime; // current timeout

	private Animator _anim;
	private Animator _swordanim;
	private Animator _longswordanim;

	private string _objName; // variable for collised objects tag	
	public Monster HitedMonster; // variable represents monster that hited player
	public bool IsDead; // varaible represents the death state of character

	public float StartX; // variable represents zero point for distance
	public float Dist; // distance from starting point

	public bool ActiveHold;
	public bool SwordSkill;
	public static bool SwordOn;
	public GameObject Sword;
	public GameObject SwordDrop;
	public GameObject BombDrop;
	public GameObject KnifesDrop;
	public GameObject LongSwordDrop;
	public GameObject AxeDrop;
	public float Damage; // varibale represents amount of damage that charcter can produce

	public bool ThrowingAxeSkill; // varible represents skill launching of axe
	public bool ThrowingAxe; // variable represents axe  in the hands of the character
	public GameObject ThrowingAxeShell; // prefab of axe
	public GameObject ThrowAxeObj;

	public bool ThrowingKnifeSkill;// skill launching of knife
	public bool ThrowingKnife; // state of character holds a knife
	public GameObject ThrowingKnifeShell; // prefab of knife
	public GameObject ThrowingKnifeObj; // object of knife

	public bool LongSwordSkill; // skill launching of long sword
	public GameObject LongSwordObj;

	public bool BombSkill; // skill launching of bomb
	public GameObject BombOn; // active state of object
	public GameObject Bomb; // prefab of bomb
	private bool _isBombDroped; // variable represents going up through the bomb
	public GameObject ThrowingBomb; // prefab of bomb for launching

	public bool isSwordSwipe;
	private float _swipeTimeout;

	// varibale represents sound clips
	public AudioClip JumpSound; 
	public AudioClip LandSound;
	public AudioClip DashSound;
	public AudioClip HitSound;
	
	public float HitPoints;
	public float CurHitPoints;
	bool playAudio;

	private Rigidbody2D _rigidbody;
	private Vector2 _bumpVectorSpeed;		// variable represents speed vector of collisions bumps
	private Vector2 _minBumpSpeed;			// minumum speed of collisions bumps

	public ParticleSystem Dust;


	// dashes
	private bool _nextDash;

	float _dashSeriesCount;
	float _dashCooldown;

	// weapons
	public GameObject SwordBack;
	public GameObject LongSwordBack;
	public GameObject ThrowingKnifeBack;
	public GameObject BombBack;
	public GameObject ThrowingAxeBack;

	string[] PainSpeeches = new string[]{"Ouch!","NOT MY\nDAY!", "I HATE\nORKS!", "NOOO!", ":(((", "AAAA!!", "OOOPS!"};
	private AudioSource _audioSource;

	public DialogScript Dialog; // on screen speech
	public HeroSparksScript Sparks; // prefab of spark after killed
	public GameObject Mouth; // point of prefab of speech on screen
	float _speechTimer; // speech time
	float _speechTimeout = .5f;

	public ConfttiScript Confetti; // confetti after dash if skill obtained
	public IronSteamScript IronSteam; // steam particle emitter on platforms

	public bool IsGlobalConfetti;
	public GameObject Flash; // flash after obtaining of skill

	public ParticleSystem WhiteParticles; // particle emitter of blood in white state of game
	public ParticleSystem Dust2; // particle emitter dust after jumping

	public bool _wallJump; // varibale represents sliiding down on vertical wall

	public bool _vertDashing; // dashing up through the vertical wall

	private GameObject BigEyes; // slowmotion effect object

	// variables for keyboard contorl
	private bool _moving; 
	private float _curMovingSpeed;
	public float PlayerHeight;

	public NestboxBirdScript NestBoxBird;

	public ChampionsCartScript Cart;
	public SoldierEffectScript Soldier;
	public DarkKnightEffect DarkKnight;
	public bool Cat;
	public bool BlackCat;
	public bool Rabbit;
	public bool IsPiggyBank;
	public int CoinsToSpawn;
	public CoinScript Coin;
	public Sprite SpriteForPrev;

	public WeaponsController WeaponsPrefab; // prefab of the newer weapons, copied for this hero in Start
	private WeaponsController _weapons;
	private static readonly Dictionary<string, WeaponType> _skillWeapons = new Dictionary<string, WeaponType> {
		{ "sword", WeaponType.Sword }, { "longsword", WeaponType.Sword }, { "throwingaxe", WeaponType.Axe }, { "throwingknife", WeaponType.Knives }, { "bomb", WeaponType.Bomb }
	};

	// scrolls
	private Scroll _scroll; // the scroll cast last
	private bool _isCasting;
	private bool _isBreakthrough;
	private bool _isDiving;

	public event System.Action<CharacterController> Jumped;
	public event System.Action<CharacterController, Monster> PerformedAttack;

	public Transform CachedTransform { get { return CharacterControllerTransform; } }
	public bool IsDashing { get { return _dashing; } }
	public bool StopShooting { get; private set; }
	public IEnumerable<WeaponType> AvailableWeaponTypes { get { return _weapons.AvailableWeaponTypes; } }
	public Sprite PreviewSprite { get { return SpriteForPrev ? SpriteForPrev : GetComponent<SpriteRenderer>().sprite; } }

	void Start () {
		CurHitPoints = HitPoints;
		SwordSkill = false;

		// Dist is measured from this x, so it is set once before any movement.
		StartX = this.transform.position.x;
		CharacterControllerTransform = transform;
		_anim = GetComponent<Animator>();
		_swordanim = Sword.GetComponent<Animator>();
		_longswordanim = LongSwordObj.GetComponent<Animator>();
		_bumpVectorSpeed = new Vector2(BumpSpeed, 0);
		_rigidbody = GetComponent<Rigidbody2D>();
		// Caps how fast a bump may throw the hero left, at -22 units per second.
		_minBumpSpeed = new Vector2(-22f, 0);
		_audioSource = GetComponent<AudioSource>();

		if ( WeaponsPrefab ) {
			_weapons = Instantiate(WeaponsPrefab);
			_weapons.Initialize(this);
			WeaponPalette.Initialize(_weapons);
		}
		WeaponItem.Opened += WeaponItemOnOpened;
	}

	void OnDestroy () {
		WeaponItem.Opened -= WeaponItemOnOpened;
	}


	public void Go() {
		if (!this.IsDead) {
			if ( this.ThrowingAxeSkill && this.ThrowingAxe) {
				ThrowAxe();
				Dash();
			} else {
				Dash();
			}
		}
	}

	// Update is called once per frame
	void Update () {

		if( !IsDead && GameController.isGameStarted ) {

			// taps is counted when character is stopped and does not has dashed 
			if( Input.GetMouseButtonDown(0) ) {
				// A tap during a dash or cooldown is queued, not dropped. Only one is kept, so
				// extra taps in the same window merge into one.
				if( _dashing || _dashCooldown > 0f ) {
					_nextDash = true;
				} else if ( this.ThrowingAxeSkill && this.ThrowingAxe) {
					ThrowAxe();
					Dash();
				} else {
					Dash();
				}
			} 

			if( _speechTimer > 0f ) {
				_speechTimer -= Time.deltaTime;
			}

			if( _dashCooldown > 0f ) {
				_dashCooldown -= Time.deltaTime;

				// The queued tap fires on the frame the cooldown runs out.
				if( _dashCooldown <= 0f && _nextDash ) {
					_nextDash = false;

					if( this.ThrowingAxeSkill && this.ThrowingAxe) {
						ThrowAxe();
						Dash();
					} else {
						Dash();
					}

				} 
			} else if( _dashCooldown < 0f ) {
				_dashCooldown = 0f;
			}
		}
	}


	void FixedUpdate () {
		if( !IsDead ) {

			// A breakthrough lasts one dash, a dive until the hero lands.
			if ( (_isBreakthrough && !_dashing) || (_isDiving && isGrounded) ) {
				_isBreakthrough = false;
				_isDiving = false;
				_scroll.Interrupt();
			}

			if ( isSwordSwipe ) {
				_swipeTimeout += Time.deltaTime;
				// The sword swing animation is held for 0.1 s of accumulated fixed time and then
				// reset.
				if ( _swipeTimeout > 0.1) {
					_swipeTimeout = 0f;
					isSwordSwipe = false;
					if ( this.SwordSkill ) {
						_swordanim.SetBool("Dashing", false);
					} else if ( this.LongSwordSkill ) {
						_longswordanim.SetBool("Dashing", false);
					}
				}
			}

			if ( _bumping ) {
				CurBumpTime += Time.deltaTime;
				// Velocity is overwritten every step, so gravity and other forces have no effect
				// during a bump.
				_rigidbody.velocity = _bumpVectorSpeed;
				
				if ( _rigidbody.velocity.x < -22 ) {
					_rigidbody.velocity = _minBumpSpeed;
				}
				
				if( CurBumpTime >= BumpTime ) {
					_bumping = false;
					CurBumpTime = 0f;
					// Restores the vertical speed saved when the dash began, so the hero resumes
					// the fall it had before.
					_rigidbody.velocity = new Vector2(0f, PrevVertSpeed);
					if( this.ThrowingKnifeSkill && this.ThrowingKnife) {
						ThrowKnife();
					}
					UseWeapon(WeaponType.Knives);
				}
			} else if ( _dashing ) {

				// dash speed behaviour changing with time
				CurDashTime += Time.deltaTime;
				// The dash speed follows a ramp. Example: with DashAccelTime 0.1 and
				// DashAcceleration 50, speed rises by 5 during the ramp. It then holds until
				// DashCruiseTime and falls after it. If DashCruiseTime is less than DashAccelTime,
				// the hold phase is skipped.
				if ( CurDashTime < DashAccelTime ) {
					DashSpeed += DashAcceleration * Time.deltaTime;
				} else if ( CurDashTime < DashCruiseTime ) { // cruise speed

				} else if ( CurDashTime > DashCruiseTime) {
					DashSpeed -= DashDeceleration * Time.deltaTime;
				}

				// The dash is purely horizontal, so vertical velocity is zeroed for its whole
				// length.
				_rigidbody.velocity = _dashVelocityVector * DashSpeed;

				// if speed zero - character stops
				if ( DashSpeed <= 0 ) {
					CurDashTime = 0f;
					_anim.SetBool("Dashing", false);
					
					// character  falls by vertical speed
					_rigidbody.velocity = new Vector2(0f,PrevVertSpeed);
					DashSpeed = 0f;
					if(this.ThrowingKnifeSkill && this.ThrowingKnife) {
						ThrowKnife();
					}
					UseWeapon(WeaponType.Knives);
					_dashing = false;

					// After more than 15 dashes without a jump, a 0.1 s cooldown is added. Jump
					// resets the count.
					if( _dashSeriesCount > 15 ) {
						_dashCooldown = 0.1f;
					}
					// take the saved tap
					if(_nextDash && _dashCooldown <= 0) {
						Dash();
						_nextDash = false;
					} 
					

					Dist = CharacterControllerTransform.position.x - StartX; // count distance when stop
				}
				
			} else if ( _vertDashing) {
				

				// dash speed behaviour changing with time
				CurDashTime += Time.deltaTime;
				if ( CurDashTime < DashAccelTime ) {
					// The vertical dash ramps up at half the horizontal acceleration.
					DashSpeed += DashAcceleration * 0.5f * Time.deltaTime;
				} else if ( CurDashTime > DashCruiseTime) {
					DashSpeed -= DashDeceleration * Time.deltaTime;
				}
				
				_rigidbody.velocity = new Vector2(0f,DashSpeed);
				
				// if speed zero - character stops
				if ( DashSpeed <= 0 ) {
					CurDashTime = 0f;
					
					
					_anim.SetBool("Dashing", false);
					
					// character  falls by vertical speed
					_rigidbody.velocity = new Vector2(0f, 10f); // Accelerating up because the character was trying to accelerate right from the left of the wall
					DashSpeed = 0f;
					
					_vertDashing = false;

				}
				
			} else {
				
				// Velocity is held at zero for PushTime before the hero jumps again.
				if ( _pushing ) { // pressing speed 0
					_rigidbody.velocity = _rigidbody.velocity*0;
					
					CurPushTime += Time.deltaTime;
					
					if (CurPushTime >= PushTime) {
						
						_pushing = false;
						CurPushTime = 0f;
						
						_anim.SetBool("Pushing", false);
						
						
						Jump();
						

					}

				} else if ( _moving ) { // moving speed left or right
					_rigidbody.velocity = new Vector2(_curMovingSpeed, _rigidbody.velocity.y);
				}
				
				if ( _jumping ) { 
					
					JumpTime += Time.deltaTime;
					
					if( _wallJump ) {
						if(_rigidbody.velocity.y < 0) {
							// While sliding on a wall, any fall is clamped to a slow -0.5 descent.
							_rigidbody.velocity = new Vector2(0f,-0.5f); // falling velovity on medium
						}
					}
					
					// Landing starts the push, and the push then leads into the next jump, so the
					// hero keeps bouncing on its own.
					if ( isGrounded ) { // landing on platform
						_audioSource.PlayOneShot(LandSound);
						
						JumpTime = 0;
						_jumping = false;
						_pushing = true;
						
						_anim.SetBool("Pushing", true);
						// steam on platform
						if ( IronSteam != null ) {
							IronSteam.SteamEmit();
						}
						// The axe is returned on every landing, so it can be thrown once per jump.
						if ( ThrowingAxeSkill ) { // add axe
							ThrowingAxe = true;
							ThrowAxeObj.SetActive(true);
						}
					}
				}
			}
		}
	}

	void Jump() {
		_jumping = true;
		isGrounded = false;
		// AddForce runs inside FixedUpdate with the default force mode, so VertForce is applied
		// over one physics step.
		_rigidbody.AddForce(new Vector2(0f,VertForce));
		_audioSource.PlayOneShot(JumpSound);
		// Allows one bomb drop per jump.
		_isBombDroped = false;
		_dashSeriesCount = 0;
		if ( Jumped != null ) {
			Jumped(this);
		}
	}

	public void Dash() {
		UseWeapon(WeaponType.Axe);

		// Coins are spawned only on the first dash, because the count is then zeroed.
		if( IsPiggyBank ) {
			if( CoinsToSpawn > 0 ) {
				for( int i = 0; i < CoinsToSpawn; i++ ) {
					Instantiate( Coin, transform.position + new Vector3(0,0.5f,0), Quaternion.identity );
				}
				CoinsToSpawn = 0;
			}
		}

		_anim.SetBool("Dashing", true);
		
		CurDashTime = 0f;
		
		_audioSource.PlayOneShot(DashSound);
		
		if( Confetti != null) {
			Confetti.PSEmit();
		}
		// A dash started while wall-sliding goes upward at half speed and does not count toward
		// the dash series.
		if(_wallJump) {
			_vertDashing = true;
			DashSpeed = Speed * 0.5f;
		} else 	{
			_dashing = true;
			
			// Saved so the fall can resume when the dash or bump ends.
			PrevVertSpeed = _rigidbody.velocity.y;
			
			DashSpeed = Speed;


			_dashSeriesCount++;
		}
	
	}

	private void DropBomb() {
		Instantiate(Bomb, CharacterControllerTransform.position + new Vector3(0f,0.6f,0f), Quaternion.identity );
		_isBombDroped = true;
	}
	
	private void TrowBomb() {
		Instantiate(ThrowingBomb, CharacterControllerTransform.position + new Vector3(0f,0.6f,-0.5f), Quaternion.identity );
	}

	private void ThrowAxe() {
		Instantiate(ThrowingAxeShell, CharacterControllerTransform.position + new Vector3(0f,0.5f,0f), Quaternion.identity );
		this.ThrowingAxe = false;
		this.ThrowAxeObj.SetActive(false);
	}

	private void ThrowKnife() {
		Instantiate(ThrowingKnifeShell, CharacterControllerTransform.position + new Vector3(0f,0.5f,0f), ThrowingKnifeShell.transform.rotation );
	}
	
	public void Attack(Monster monster) {
		if( NestBoxBird != null ) {
			Instantiate(NestBoxBird, transform.position, Quaternion.identity);
		}
		_audioSource.PlayOneShot(HitSound);
		if ( _dashing ) {
			_audioSource.PlayOneShot(HitSound);
			if ( PerformedAttack != null ) {
				PerformedAttack(this, monster);
			}
			if( this.SwordSkill ) {
				SwordSwipe();
			}
			if( this.LongSwordSkill ) {
				SwordSwipe();
			}
			if( this.BombSkill ) {
				TrowBomb();
			}
		}
	}

	public void Kill() {
		if( Cart != null ) {
			Cart.GenerateCup();
		}

		if(Soldier != null) {
			Soldier.Kill();
		}
		
		if(DarkKnight != null) {
			DarkKnight.Kill();
		}

	}
	
	public void SwordSwipe() {
		isSwordSwipe = true;
		_audioSource.PlayOneShot(HitSound);
		// Each swipe takes one hit point.
		CurHitPoints --;
		
		CameraScript.Shake();
		
		if ( this.SwordSkill ) {
			_swordanim.SetBool("Dashing", true);
		}
		if ( this.LongSwordSkill ) {
			_longswordanim.SetBool("Dashing", true);
		}
	}
	
	public void FrontHit() {
		if ( !IsDead ) {
			if( _dashing ) {
				DeathAhead();
			} 
		}
	}
	
	public void AboveHit() {
		BloodDrops();
		if ( !IsDead ) {
			DeathAbove();
		}
	}
	
	public void DeathAbove() {
		// Each death handler returns early if the hero is already dead, so GameOver runs only once
		// even when several hits land.
		if (IsDead) return;
		// Freeing rotation lets the body tumble.
		_rigidbody.fixedAngle = false;
		IsDead = true;
		_anim.SetBool("Dashing", false);
		_anim.SetBool("Pushing", false);
		this.LevelController.GameOver();
		_anim.SetBool("DeathAbove", true);
		_rigidbody.velocity = new Vector2(0f, 0f);
		
		LastCry();
		_audioSource.PlayOneShot(HitSound);
		
		SpawnSparks();
		
		CameraScript.Shake();
		
		SlowMo();
		
	}

	public void DeathAhead() {
		if ( IsDead ) return;

		SlowMo();

		_rigidbody.fixedAngle = false;
		IsDead = true;
		_anim.SetBool("Dashing", false);
		this.LevelController.GameOver();
		_rigidbody.velocity = new Vector2(0f, 0f);

		int torquePower = Random.Range(0,200);
		_rigidbody.AddTorque(torquePower);
		
		// Range(0,-600) has min above max. Unity's int overload then returns values in (-600, 0],
		// a push to the left.
		int forcePower = Random.Range(0,-600);
		_rigidbody.AddForce(new Vector2(forcePower,0f));
		
		CameraScript.Shake();
		BloodDrops();
		LastCry();
		_audioSource.PlayOneShot(HitSound);
		
		SpawnSparks();
	}

	public void FallDeath() {
		
		if (IsDead) return;
		
		_rigidbody.fixedAngle = false;
		IsDead = true;
		_anim.SetBool("Dashing", false);
		this.LevelController.GameOver();
		
		int torquePower = Random.Range(0,200);
		_rigidbody.AddTorque(torquePower);
		
		BloodDrops();

		this.LevelController.FalligDef();
	
		LastCry();
	}
	
	public void DeathBlow() {
		
		if (IsDead) return;
		
		SlowMo();
		
		
		_rigidbody.fixedAngle = false;
		IsDead = true;
		_anim.SetBool("Dashing", false);
		this.LevelController.GameOver();
		_rigidbody.velocity = new Vector2(0f, 0f);
		
		int torquePower = Random.Range(0,200);
		_rigidbody.AddTorque(torquePower);
		
		int forcePower = Random.Range(400,600);
		_rigidbody.AddForce(new Vector2(forcePower,0f));

		WeaponDrop();

		
		BloodDrops();
		
		_audioSource.PlayOneShot(HitSound);
	}
	
	public void WeaponDrop() {
		// A weapon is dropped if it is either held or carried on the back.
		if ( this.SwordSkill || SwordBack.gameObject.activeSelf == true) {
			this.SwordBack.SetActive(false);
			this.Sword.SetActive(false);
			Instantiate(SwordDrop, this.CharacterControllerTransform.position, Quaternion.identity);
		}
		if ( this.BombSkill || BombBack.gameObject.activeSelf == true ) {
			this.BombBack.gameObject.SetActive(false);
			this.BombOn.SetActive(false);
			Instantiate(BombDrop, this.CharacterControllerTransform.position, Quaternion.identity);
		}
		if ( this.ThrowingKnifeSkill || ThrowingKnifeBack.gameObject.activeSelf == true) {
			this.ThrowingKnifeBack.gameObject.SetActive(false);
			this.ThrowingKnifeObj.gameObject.SetActive(false);
			Instantiate(KnifesDrop, this.CharacterControllerTransform.position, Quaternion.identity);
		}
		if ( this.ThrowingAxeSkill || ThrowingAxeBack.gameObject.activeSelf == true) {
			this.ThrowingAxeBack.gameObject.SetActive(false);
			this.ThrowAxeObj.gameObject.SetActive(false);
			Instantiate(AxeDrop, this.CharacterControllerTransform.position, Quaternion.identity );
		}
		if ( this.LongSwordSkill || LongSwordBack.gameObject.activeSelf == true) {
			this.LongSwordBack.gameObject.SetActive(false);
			this.LongSwordObj.gameObject.SetActive(false);
			Instantiate(LongSwordDrop, this.CharacterControllerTransform.position, Quaternion.identity);
		}
		if ( _weapons != null ) {
			_weapons.DropAll(this.CharacterControllerTransform.position);
		}
	}
	
	public void Bump() {
		CurDashTime = 0f;
		DashSpeed = 0f;
		_dashing = false;
		_bumping = true;
		_anim.SetBool("Pushing", false);
		_anim.SetBool("Dashing", false);
		_rigidbody.velocity = new Vector2(0f, 0f);
		if( NestBoxBird != null ) {
			NestboxBirdScript nbScript = Instantiate(NestBoxBird, transform.position, Quaternion.identity);
			nbScript.Player = this;
		}
	}
	
	public void Destr() {
		Destroy(this.gameObject);
	}
	
	void OnCollisionStay2D(Collision2D Coll)
	{
		if (IsDead) return;
		
		foreach (ContactPoint2D point in Coll.contacts) {
			// A contact normal pointing up means the hero is standing on something.
			if ( point.normal.y > 0f ) { // if character is on the ground
				isGrounded = true;
				Dist = CharacterControllerTransform.position.x - StartX; // count distance
				this.LevelController.PlayerHeight = CharacterControllerTransform.position.y; // count main fight height if achievement 
				PlayerHeight = CharacterControllerTransform.position.y;
				// A bomb is dropped when standing on a monster, at most once per jump.
				if ( Coll.gameObject.tag == "Monster" ) { // if monster is under character, bomb recasts any time if boms is on
					if ( BombSkill && !_isBombDroped ) {
						DropBomb();
					}
					if ( _weapons != null && _weapons.Active is Bombs.Bomb ) {
						((Bombs.Bomb)_weapons.Active).TryToDrop();
					}
				}
			}
			
			// identify charcter state to slide down on vertical wall
			if ( point.normal.x < 0f ) { 
				
				// Layer 8 surfaces count as a climbable wall only when the contact is more than
				// 0.3 above the pivot, and never on objects named "Bridge".
				if ( point.point.y-0.3f > CharacterControllerTransform.position.y && Coll.gameObject.layer == 8 && Coll.gameObject.name != "Bridge" ) {
					
					
					_wallJump = true;
				}
			}
		}
	}
	
	void OnCollisionExit2D( Collision2D Coll )
	{
		if (IsDead) return;
		if ( Coll.gameObject.layer == 8 ) {
			_wallJump = false;
			// Leaving a layer 8 surface ends the wall slide and sets gravity scale to 3.
			_rigidbody.gravityScale = 3;
		}
	}

	public void SkillObt(string skill) { // setting skill by name and updating animation
		// A hero with the newer weapons takes the weapon there instead.
		if ( _weapons != null ) {
			if ( _skillWeapons.ContainsKey(skill) ) {
				TakeWeapon(_skillWeapons[skill]);
			}
			return;
		}
		
		// Only one weapon is held at a time. The current one goes to the back and its stat changes
		// are undone before the new skill is applied.
		if( this.SwordSkill ) {
			this.SwordSkill = false;
			this.Sword.SetActive(false);
			this.SwordBack.SetActive(true);
			this.Damage = 0f;
		} else if ( this.ThrowingAxeSkill ) {
			this.ThrowingAxeSkill = false;
			this.ThrowingAxe = false;
			this.ThrowAxeObj.SetActive(false);
			this.ThrowingAxeBack.SetActive(true);
		} else if ( this.LongSwordSkill) {
			this.LongSwordSkill = false;
			this.LongSwordObj.SetActive(false);
			this.LongSwordBack.SetActive(true);
			this.Damage = 0f;

			// Divides by the same factors the long sword multiplied by, returning PushTime and
			// DashCruiseTime to their earlier values. Example: 0.5 × 1.3 = 0.65, and 0.65 / 1.3 =
			// 0.5.
			this.PushTime = PushTime/1.3f;
			this.DashCruiseTime = DashCruiseTime/1.2f;
		} else if (ThrowingKnifeSkill) {
			this.ThrowingKnifeSkill = false;
			this.ThrowingKnife = false;
			this.ThrowingKnifeObj.SetActive(false);
			this.ThrowingKnifeBack.SetActive(true);
		} else if (BombSkill) {
			this.BombSkill = false;
			BombOn.SetActive(false);
			this.BombBack.SetActive(true);
		}
		
		if( skill == "sword" ) {
			this.LevelController.GameController.UIController.FindingAppear("Sword", 1);
			this.SwordSkill = true;
			Sword.SetActive(true);
			Damage = 2;
			this.SwordBack.SetActive(false);
		}
		
		if( skill == "throwingaxe" ) {
			this.LevelController.GameController.UIController.FindingAppear("Throwing Axe", 1);
			this.ThrowingAxeSkill = true;
			this.ThrowingAxe = true;
			this.ThrowAxeObj.SetActive(true);
			this.ThrowingAxeBack.SetActive(false);
		}

		if( skill == "longsword" ) {
			this.LevelController.GameController.UIController.FindingAppear("Long Sword", 1);
			 this.LongSwordSkill = true;
			this.LongSwordObj.SetActive(true);
			this.Damage  = 2;
			// The long sword makes the push 30% longer and the dash cruise 20% longer.
			this.PushTime = PushTime*1.3f;
			this.DashCruiseTime = DashCruiseTime *1.2f;
			this.LongSwordBack.SetActive(false);
		}
		
		if( skill == "throwingknife" ) {
			this.LevelController.GameController.UIController.FindingAppear("Throwing Knives", 1);
			this.ThrowingKnifeSkill = true;
			this.ThrowingKnife = true;
			this.ThrowingKnifeObj.SetActive(true);
			this.ThrowingKnifeBack.SetActive(false);
		}
		
		if( skill == "bomb" ) {
			this.LevelController.GameController.UIController.FindingAppear("Bombs", 1);
			BombSkill = true;
			BombOn.SetActive(true);
			this.BombBack.SetActive(false);
		}



	}

	public void ShowSword( bool isSwordEneble) {
		if( isSwordEneble) {
			Sword.SetActive(true);
		} else {
			Sword.SetActive(false);
		}
	}
	
	void OnTriggerEnter2D(Collider2D myTrigger) {
		if ( myTrigger.gameObject.name == "DeathTrigger" ) {
			DeathAhead();
		}
		
		if ( myTrigger.gameObject.name == "FallTrigger" ) {
			FallDeath();
		}
	}

	private void LastCry() {
		// Picks a random clip. Range(int, int) excludes the max, so the index stays within the
		// list.
		_audioSource.PlayOneShot( SpeechControllerScript.HeroLastCriesStatic[ Random.Range( 0, SpeechControllerScript.HeroLastCriesStatic.Count )] );
	}
	
	private void SpawnSparks() {
		HeroSparksScript newSparks = Instantiate( Sparks, CharacterControllerTransform.position, Quaternion.identity);
		newSparks.Prnt = CharacterControllerTransform;
	}

	private void SlowMo() {
		BigEyes = Instantiate( this.LevelController.GameController.BigEyes, CharacterControllerTransform.position, Quaternion.identity);
		BigEyes.transform.parent = CharacterControllerTransform;
		BigEyes.transform.localPosition = new Vector3( 0.11f, 0.35f, -0.1f );
		
		// Game time runs at a tenth of normal speed. Invoke delays use scaled time, so the 0.15 s
		// delay lasts about 1.5 s of real time.
		Time.timeScale = 0.1f;
		_audioSource.pitch = 0.3f;
		Invoke( "SlowMoEnd", 0.15f );
	}
	
	private void SlowMoEnd() {
		Time.timeScale = 1f;
		_audioSource.pitch = 1f;
	}

	private void BloodDrops() {
		if( !GameController.IsNoBlood ) {
			WhiteParticles.Play();
		} else {
			WhiteParticles.Play();
		}
	}

	public void StopMovment() {
		_rigidbody.velocity = new Vector2(0f, 0f);
		_dashing = false;
	}

	public void StopWalking() {
		StopMovment();
		_nextDash = false;
	}

	public void Revive() {
		IsDead = false;
		_rigidbody.fixedAngle = true;
		_rigidbody.angularVelocity = 0f;
		CharacterControllerTransform.rotation = Quaternion.identity;
		_anim.SetBool("DeathAbove", false);
		StopMovment();
	}

	// Picking up gains a level of the weapon and holds it.
	private void TakeWeapon(WeaponType type) {
		_weapons.ImproveWeapon(type);
		_weapons.TakeWeapon(type);
	}

	private void UseWeapon(WeaponType type) {
		if ( _weapons != null && _weapons.Active.Type == type ) {
			_weapons.Active.Use();
		}
	}

	// The pickup names the weapon as an AcquirableObjectType, whose weapon names match WeaponType's.
	private void WeaponItemOnOpened(CharacterController character, AcquirableObjectType type) {
		if ( character == this && _weapons != null ) {
			TakeWeapon((WeaponType)System.Enum.Parse(typeof(WeaponType), type.ToString()));
		}
	}

	public void PickUpScroll(int scrollId) {
		Scroll scroll = ScrollsController.ScrollsInst.PickScroll(scrollId);
		// A scroll comes charged.
		for ( int i = scroll.Energy; i < scroll.MaxEnergy; i++ ) {
			scroll.RestoreEnergy();
		}
	}

	public void RemoveScroll() {
		ScrollsController.ScrollsInst.RemoveScroll();
	}

	public void CastSCroll() {
		Scroll scroll = ScrollsController.ScrollsInst.CurScroll;
		if ( _isCasting || scroll == null || !scroll.IsReady ) return;
		_isCasting = true;
		_scroll = scroll;
		_scroll.Initialize(this);
		_scroll.Cast();
		// The cast plays for the scroll's CastTimeout, then the scroll is used.
		Invoke("UseScroll", _scroll.CastTimeout);
	}

	private void UseScroll() {
		_isCasting = false;
		if ( IsDead ) {
			_scroll.BreakCast();
		} else {
			_scroll.Use();
		}
	}

	public void Breakthrough() {
		_isBreakthrough = true;
		Dash();
	}

	public void Dive() {
		StopMovment();
		_isDiving = true;
		_rigidbody.velocity = new Vector2(0f, -Speed);
	}

	// The hero's weapons stay quiet while the dragon breathes fire.
	public void DragonBreath(bool isBreathing) {
		StopShooting = isBreathing;
	}
}
