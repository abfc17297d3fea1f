/*
 * Holds one level segment's bridge, spawn points, exits and chest. BlockSet notifies
 * LevelController only once until ReturnToDefault clears the flag. ReturnToDefault also restores
 * the position cached in Start, resets the bridge, and swaps the exits back.
 */
using UnityEngine;

public class LevelBlock : MonoBehaviour {

    public MonsterSpawnPoint[] SpawnPointList;
    public GameObject ExitPoint;
    public GameObject ExitPoint2;
    private bool _isExitPointsSwitched;
    public GameObject SpotPoint;
    public LevelController LevelController;
    private bool _isTriggered;
    public BridgeScript Bridge;
    private Vector3 _blockDefPos;

    public GoldSpawnPoint[] GoldSpawnPointList;
    // The princess block's chest, opened when she is saved.
    public ChestScript BigChest;

	// Use this for initialization
	void Start () {
        _blockDefPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void ReturnToDefault() {
        transform.position = _blockDefPos;
        // The flag is cleared before SwitchExitPoints runs so that its early return cannot block
        // the swap back.
        _isTriggered = false;
        if (Bridge)
            Bridge.Reset();
        if (_isExitPointsSwitched)
            SwitchExitPoints();
    }

    public void BlockSet() {
        if (!_isTriggered){
            LevelController.BlockSet();
            _isTriggered = true;
        }
    }

    public void OpenBigChest() {
        BigChest.Open();
    }

    public void SwitchExitPoints() {
        // A block that is both triggered and switched keeps its exits. Any other block toggles the
        // flag and swaps ExitPoint with ExitPoint2.
        if (_isTriggered && _isExitPointsSwitched)
            return;

        if (!_isExitPointsSwitched)
            _isExitPointsSwitched = true;
        else
            _isExitPointsSwitched = false;
        
        GameObject _tempGo = ExitPoint;
        ExitPoint = ExitPoint2;
        ExitPoint2 = _tempGo;
    }

	void OnEnable() {
        // A bridge that fell is restored whenever the block is re-enabled.
        if (Bridge && Bridge.IsFalling)
		    Bridge.Reset();
	}
}
