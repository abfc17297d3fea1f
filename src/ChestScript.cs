/*
 * Runs a chest that hops in place until the player touches it, then opens and hands out a reward.
 * FixedUpdate cycles it through a push pause with zeroed velocity, an upward jump, a low-gravity
 * hover once it starts falling, and a landing. The collision callbacks detect that landing, which
 * starts the next pause. Touching an object tagged Player opens the chest. Gift tower chests call
 * GameController.GetTowerGift, locked chests go to ChestPanel, and other chests grant a random
 * skill and spawn coins and kittens.
 */
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;

public class ChestScript : MonoBehaviour
{
	public bool IsTowerChest;
	public bool IsGiftTowerChest;
	// A locked chest met in a run: opened, it goes to a free slot of the chest panel.
	public bool IsLockedChest;
	public LockedChestRarity LockedChestRarity;
	public float VertForce;
	public float CurVertSpeed;
	public float VertSpeed;
	public float G;
	public GameController GameController;
	public float CurSpeed;
	public float JumpTime;
	public bool IsJumping = true;
	public bool _jumping;
	public float _x;
	public float _y;
	public bool _pushing;
	public float PushTime;
	public float CurPushTime;
	public float HitPoints = 1f;
	public int Level;
	private Animator _anim;
	public bool isGrounded;
	public float BaseGravityScale;
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;
	public bool IsOpen;
	public float DeathTimer;
    public string[] Skills;
	private bool _isHited;
    public CoinScript Coin;
	public int Coins;
	private float HitedTimer;
    private Transform _transform;
    public AudioClip JumpSound;
	public AudioClip OpenSound;
	private Rigidbody2D _rigidbody;
    public Transform LcTransform;
    private bool _isVisible;
    private bool _toDestroy;
    public KittenScript Kitten;
    public KittenScript BlackKitten;

	private void Start()
	{

        LcTransform = SpawnController.LcStaticTransform;
		_transform = transform;
		_anim = GetComponent<Animator>();
		_rigidbody = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
        // Once flagged, the chest is destroyed only after it is more than 25 units from the spawn
        // controller along x.
        if (_toDestroy)
        {
            if (Mathf.Abs(LcTransform.position.x - _transform.position.x) > 25f)
            {
                Destroy(gameObject);
            }
        }

		if (!IsOpen && IsJumping)
		{
			if (_pushing)
			{
				// Holds the chest still during the pause; after PushTime elapses, Jump starts the
				// next hop.
				_rigidbody.velocity *= 0f;
				CurPushTime += Time.deltaTime;
				if (CurPushTime >= PushTime)
				{
					_pushing = false;
					CurPushTime = 0f;

					Jump();
				}
			}

			if (_jumping)
			{
				JumpTime += Time.deltaTime;
				CurVertSpeed -= G * Time.deltaTime;

				// Hover starts once the chest is falling after 0.3 s of jump. Gravity drops to a
				// tenth for HoverTimeout, then is multiplied by ten to restore it. Drop stays true
				// until the next Jump, so each hop hovers only once.
				if (!Drop && !Hover && CurVertSpeed < 0 && JumpTime > 0.3f)
				{
					Drop = true;
					Hover = true;
					G *= 0.1f;
				}

				if (Hover)
				{
					HoverTimer += Time.deltaTime;
					if (HoverTimer >= HoverTimeout)
					{
						Hover = false;
						G *= 10;
						HoverTimer = 0f;
					}
				}

				if (isGrounded)
				{
					JumpTime = 0f;
					_jumping = false;

					_pushing = true;
				}
			}
		}
	}

	private void Update()
	{
		// Releases the hit lock after 0.2 s.
		if (_isHited)
		{
			HitedTimer += Time.deltaTime;
			if (HitedTimer > 0.2f)
			{
				_isHited = false;
				HitedTimer = 0f;
			}
		}
	}

	private void Jump()
	{
		_anim.SetBool("Pushing", false);
		Drop = false;
		_jumping = true;
		isGrounded = false;
		CurVertSpeed = VertSpeed;
		_rigidbody.AddForce(new Vector2(0f, VertForce));
	}

	public void Destr()
	{
		Destroy(gameObject);
	}

    public void Open()
    {
        // Opening stops the hopping, because FixedUpdate skips an open chest, and moves the chest
        // to layer 12 with stronger gravity.
        _rigidbody.gravityScale = 3f;
        IsOpen = true;
        _anim.SetBool("Opened", true);
        _rigidbody.velocity = new Vector2(0f, 0f);
        gameObject.layer = 12;
        GetComponent<AudioSource>().PlayOneShot(OpenSound);

        if (IsGiftTowerChest)
        {
            GameController.GetTowerGift();
        }
        else if (IsLockedChest)
        {
            // Counted as gathered once a slot has taken it.
            ChestPanel.Instance.SetNewChest(LockedChestRarity, isStored =>
            {
                if (isStored) GameData.LockedChests.SetGatheredLockedChestsCountByRarity(LockedChestRarity, GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity) + 1);
            });
        }
        else
        {
            if (IsTowerChest)
            {
                // Both coin loops start at 1. With Coins at 10, a tower chest spawns 4 coins (i
                // from 1 to 4, below 5) and any other chest spawns 9.
                for (int i = 1; i < Coins * 0.5f; i++)
                {
                    Instantiate(Coin, _transform.position, Quaternion.identity);
                }
            }
            else
            {
                for (int i = 1; i < Coins; i++)
                {
                    Instantiate(Coin, _transform.position, Quaternion.identity);
                }
            }

            // Each cat companion the player has adds three kittens, scattered up to 0.7 units
            // around the chest.
            if (GameController.PlayerCharacter.Cat)
            {
                for (int i = 1; i < 4; i++)
                {
                    Instantiate(Kitten, _transform.position + new Vector3(Random.Range(-0.7f, 0.7f), Random.Range(-0.7f, 0.7f), 0), Quaternion.identity);
                }
            }
            
            if (GameController.PlayerCharacter.BlackCat)
            {
                for (int i = 1; i < 4; i++)
                {
                    Instantiate(BlackKitten, _transform.position + new Vector3(Random.Range(-0.7f, 0.7f), Random.Range(-0.7f, 0.7f), 0), Quaternion.identity);
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D Coll)
    {
        

        if (!IsOpen)
        {
            foreach (ContactPoint2D contact in Coll.contacts)
            {
                if (Coll.gameObject.tag == "Player")
                {
                    // The hit lock keeps several contact points in one collision from opening the
                    // chest twice.
                    if (!_isHited)
                    {
                        _isHited = true;
                        // A random skill is picked for every chest, but it is sent to the player
                        // only for ordinary chests.
                        int i = Random.Range(0, Skills.Length);
                        if (!IsGiftTowerChest && !IsLockedChest)
                        {
                            Coll.gameObject.SendMessage("SkillObt", Skills[i]);
                        }
                        Open();
                    }
                }
                else
                {
                    // Non-player contacts count as ground only with a purely vertical upward
                    // normal. They also count only after 0.2 s of jump, so the take-off contact is
                    // ignored.
                    if (contact.normal.x == 0f)
                    {
                        if (contact.normal.y > 0f && JumpTime > 0.2f)
                        {
                            isGrounded = true;
                        }
                    }
                }
            }
        }
    }

    private void OnCollisionStay2D(Collision2D Coll)
    {
        // Keeps landing detection working while the chest rests on layer 8 objects, where
        // OnCollisionEnter2D would not fire again.
        if (Coll.gameObject.layer == 8 && JumpTime > 0.2f)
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

    void OnBecameVisible()
    {
        if (!_isVisible)
        {
            _isVisible = true;
        }
    }

}
