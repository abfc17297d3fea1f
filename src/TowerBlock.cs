using UnityEngine;

/// <summary>
/// One tower floor; Connection marks where the next floor attaches.
/// </summary>
public class TowerBlock : MonoBehaviour {

    public GameObject Connection;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Destr() {
        Destroy(gameObject);
    }
}
