/*
 * Drives a hopping enemy through a repeating cycle. It crouches on the ground for PushTime, jumps
 * with a force taken from Series, hovers at one tenth gravity once falling, then drops at full
 * gravity until a contact sets isGrounded again. Collision and trigger callbacks set isGrounded
 * and turn player contact from the side or from above into strikes, damage, bumps or presses.
 * ReceiveDamage lowers HitPoints and calls Death at zero; Death and FallDeath act once, guarded by
 * IsDead. The speech methods share NewDialog and _speechTimer, so a new bubble replaces the old
 * one.
 */
using Assets.Scripts;
using Assets.Scripts.Player.Weapons;
using UnityEngine;

public class Monster : MonoBehaviour
{
	/// <summary>
	/// Lowered by ReceiveDamage and by dash hits in OnCollisionEnter2D; any value at or below zero
	/// ends in Death.
	/// </summary>
	public float HitPoints = 1.0f;
	public float VertForce;
	public float CurVertSpeed;
	public float VertSpeed;
	public float G;
	public float CurSpeed;
	public float JumpTime;
	public bool _jumping;
	public bool _pushing;
	public float PushTime;
	public float CurPushTime;
	/// <summary>
	/// Jump forces used in turn; with three entries SeriesPhase goes 0, 1, 2, 0. If Series is
	/// empty, VertForce keeps its inspector value.
	/// </summary>
	public float[] Series;
	public int SeriesPhase;
	public int Level;
	private Animator _anim;
	public bool isGrounded;
	/// <summary>
	/// Gates the whole FixedUpdate cycle; when false the monster never pushes, jumps, hovers or
	/// detonates.
	/// </summary>
	public bool IsJumping = true;
	public float BaseGravityScale;
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;
	public bool IsDead;
	public float DeathTimer;
	private bool _isHited;
	private int BloodNum;
	public CoinScript Coin;
	private float HitedTimer;
	private Transform _transform;
	public GameObject FatalityObj;
	public GameObject FaceObj;
	private bool isBlow;
	public float BlowTimer;
	public AudioClip JumpSound;

	public GameObject Shield;
	/// <summary>
	/// Indexed with the same SeriesPhase as Series, so when Shield is set it needs at least as many
	/// entries as Series; true means that jump has no shield.
	/// </summary>
	public bool[] NonShieldPhase;
	public bool ShieldOn;

	private Rigidbody2D _rigidbody;

	public int Coins;
	public bool IsBoss;
	public bool IsSpikedShield;

	public GameObject Flash;
	private Animator _flashAnim;

	public bool _isPressing;
	public float PressTimeout;
	public TntScript TnT;
	private bool _isDetonating;
	public float DetonateTimer;
	public float DetonateTimeout;

	public bool IsAxeWeapon;
	public bool IsClubWeapon;
	public GameObject AxeWeapon;
	private Animator _axeWeapAnim;
	public GameObject ClubWeapon;
	private Animator _clubWeapAnim;

	private BoxCollider2D _boxCollider;

	private AudioSource _audioSource;

	public DialogScript Dialog;
	public GameObject Mouth;
	public LevelController LevelController;
	public Transform LcTransform;

	public float HoverGravity;
	public float BaseGravity;

	private float _speechTimer;
	string[] PainSpeeches = {"Ouch!", "NOT MY\nDAY!", "AH!", "CHEETER!", "NOOO!"};
	private float _speechTimeout = 3.0f;

	public ParticleSystem WhiteBloodParticles;
	public ParticleSystem RedBloodParticles;

	public bool _isVisible;
	public bool _toDestroy;
	public float _toDestroyTimer;

	private bool _isCombat;
	public Vector2 CombatSpeed;

	/// <summary>
	/// The one live speech bubble; each speech method destroys it before creating the next.
	/// </summary>
	DialogScript NewDialog;

	public Sprite SheepSprite;
	public AudioClip SheepSound;
	private bool _isSheep;

	/// <summary>
	/// Raised once per death by Death or FallDeath, with the killing source (or null) and the
	/// mapped DeathType.
	/// </summary>
	public static event System.Action<Monster, GameObject, DeathType> Died;

	void Start ()
	{
		// Registers with SpawnController.AllMonsters before anything else, and copies the shared
		// level transform used for the speech distance checks.
		SpawnController.AllMonsters.Add(this);

		LcTransform = SpawnController.LcStaticTransform;

		_transform = transform;
		_anim = GetComponent<Animator>();
		_rigidbody = GetComponent<Rigidbody2D>();
		// Captured before any hover changes gravityScale, so it holds the unscaled value.
		BaseGravity = _rigidbody.gravityScale;
		_rigidbody.centerOfMass = new Vector2(0, 0.66f);

		_flashAnim = Flash.GetComponent<Animator>();

		_boxCollider = GetComponent<BoxCollider2D>();

		_audioSource = GetComponent<AudioSource>();

		if (AxeWeapon)
		{
			_axeWeapAnim = AxeWeapon.GetComponent<Animator>();
		}
		if (ClubWeapon)
		{
			_clubWeapAnim = ClubWeapon.GetComponent<Animator>();
		}

		if (GameController.IsNoBlood)
		{
			WhiteBloodParticles.gameObject.SetActive(true);
		}
	}

	void FixedUpdate ()
	{
		// Off-screen monsters are removed after about 4 seconds; becoming visible again clears the
		// flag and restarts the countdown.
		if (_toDestroy)
		{
			_toDestroyTimer += Time.deltaTime;
			if (_toDestroyTimer > 4)
			{
				Destroy(gameObject);
			}
		}
		// Everything below runs only for a live monster whose jumping is enabled, including the
		// speech cooldown countdown.
		if (!IsDead && IsJumping)
		{
			// Push phase on the ground: once CurPushTime reaches PushTime, the crouch animation
			// ends and the next jump starts.
			if (_pushing)
			{
				CurPushTime += Time.deltaTime;
				if (CurPushTime >= PushTime)
				{
					_pushing = false;
					CurPushTime = 0f;
					_anim.SetBool("Pushing", false);
					Jump();
				}
			}

			if (_isPressing)
			{
				// A press from above ends when vertical velocity is exactly zero, which is treated
				// as landing.
				if (_rigidbody.velocity.y == 0)
				{
					_isPressing = false;
					isGrounded = true;
				}
			}

			if (_jumping)
			{
				JumpTime +=  Time.deltaTime;

				if (!Drop && !Hover)
				{
					// The JumpTime > 0.3 check keeps an early downward velocity right after
					// takeoff from starting the hover.
					if (_rigidbody.velocity.y < 0 && JumpTime > 0.3f)
					{
						_isPressing = false;
						Hover = true;
						// Hover cuts gravity to a tenth; the factor of 10 at the drop restores it.
						// For example, 2 becomes 0.2 and then 2 again.
						_rigidbody.gravityScale = _rigidbody.gravityScale * 0.1f;
						MonsterTaunt();
					}
				}

				if (Hover)
				{
					HoverTimer += Time.deltaTime;
					if (HoverTimer >= HoverTimeout)
					{
						Hover = false;
						Drop = true;
						_rigidbody.gravityScale = _rigidbody.gravityScale * 10;
						HoverTimer = 0f;
					}
				}

				if (_isCombat)
				{
					if (_rigidbody.velocity.x > CombatSpeed.x)
					{
						// Adds CombatSpeed in proportion to frame time only while horizontal
						// velocity is above CombatSpeed.x.
						_rigidbody.velocity += CombatSpeed * 2.0f * Time.deltaTime;
					}
				}

				// Landing resets the cycle: JumpTime goes to 0 and pushing starts again, so the
				// next Jump comes PushTime later.
				if (isGrounded)
				{
					JumpTime = 0f;
					_jumping = false;
					_pushing = true;
					_anim.SetBool("Pushing", true);
					Drop = false;

					if (IsBoss)
					{
						CameraScript.Shake();
					}
				}
			}

			if (_isDetonating)
			{
				DetonateTimer += Time.deltaTime;
				if (DetonateTimer > DetonateTimeout)
				{
					if (TnT)
					{
						TnT.Detonate();
					}
				}
			}

			if (_speechTimer > 0)
			{
				_speechTimer -= Time.deltaTime;
			}
		}


	}

	void Update ()
	{
		if (_isHited)
		{
			HitedTimer += Time.deltaTime;

			// Clears the side-contact hit flag after 0.2 s, so one player contact registers as a
			// single hit.
			if (HitedTimer > 0.2f)
			{
				_isHited = false;
				HitedTimer = 0;
			}
		}
	}

	void Jump ()
	{
		// Chooses the force and shield state for this jump, then moves to the next phase, wrapping
		// to 0 after the last entry.
		if (Series.Length > 0)
		{
			VertForce = Series[SeriesPhase];

			if(Shield)
			{
				if (NonShieldPhase[SeriesPhase])
				{
					Shield.SetActive(false);
					ShieldOn = false;
				}
				else
				{
					Shield.SetActive(true);
					ShieldOn = true;
				}
			}

			if (SeriesPhase < Series.Length - 1)
			{
				SeriesPhase += 1;
			}
			else
			{
				if (SeriesPhase == Series.Length - 1)
				{
					SeriesPhase = 0;
				}
			}
		}
		Drop = false;
		_jumping = true;
		isGrounded = false;
		// Applied once as a force while isGrounded is cleared; landing is detected later by the
		// collision callbacks.
		_rigidbody.AddForce(new Vector2(0, VertForce));

		_audioSource.PlayOneShot(JumpSound);
	}

	public void Destr()
	{
		Destroy(gameObject);
	}

	public void FrontHit()
	{
		IsDead = true;
		_anim.SetBool("Death1", true);
		_anim.SetBool("Pushing", false);
	}

	public void Death ()
	{
		Death(null, true, WeaponType.None);
	}

	public void Death (GameObject source, bool spawnCoins, WeaponType weaponType)
	{
		// The cry sound plays even when the monster is already dead; everything inside the IsDead
		// check runs only once.
		LastCry();

		if (!IsDead)
		{
			if (GameController.PlayerCharacter)
			{
				// The player's Kill counts the kill before the death effects run.
				GameController.PlayerCharacter.Kill();
			}

			if (IsAxeWeapon)
			{
				AxeWeapon.GetComponent<BoxCollider2D>().enabled = false;
			}

			if (IsClubWeapon)
			{
				ClubWeapon.GetComponent<BoxCollider2D>().enabled = false;
			}

			UIController.Combo();
			RaiseDied(source, ToDeathType(weaponType));

			int RandomBlow;
			RandomBlow = Random.Range(1, 2);

			// Spawns Coins coin instances at the body position only when spawnCoins is true; the
			// parameterless Death passes true.
			for (int CoinNums=0; spawnCoins && CoinNums < Coins; CoinNums ++)
			{
				Instantiate(Coin, _transform.position, Quaternion.identity);
			}

			if(Shield)
			{
				Shield.gameObject.SetActive(false);
			}

			// Frees rotation and turns the collider into a trigger, so the corpse spins, ignores
			// solid contacts and falls through the level.
			_rigidbody.fixedAngle = false;
			_rigidbody.gravityScale = 3.0f;
			IsDead = true;
			_anim.SetBool("Pushing", false);
			_rigidbody.velocity = new Vector2 (0, 0);
			// Random.Range on ints excludes the upper bound: torque falls in -700..699 and
			// horizontal push in -600..599.
			var RandomAngle = Random.Range (-700, 700);
			_rigidbody.AddTorque (RandomAngle);
			var RandomForceX = Random.Range (-600, 600);
			_rigidbody.AddForce(new Vector2(RandomForceX,200));

			_boxCollider.isTrigger = true;

			if (!GameController.IsNoBlood)
			{
				BloodManagerScript.BloodSpawn (30, _transform.position);
				FatalityObj.SetActive (true);
			}
			else
			{
				WhiteBloodParticles.Play();
			}

			if (RandomBlow == 3)
			{
				IsDead = true;
				_boxCollider.isTrigger = true;
				_rigidbody.isKinematic = true;
				_anim.SetBool("Pushing", false);
				_anim.SetBool("Death2", true);
				isBlow = true;
			}
		}
	}

	public void FallDeath ()
	{
		// Like Death but with no source and DeathType.Abyss. Coins always spawn here, and only
		// white particles play.
		LastCry();

		if (!IsDead)
		{
			if (GameController.PlayerCharacter)
			{
				GameController.PlayerCharacter.Kill();
			}

			if (IsAxeWeapon)
			{
				AxeWeapon.GetComponent<BoxCollider2D>().enabled = false;
			}

			if (IsClubWeapon)
			{
				ClubWeapon.GetComponent<BoxCollider2D>().enabled = false;
			}

			UIController.Combo();
			RaiseDied(null, DeathType.Abyss);

			int RandomBlow;
			RandomBlow = Random.Range(1, 2);

			for (int CoinNums=0; CoinNums < Coins; CoinNums ++)
			{
				Instantiate(Coin, _transform.position, Quaternion.identity);
			}

			if(Shield)
			{
				Shield.gameObject.SetActive(false);
			}

			_rigidbody.fixedAngle = false;
			_rigidbody.gravityScale = 3.0f;
			IsDead = true;

			var RandomAngle = Random.Range (0, 200);
			_rigidbody.AddTorque (RandomAngle);

			_boxCollider.isTrigger = true;
			WhiteBloodParticles.Play();
		}
	}

	public void Damage (float _damage)
	{
		ReceiveDamage(null, WeaponType.None, _damage, true);
	}

	public void ReceiveDamage (GameObject source, WeaponType weaponType, float _damage, bool spawnCoins)
	{
		// A shielded monster ignores hits below 2 damage; 1.5 is dropped entirely, while 2 or more
		// passes through.
		if (ShieldOn && _damage < 2)
		{
			return;
		}

		_flashAnim.Play("Flash");
		CameraScript.Shake();

		HitPoints -= _damage;

		if (!GameController.IsNoBlood)
		{
			BloodNum = Random.Range(3,7);
			BloodManagerScript.BloodSpawn (BloodNum * 2, _transform.position);
		}
		else
		{
			WhiteBloodParticles.Play();
		}

		// Death receives the attacker and weapon so the Died event can report them.
		if (HitPoints <= 0)
		{
			Death (source, spawnCoins, weaponType);
		}
	}

	private void RaiseDied (GameObject source, DeathType deathType)
	{
		if (Died != null)
		{
			Died(this, source, deathType);
		}
	}

	private static DeathType ToDeathType (WeaponType weaponType)
	{
		// Only four weapon types have matching death types; every other value, None included, maps
		// to Undefined.
		switch (weaponType)
		{
			case WeaponType.Sword: return DeathType.Sword;
			case WeaponType.Axe: return DeathType.Axe;
			case WeaponType.Knives: return DeathType.Knife;
			case WeaponType.Bomb: return DeathType.Bomb;
			default: return DeathType.Undefined;
		}
	}

	void OnCollisionEnter2D (Collision2D Coll)
	{
		if (!IsDead)
		{
			foreach (ContactPoint2D contact in Coll.contacts)
			{
				// Side contact: a positive x normal with exactly zero y normal. The _isHited flag
				// limits it to one hit per 0.2 s.
				if (contact.normal.x > 0f)
				{
					if (contact.normal.y == 0f)
					{
						if ((Coll.gameObject.tag == "Player") && (!_isHited))
						{
							// The hero's weapon strikes only a monster this contact may damage (see below).
							GameController.PlayerCharacter.Attack((Drop && ClubWeapon) || ShieldOn ? null : this);

							// A dropping club wielder gets no sword damage, and a shielded one
							// only hurts the player back when the shield is spiked.
							if (Drop && ClubWeapon)
							{
							}
							else if (!ShieldOn)
							{
								if ((GameController.PlayerCharacter.SwordSkill || GameController.PlayerCharacter.LongSwordSkill) && GameController.PlayerCharacter._dashing)
								{
									// Sword damage lands only while the player dashes with a sword
									// skill; otherwise the player is bumped back.
									HitPoints -= GameController.PlayerCharacter.Damage;
									_flashAnim.Play("Flash");
									CameraScript.Shake();
								}
							}
							else if (IsSpikedShield)
							{
								GameController.PlayerCharacter.FrontHit();
								CameraScript.Shake();
							}

							_isHited = true;

							if (HitPoints <= 0)
							{
								CameraScript.Shake();
								Death ();
							}
							else
							{
								GameController.PlayerCharacter.Bump();
								CameraScript.Shake();
							}
						}
					}
				}

				// Top contact: a zero x and positive y normal. The player landing on the monster
				// pushes it down and starts a press that FixedUpdate ends.
				if (contact.normal.x == 0f)
				{
					if (contact.normal.y > 0)
					{
						if (Coll.gameObject.tag == "Player" && !_isPressing)
						{
							_isPressing = true;
							_rigidbody.AddForce(new Vector2(0, -600));

							if (!GameController.PlayerCharacter.IsDead)
							{
								KillerMockery();
							}

							GameController.PlayerCharacter.AboveHit();
						}

						// Counts as landing only after 0.2 s of jump time, so the contact at
						// takeoff does not end the jump.
						if (JumpTime > 0.2f)
						{
							isGrounded = true;
						}
					}
				}

			}
		}
	}

	void OnCollisionStay2D (Collision2D Coll)
	{
		// Same 0.2 s guard as in OnCollisionEnter2D; any contact with a positive y normal then
		// sets isGrounded.
		if (JumpTime > 0.2f)
		{
			foreach (ContactPoint2D contact in Coll.contacts)
			{
				if (contact.normal.y > 0f)
				{
					isGrounded = true;
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D myTrigger)
	{
		// Two level trigger names are checked, each leading to a different death path.
		if (myTrigger.gameObject.name == "DeathTrigger")
		{
			Death();
		}
		if(myTrigger.gameObject.name == "FallTrigger")
		{
			FallDeath();
		}
	}

	public void Detonate()
	{
		// Starts the timer FixedUpdate uses to call TnT.Detonate once DetonateTimeout has passed.
		_isDetonating = true;
		_flashAnim.Play("TriggeredFlashing");
	}

	public void Combat()
	{
		_isCombat = true;
	}

	/// <summary>
	/// Speaks only when the cooldown has run out and the monster is between 2 units behind and 6
	/// units ahead of the level transform on x.
	/// </summary>
	public void Mockery()
	{
		if (_speechTimer <= 0)
		{
			if (Mouth)
			{
				if (_transform.position.x - LcTransform.position.x < 6)
				{
				if (transform.position.x - LcTransform.position.x > -2)
				{
					string MockerySpeech = SpeechControllerScript.MonsterMockery();
					if ((!IsDead) && (MockerySpeech != null))
					{
						if (NewDialog)
						{
							Destroy(NewDialog.gameObject);
						}
						NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
						NewDialog.Text.text = MockerySpeech;

						NewDialog.Prnt = Mouth.gameObject.transform;
						_speechTimer = _speechTimeout;
					}
				}
				}
			}
		}
	}

	/// <summary>
	/// Skips the distance and cooldown checks, enlarges the bubble by 1.3, and restarts the
	/// cooldown.
	/// </summary>
	public void KillerMockery()
	{
		string MockerySpeech = SpeechControllerScript.KillerMockery();
		if ((!IsDead) && (MockerySpeech != null))
		{
			if (Mouth)
			{
				if (NewDialog != null)
				{
					Destroy(NewDialog.gameObject);
				}
				NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
				NewDialog.Text.text = MockerySpeech;

				NewDialog.Prnt = Mouth.gameObject.transform;
				NewDialog.transform.localScale *= 1.3f;
				_speechTimer = _speechTimeout;
			}

		}
	}

	/// <summary>
	/// Called when the hover starts. It speaks only when the monster is ahead of the level
	/// transform by less than 5 units and the cooldown has run out.
	/// </summary>
	public void MonsterTaunt()
	{
		if (LcTransform)
		{
			if (_speechTimer <= 0)
			{
				if (Mouth)
				{
					if (_transform.position.x - LcTransform.position.x < 5)
					{
						if (transform.position.x > LcTransform.position.x)
						{
							string MockerySpeech = SpeechControllerScript.MonsterTaunt();
							if ((!IsDead) && (MockerySpeech != null))
							{
								if (NewDialog != null)
								{
									Destroy(NewDialog.gameObject);
								}
								NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);

								NewDialog.Text.text = MockerySpeech;

								NewDialog.Prnt = Mouth.gameObject.transform;
								_speechTimer = _speechTimeout;
							}
						}
					}
				}
			}
		}
	}

	void LastCry()
	{
		_audioSource.PlayOneShot(SpeechControllerScript.OrkLastCriesStatic[Random.Range(0,SpeechControllerScript.OrkLastCriesStatic.Count)]);

		if (LcTransform)
		{
			// Random.Range(0,10) returns 0 to 9, so a bubble appears about one time in ten. Unlike
			// the other speech methods, this one does not restart _speechTimer.
			if (Random.Range(0,10) == 1)
			{
				if (_speechTimer <= 0)
				{
					if (Mouth)
					{
						string MockerySpeech = SpeechControllerScript.MonsterLastCry();
						if ((!IsDead) && (MockerySpeech != null))
						{
							if (NewDialog != null)
							{
								Destroy(NewDialog.gameObject);
							}
							NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
							NewDialog.Text.text = MockerySpeech;
							NewDialog.Prnt = Mouth.gameObject.transform;
						}
					}
				}
			}
		}
	}

	void OnBecameVisible ()
	{
		if (!_isVisible)
		{
			_isVisible = true;
		}
		if (_toDestroy)
		{
			_toDestroy = false;
			_toDestroyTimer = 0;
		}
	}

	/// <summary>
	/// Only a monster that has been seen is flagged; FixedUpdate then removes it unless
	/// OnBecameVisible clears the flag first.
	/// </summary>
	void OnBecameInvisible ()
	{
		if (_isVisible)
		{
			_isVisible = false;
			_toDestroy = true;
		}
	}

	public void TurnToSheep ()
	{
		// Works at most once, and does nothing without a SheepSprite; adding
		// MageTransformationScript is the last step.
		if (_isSheep)
		{
			return;
		}

		if (SheepSprite)
		{
			GetComponent<SpriteRenderer>().sprite = SheepSprite;
		}
		else
		{
			return;
		}

		_flashAnim.Play("Flash");

		WhiteBloodParticles.gameObject.SetActive(true);
		WhiteBloodParticles.Play();

		_audioSource.PlayOneShot(SheepSound);

		_isSheep = true;
		gameObject.AddComponent<MageTransformationScript>();
	}
}
