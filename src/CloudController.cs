using UnityEngine;

public class CloudController : MonoBehaviour {

    public MountainScript[] CloudList;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Only active clouds are moved back to their start.
    /// </summary>
    public void Reset() {
        foreach (MountainScript _c in CloudList) {
            if (_c.gameObject.activeSelf)
                _c.GoToStart();
        }
    }
}
