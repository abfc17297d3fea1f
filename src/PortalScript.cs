/*
 * A portal that teleports the player after they stay inside it for _activationTimout seconds.
 * Entering starts the countdown and the activation bar, and leaving cancels and resets both. When
 * the timer runs out, Update asks the level controller to teleport to _world unless the game is
 * over, closes the portal and plays its sound. Enabling the portal plays Open, and an arrival
 * portal (_isFrom) also closes itself two seconds later.
 */
using UnityEngine;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Object = System.Object;

public class PortalScript : MonoBehaviour 
{

	[SerializeField] private bool _activation;
	[SerializeField] private float _activationTimout;
	[SerializeField] private float _activationTimer;
	[SerializeField] private string _world;
	[SerializeField] private bool _isFrom;
    private Animator _animator;

    public LevelBlock LevelBlock;

	void Start () 
	{

	}

	void Update () 
	{
		if (_activation) 
		{
			_activationTimer -= Time.deltaTime;
			if (_activationTimer <= 0) 
			{
			    if (!LevelBlock.LevelController.GameController.isGameOver)
			    {
                    LevelBlock.LevelController.TeleportationBegining(_world);
			    }
			    _animator.Play("Close");

                if (GameData.Settings.IsSoundsTurnedOff!=true)
			    {
			        GetComponent<AudioSource>().Play();
			    }
				// Cleared so the teleport fires once per stay, and re-entering restarts the
				// countdown.
				_activation = false;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D myTrigger)
	{	
		if (myTrigger.gameObject.tag == "Player") 
		{
			_activation = true;
			_activationTimer = _activationTimout;
			TeleportActivationBar.Activation ();
		}
	}

	void OnTriggerExit2D(Collider2D myTrigger)
	{	
		if (myTrigger.gameObject.tag == "Player") 
		{
			_activation = false;
			_activationTimer = _activationTimout;
			TeleportActivationBar.Deactivation ();
        }
	}

    public void OpenPortal()
    {
        _animator.Play("Open");
        if (GameData.Settings.IsSoundsTurnedOff != true)
        {
            // The sound is delayed 0.6 s after the Open animation starts.
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.6f, () =>
            {GetComponent<AudioSource>().Play();} );
        }
    }

    void OnEnable()
    {
        _animator = GetComponent<Animator>();
        if (_isFrom == true)
        {
            OpenPortal();
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(2f, () => { _animator.Play("Close"); });
        }
        else if (_isFrom == false)
        {
            OpenPortal();
        }
    }

}
