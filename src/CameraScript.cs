/*
 * Drives the orthographic camera. Each frame it undoes a pending shake offset after ShakeTimeout,
 * and when the screen flips between portrait and landscape it resizes the view and moves the
 * LevelController rig to match. SetPortrait and SetLandscape each pick one of three setups: the
 * roulette house, the normal view or the zoomed view. They also set the follow speed and distance
 * values on LevelController. Shake is static and works through the transform stored in Start, so
 * Start must run before any shake.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public CharacterController PlayerCharacter;
    public GameController GameController;
    public LevelController LevelController;
    private static bool _isShake;
    private Camera Camera;
    public float ShakeTimeout;
    private static float _shakeTimer;
    private static Transform _transform;
    private Vector3 _curPos;
    private static Vector3 _ShakeVector;
    public bool _landscape;
    public bool _portrait;
    private float _camSize;
    public int PortrSize;
    public int LandsSize;
    public bool IsZoomed;

	private void Start()
	{
		Camera = GetComponent<Camera>();
		_transform = transform;
		_curPos = _transform.position;
		_ShakeVector = new Vector3(0.15f, 0.1f, 0f);
	}

	private void Update()
	{
		// A shake shifts the camera by minus _ShakeVector; once ShakeTimeout has passed, the same
		// vector is added back, restoring the position.
		if (_isShake)
		{
			_shakeTimer += Time.deltaTime;
			if (_shakeTimer > ShakeTimeout)
			{
				_isShake = false;
				_shakeTimer = 0f;
				_transform.position += _ShakeVector;
			}
		}

        // The flags make each orientation apply only once per change; a square screen matches
        // neither branch and keeps the current setup.
        if (Screen.height > Screen.width && !_portrait)
        {
            _portrait = true;
            _landscape = false;
            SetPortrait();
        }
        else
		{
            if (Screen.height < Screen.width && !_landscape)
            {
                _portrait = false;
                _landscape = true;
                SetLandscape();
            }
		}
	}

    public void SetPortrait()
    {
        if (LevelController.IsInRouletteHouse)
		{
			Camera.orthographicSize = 8f;
			LevelController.LevelControllerTransform.position = new Vector3(-35.8f, 1.5f, 0f);
		}
        else
		{
            if (!IsZoomed)
			{
				Camera.orthographicSize = PortrSize;
				LevelController.DistDelta = 4f;
				LevelController.LevelControllerTransform.position = new Vector3(PlayerCharacter.CharacterControllerTransform.position.x + 2f, LevelController.LevelControllerTransform.position.y, LevelController.LevelControllerTransform.position.z);              
			}
            else
			{
				Camera.orthographicSize = 4f;
				// The zoomed branches move the rig by one unit, down here and up in landscape, and
				// set _baseDistDelta instead of DistDelta.
				LevelController.LevelControllerTransform.position -= new Vector3(0f, 1f, 0f);
				LevelController._baseDistDelta = 4f;
			}
		}
	    _camSize = PortrSize;
	    _transform.localPosition = new Vector3(0f, 0.1f, -10f);
	    LevelController.FollowSpeed = 4f;
    }

    public void SetLandscape()
    {
        if (LevelController.IsInRouletteHouse)
		{
			Camera.orthographicSize = 7f;
			LevelController.LevelControllerTransform.position = new Vector3(-36f, 1f, 0f);
		}
		else
		{
			if (!IsZoomed)
			{
				Camera.orthographicSize = LandsSize;
				LevelController.LevelControllerTransform.position = new Vector3(PlayerCharacter.CharacterControllerTransform.position.x + 2f, LevelController.LevelControllerTransform.position.y, LevelController.LevelControllerTransform.position.z);
				LevelController.DistDelta = 6f;
			}
            else
            {
				Camera.orthographicSize = 3.5f;
				LevelController.LevelControllerTransform.position += new Vector3(0f, 1f, 0f);
				LevelController._baseDistDelta = 6f;
			}
		}
        _camSize = LandsSize;
		_transform.localPosition = new Vector3(0.15f, 0f, -10f);
		LevelController.FollowSpeed = 3f;
    }

    public static void Shake()
    {
        // Restores the previous offset first, so repeated shakes never push the camera further
        // than one _ShakeVector.
        if (_isShake)
        {
            _transform.position += _ShakeVector;
        }
        _shakeTimer = 0f;
        _isShake = true;
        _transform.position -= _ShakeVector;
    }

	public void ChangOrtSize(float sz)
	{
		Camera.orthographicSize = sz;
	}

    public void ResetCam()
    {
        // Unlike Update, this ignores the orientation flags, so it reapplies the setup even when
        // the orientation has not changed.
        if (Screen.height > Screen.width)
        {
            _portrait = true;
            _landscape = false;
            SetPortrait();
        }
        else
        {
            if (Screen.height < Screen.width)
            {
                _portrait = false;
                _landscape = true;
                SetLandscape();
            }
        }
    }
}
