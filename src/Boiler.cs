/*
 * Emits lava drops from a fixed array of reusable drop slots on a timer. Update counts up to the
 * current timeout and then calls Drop. Drop reuses or creates the drop in the current slot,
 * advances the slot with wrap-around, and chooses the next timeout.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class Boiler : MonoBehaviour
{

    [SerializeField] LavaDrop _lavaDropPref;
	[SerializeField] private int _dropsToWindow;
	[SerializeField] private float _dropDelay;
	[SerializeField] private float _windowTimeout;
	private float _dropTimer;
	private float _nextDropTimeout;
	private int _dropCounter;
	private int _dropNum;
	[SerializeField] private LavaDrop[] _lavaDrops=new LavaDrop[10];

	void Start () {
		_nextDropTimeout = _dropDelay;
	}
	
	void Update () {
		if (_dropTimer < _nextDropTimeout)
		{
			_dropTimer += Time.deltaTime;
		}
		else
		{
			Drop();
		}
	}

	private void Drop()
	{
        if (_lavaDrops[_dropNum]!=null)
        {
            _lavaDrops[_dropNum].ReturnToStart();
            _lavaDrops[_dropNum].gameObject.SetActive(true);
        }
        else
        {
            _lavaDrops[_dropNum] = Object.Instantiate(_lavaDropPref, transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
			_lavaDrops[_dropNum].transform.parent = gameObject.transform;
        }
	    if (_dropNum < _lavaDrops.Length-1)
		{
            _dropNum++;
		}
		else
		{
            _dropNum = 0;
		}

	    // Drops repeat every _dropDelay until _dropCounter reaches _dropsToWindow, then one
	    // _windowTimeout pause follows and the counter restarts at 0. With _dropsToWindow 3, four
	    // drops fire _dropDelay apart before each pause.
	    if (_dropCounter < _dropsToWindow)
	    {
	        _dropCounter++;
	        _nextDropTimeout = _dropDelay;
	        _dropTimer = 0;
	    }
	    else if (_dropCounter == _dropsToWindow)
	    {
	        _nextDropTimeout = _windowTimeout;
	        _dropCounter = 0;
	        _dropTimer = 0;
	    }
	}
}
