using UnityEngine;

/// <summary>
/// Holds a gold prefab reference and has no behaviour of its own.
/// </summary>
public class GoldSpawnPoint : MonoBehaviour {
	public GameObject FlGold;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
