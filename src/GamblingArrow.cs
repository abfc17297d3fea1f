/*
 * Spins a roulette arrow and reports which of six prizes it stops on. StartRolling spins it
 * clockwise at RollSpeed for a random 1 to 2.5 s. Update then slows it by DecelerationSpeed until
 * the speed reaches zero, and StopRolling reads the angle. A click plays roughly every SoundDist
 * degrees of turning.
 */
using UnityEngine;

public class GamblingArrow : MonoBehaviour 
{
    public float RollSpeed;
	public Quaternion Rot;
    public float DecelerationSpeed;
    private float _rollOutTimer;
    private float _curRollSpeed;
    private Transform _transform;
    public RouletteHouseScript RouletteHouseScript;
	public float SoundDist;
	private float _curSoundDist;
    private AudioSource _audioSource;
	public bool IsRolled;

	void Start () 
    {
		Rot = transform.rotation;
        _transform = transform;
        _audioSource = GetComponent<AudioSource>();
        _curSoundDist = SoundDist;
	}
	
	void Update () 
    {
		
        if (_rollOutTimer > 0f)
        {
            _transform.Rotate(new Vector3(0f, 0f, -RollSpeed) * Time.deltaTime);
            _rollOutTimer -= Time.deltaTime;
        }
        else
        {
            if (_curRollSpeed > 0f)
            {
                _transform.Rotate(new Vector3(0f, 0f, -_curRollSpeed) * Time.deltaTime);
                _curRollSpeed -= DecelerationSpeed * Time.deltaTime;
                if(_curRollSpeed <= 0f)
                {
                    StopRolling();	                 
                }
            }
        }

		// _curRollSpeed stays at RollSpeed during the full-speed phase, so the click spacing
		// follows the actual spin.
		if (_curRollSpeed > 0f)
		{
			_curSoundDist -= _curRollSpeed * Time.deltaTime;
			if (_curSoundDist <= 0f)
			{
				_audioSource.Play();
				_curSoundDist = SoundDist;
			}
		}
	}

	public void StartRolling()
	{
		IsRolled = true;

        _rollOutTimer = Random.Range(1f, 2.5f);
        _curRollSpeed = RollSpeed;
	}

	public void StopRolling()
    {
        _audioSource.Play();
        float ang = _transform.eulerAngles.z;
        // Six 60-degree sectors centred on 0, 300, 240, 180, 120 and 60 degrees map to prizes 0 to
        // 5. An angle of 100 falls in the 90 to 150 sector and gives prize 4.
        if (30f >= ang || ang > 330f)
        {
            RouletteHouseScript.ActivatePrise(0);
        }
        if (330f >= ang && ang > 270f)
        {
            RouletteHouseScript.ActivatePrise(1);
        }
        if (270f >= ang && ang > 210f)
        {
            RouletteHouseScript.ActivatePrise(2);
        }
        if (210f >= ang && ang > 150f)
        {
            RouletteHouseScript.ActivatePrise(3);
        }
        if (150f >= ang && ang > 90f)
        {
            RouletteHouseScript.ActivatePrise(4);
        }
		if (90f >= ang && ang > 30f)
		{
			RouletteHouseScript.ActivatePrise(5);
		}
    }

	public void DefaultRot()
	{
		// Restores the rotation saved in Start.
		transform.rotation = Rot;
	}
}
