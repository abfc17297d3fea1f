/*
 * A breakable boulder that loses hit points when a layer-16 object hits it. A hit counts either
 * when the contact normal is purely along +x and the player is dashing, or when the normal is
 * purely along +y. Each hit flashes the boulder and plays a sound. At one hit point the solid
 * overlay is hidden. At zero, DestroyBoulder hides the boulder, releases its parts as debris and
 * raises the static Destroyed event.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class BoulderScript: MonoBehaviour {

    /// <summary>
    /// The event is static, so listeners hear about every boulder's destruction. It is raised with
    /// SafeInvoke.
    /// </summary>
    public static event System.Action<BoulderScript> Destroyed;

	[SerializeField] private int _hitPoints;



	private Transform _transform;


	private AudioSource _audioSource;
	[SerializeField] private AudioClip _hitSound;
    [SerializeField] Animator _flashAnimator;

	private bool _isHited;

	[SerializeField] private GameObject _solid;
    [SerializeField] private BoulderPartScript[] _boulderParts;
	private void Start () {
		
		_transform = transform;
		// The solid overlay is shown only while more than one hit remains.
		if (_hitPoints > 1)
		{
			_solid.gameObject.SetActive(true);
		}
		else
		{
			_solid.gameObject.SetActive(false);
		}
		_audioSource = GetComponent<AudioSource> ();
	}

	void Update () {
		
	}

	private void DestroyBoulder()
	{
		// Guards against a second destruction, for example from another contact point in the same
		// collision.
		if (_isHited) return;
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
		_isHited = true;
	    GetComponent<Rigidbody2D>().isKinematic = true;
		for (int i = 0; i <= _boulderParts.Length-1 ; i++)
		    {
		        _boulderParts[i].GetComponent<Rigidbody2D>().isKinematic = false;
		        _boulderParts[i].Shot();
		    }
	    Destroyed.SafeInvoke(this);
	}

	void OnCollisionEnter2D (Collision2D Coll) 
	{
		if (Coll.gameObject.layer == 16) 
		{
			// Each qualifying contact point costs a hit, so one collision with several such points
			// can remove several hit points.
			foreach (ContactPoint2D Point in Coll.contacts) 
			{
				// Side contacts count only while the player is dashing, and a non-dashing touch
				// does nothing. A side hit that leaves the boulder alive shakes the camera and
				// calls Bump on the player.
				if (Point.normal.x>0 && Point.normal.y==0)
				{
					if (GameController.PlayerCharacter.IsDashing)
                    {
					    _hitPoints--;                       
                        CameraScript.Shake();
                        if (!GameData.Settings.IsSoundsTurnedOff)
                        {
                            _audioSource.PlayOneShot(_hitSound);
                        }
				        _flashAnimator.Play("Flash");
				        if (_hitPoints == 1)
				        {
				            _solid.gameObject.SetActive(false);
				        }
				        if (_hitPoints <= 0)
						{
					        DestroyBoulder();
						}
                        else
					    {
                            GameController.PlayerCharacter.Bump();
					    }  
					}
				}
				else if (Point.normal.x == 0 && Point.normal.y>0)
				{
				    // Top contacts take a hit whether or not the player is dashing, with no camera
				    // shake or Bump.
				    _hitPoints--;
                    if (!GameData.Settings.IsSoundsTurnedOff)
                    {
                        _audioSource.PlayOneShot(_hitSound);
                    }
				    _flashAnimator.Play("Flash");
                    if (_hitPoints == 1)
				    {
				        _solid.gameObject.SetActive(false);
				    }
				    if (_hitPoints <= 0)
					{
				        DestroyBoulder();
					}
				}
			}
		}
	
	}

}
