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
        foreach (MountainScript cloud in CloudList) {
            if (cloud.gameObject.activeSelf)
                cloud.GoToStart();
        }
    }
}
