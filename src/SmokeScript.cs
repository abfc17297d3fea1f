using UnityEngine;

/// <summary>
/// Smoke effect that removes itself 2 seconds after it appears.
/// </summary>
public class SmokeScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Destroy(gameObject, 2);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
