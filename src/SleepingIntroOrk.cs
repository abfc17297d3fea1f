/*
 * An intro enemy that starts asleep and reacts to hits. Start caches its components and plays the
 * Sleeping animation. Damage flashes, shakes the camera, sprays red or white particles and calls
 * Death once hit points reach zero. Death comes from hit points, side contact with the player, a
 * death trigger or an explosion; it wakes the ork through OpenEyes, throws it upward and makes its
 * collider a trigger. The ork then destroys itself three seconds after the eyes open wide. The
 * speech methods keep at most one dialog bubble at its mouth.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services;
using UnityEngine;

public class SleepingIntroOrk : MonoBehaviour
{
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
	public float[] Series;
	public int SeriesPhase;
	public int Level;
	Animator _anim;
	public bool isGrounded;
	public float BaseGravityScale;
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;
	public bool IsDead;
	public bool IsJumping = true;
	public float DeathTimer;
	bool _isHited;
	int BloodNum;
	public CoinScript Coin;
	float HitedTimer;
	Transform _transform;
	public GameObject FatalityObj;
	public GameObject FaceObj;
	bool isBlow;
	public float BlowTimer;
	public AudioClip JumpSound;
	Rigidbody2D _rigidbody;
	public int Coins;
	public float HitPoints = 1;
	public bool IsBoss;
	public bool IsSpikedShield;
	public GameObject Flash;
	Animator _flashAnim;
	public bool _isPressing;
	public float PressTimeout;
	public TntScript TnT;
	bool _isDetonating;
	public float DetonateTimer;
	public float DetonateTimeout;
	public bool IsAxeWeapon;
	public bool IsClubWeapon;
	public GameObject AxeWeapon;
	Animator _axeWeapAnim;
	public GameObject ClubWeapon;
	Animator _clubWeapAnim;
	BoxCollider2D _boxCollider;
	AudioSource _audioSource;

	public DialogScript Dialog;
	public GameObject Mouth;
	public LevelController LevelController;
	public Transform LcTransform;
	public float HoverGravity;
	public float BaseGravity;

	float _speechTimeout = 3f;
	float _speechTimer;

	public ParticleSystem WhiteBloodParticles;
	public ParticleSystem RedBloodParticles;

	public bool _isVisible;
	public bool _toDestroy;
	public float _toDestroyTimer;
	bool _isCombat;
	public Vector2 CombatSpeed;
	DialogScript NewDialog;

	public GameObject ClosedEyes;
	public GameObject WhideEyes;
	public GameObject SleepingParticles;

	public AudioClip Scream;

	void Start()
	{

		_transform = gameObject.transform;
		_anim = gameObject.GetComponent<Animator>();
		_anim.Play("Sleeping");
		_rigidbody = gameObject.GetComponent<Rigidbody2D>();
		BaseGravity = _rigidbody.gravityScale;
		// Places the centre of mass 0.66 units above the body's origin in local space, which
		// affects how it rotates under forces.
		_rigidbody.centerOfMass = new Vector2(0f, 0.66f);
		_flashAnim = Flash.GetComponent<Animator>();
		_boxCollider = gameObject.GetComponent<BoxCollider2D>();
		_audioSource = gameObject.GetComponent<AudioSource>();
		if (AxeWeapon)
		{
			_axeWeapAnim = AxeWeapon.GetComponent<Animator>();
		}
		if (ClubWeapon)
		{
			_clubWeapAnim = ClubWeapon.GetComponent<Animator>();
		}
		// With blood off, the white particle object is switched on so Damage and Death can play it
		// instead of red blood.
		if (GameController.IsNoBlood)
		{
			WhiteBloodParticles.gameObject.SetActive(true);
		}
	}

	void FixedUpdate()
	{

		// This timer runs only while _toDestroy is set, even after death; past 4 s the object is
		// removed.
		if (_toDestroy)
		{
			_toDestroyTimer += Time.deltaTime;
			if (_toDestroyTimer > 4f)
			{
				Destroy(gameObject);
			}
		}
		if (!IsDead)
		{

			// The push state lasts PushTime seconds; e.g. PushTime 0.5 with a 0.02 s fixed step
			// ends after 25 steps and clears the Pushing flag.
			if (_pushing)
			{
				CurPushTime += Time.deltaTime;
				if (CurPushTime >= PushTime)
				{
					_pushing = false;
					CurPushTime = 0f;
					_anim.SetBool("Pushing", false);
				}
			}
			if (_speechTimer > 0)
			{
				_speechTimer -= Time.deltaTime;
			}
		}
	}
	void Update()
	{

		if (_isHited)
		{
			HitedTimer += Time.deltaTime;
			if (HitedTimer > 0.2f)
			{
				_isHited = false;
				HitedTimer = 0;
			}
		}
	}
	/// <summary>
	/// The sleeping look goes at once; 0.7 s later Invoke calls WhideOpeneyes by its string name,
	/// so renaming that method silently stops the wide eyes.
	/// </summary>
	void OpenEyes()
	{
		ClosedEyes.gameObject.SetActive(false);
		SleepingParticles.gameObject.SetActive(false);
		Invoke("WhideOpeneyes", 0.7f);
	}
	void WhideOpeneyes()
	{
		WhideEyes.gameObject.SetActive(true);
		// Removal comes three seconds after the eyes open, so the wake-up lasts about 3.7 s from
		// Death.
		Destroy(gameObject, 3f);
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.PlayOneShot(Scream);
		}
	}
	public void Destr()
	{
		Destroy(gameObject);

	}
	/// <summary>
	/// Marks the ork dead and starts Death1 with no wake-up, force or particles. Afterwards Death
	/// and FallDeath do nothing and no new speech bubbles appear.
	/// </summary>
	public void FrontHit()
	{
		IsDead = true;
		_anim.SetBool("Death1", true);
		_anim.SetBool("Pushing", false);
	}
	public void Death()
	{
		// IsDead stays unchanged here, so each call before FrontHit or FallDeath replays the
		// wake-up and adds another upward force of 700.
		if (!IsDead)
		{
			OpenEyes();
			_rigidbody.AddForce(new Vector2(0f, 700f));
			WhiteBloodParticles.Play();
			// As a trigger the box collider no longer collides physically, so after the push the
			// body falls through what it stood on.
			_boxCollider.isTrigger = true;

		}
	}
	/// <summary>
	/// Coins spawn and the coin display shows only while a player character exists.
	/// </summary>
	public void FallDeath()
	{
		if (!IsDead)
		{
			if (GameController.PlayerCharacter)
			{
				CoinPullScript.CoinSpawn(Coins, _transform.position);
				GameController.PlayerCharacter.LevelController.GameController.UIController.ShowCoins();
			}
			IsDead = true;
			
			WhiteBloodParticles.Play();
		}		
	}
	public void Damage(float _damage)
	{
		_flashAnim.Play("Flash");
		CameraScript.Shake();
		HitPoints -= _damage;

		if (!GameController.IsNoBlood)
		{
			// Integer Random.Range excludes its top value, so BloodNum is 3 to 6 and 6 to 12 blood
			// pieces spawn.
			BloodNum = UnityEngine.Random.Range(3, 7);
			BloodManagerScript.BloodSpawn(BloodNum * 2, new Vector3(_transform.position.x, _transform.position.y, _transform.position.z));
		}
		else
		{
			WhiteBloodParticles.Play();
		}

		// HitPoints starts at 1 unless set in the inspector; e.g. a 0.4 hit leaves 0.6 and no
		// death, while any hit of 1 or more calls Death.
		if (HitPoints <= 0)
		{
			Death();
		}
	}
	void OnCollisionEnter2D(Collision2D Coll)
	{
		if (!IsDead)
		{
			// A contact with positive normal x and exactly zero y counts as a side hit. A normal
			// with exactly zero x and positive y counts as ground, but only once JumpTime exceeds
			// 0.2. Tilted normals match neither branch.
			foreach (ContactPoint2D CurrentPoint in Coll.contacts)
			{
				if (CurrentPoint.normal.x > 0 && CurrentPoint.normal.y == 0)
				{
					// A side contact with the player makes the player attack and bump, then this
					// ork dies through Death.
					if (Coll.gameObject.tag == "Player" && !_isHited)
					{
						GameController.PlayerCharacter.Attack(null);
						_flashAnim.Play("Flash");
						CameraScript.Shake();
						GameController.PlayerCharacter.Bump();
						Death();
					}
				}
				else if (CurrentPoint.normal.x == 0)
				{
					if (CurrentPoint.normal.y > 0 && JumpTime > 0.2f)
					{
						isGrounded = true;
					}
				}
			}
		}
	}
	void OnCollisionStay2D(Collision2D Coll)
	{
		// Unlike OnCollisionEnter2D, this check ignores IsDead and the normal's x, so any
		// upward-facing contact counts.
		if (JumpTime > 0.2f)
		{
			foreach (ContactPoint2D CurrentPoint in Coll.contacts)
			{
				if (CurrentPoint.normal.y > 0)
				{
					isGrounded = true;
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D myTrigger)
	{
		// Matching is by exact name or tag, so renaming DeathTrigger or FallTrigger in the scene
		// stops these deaths.
		if (myTrigger.gameObject.name == "DeathTrigger" || myTrigger.gameObject.tag == "TntExplosion")
		{
			Death();
		}
		if (myTrigger.gameObject.name == "FallTrigger")
		{
			FallDeath();
		}
	}

	public void Mockery()
	{
		if (_speechTimer <= 0 && Mouth)
		{
			// It speaks only if its x minus the LcTransform x is between -2 and 6; e.g. 4 passes,
			// while 7 or -3 do not.
			if (_transform.position.x - LcTransform.position.x < 6f)
			{
				if (this.transform.position.x - LcTransform.position.x > -2)
				{

					string text = SpeechControllerScript.MonsterMockery();
					if (!IsDead && text != null)
					{
						// Any earlier bubble is destroyed first, so only one exists at a time.
						if (NewDialog)
						{
							Destroy(NewDialog.gameObject);
						}
						NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
						NewDialog.Text.text = text;
						NewDialog.Prnt = Mouth.gameObject.transform;
						_speechTimer = _speechTimeout;
					}
				}
			}
		}
	}
	public void KillerMockery()
	{
		// It ignores the speech timer and distance, replaces any current bubble with one enlarged
		// by 1.3, and restarts the timer.
		string _text = SpeechControllerScript.KillerMockery();
		if (!IsDead && _text != null && Mouth)
		{
			if (NewDialog != null)
			{
				Destroy(NewDialog.gameObject);
			}
			NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
			NewDialog.Text.text = _text;
			NewDialog.Prnt = Mouth.gameObject.transform;
			NewDialog.transform.localScale *= 1.3f;
			_speechTimer = _speechTimeout;
		}
	}
	public void MonsterTaunt()
	{
		if (LcTransform)
		{
			if (_speechTimer <= 0 && Mouth)
			{
				// The ork must be to the right of LcTransform by less than 5; e.g. a difference of
				// 3 qualifies, while 0 or 5 do not.
				if (_transform.position.x - LcTransform.position.x < 5f)
				{
					if (this.transform.position.x > LcTransform.position.x)
					{
						string _text = SpeechControllerScript.MonsterTaunt();
						if (!IsDead && _text != null)
						{
							if (NewDialog != null)
							{
								Destroy(NewDialog.gameObject);
							}
							NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
							NewDialog.Text.text = _text;
							NewDialog.Prnt = Mouth.gameObject.transform;
							_speechTimer = _speechTimeout;
						}
					}
				}
			}
		}
	}
	void LastCry()
	{
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			// The cry sound plays whenever sounds are on, even after death, and the integer
			// Random.Range picks an index from 0 to Count - 1.
			_audioSource.PlayOneShot(SpeechControllerScript.OrkLastCriesStatic[UnityEngine.Random.Range(0, SpeechControllerScript.OrkLastCriesStatic.Count)]);
		}
		if (LcTransform)
		{
			// Random.Range(0, 10) yields 0 to 9, so a bubble is tried about one time in ten.
			// Unlike the other speech methods, this one leaves the speech timer unchanged.
			if (UnityEngine.Random.Range(0, 10) == 1)
			{
				if (_speechTimer <= 0 && Mouth)
				{
					string _text = SpeechControllerScript.MonsterLastCry();
					if (!IsDead && _text != null)
					{
						if (NewDialog != null)
						{
							Destroy(NewDialog.gameObject);
						}
						NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
						NewDialog.Text.text = _text;
						NewDialog.Prnt = NewDialog.gameObject.transform;
					}
				}
			}
		}
	}
}
