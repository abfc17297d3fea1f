using UnityEngine;

public class BigEyes : MonoBehaviour {

	public Sprite[] Sprites;
	public Transform HeroTransfom;

	// Use this for initialization
	void Start () {
		// Picks one sprite at random; Sprites must not be empty.
		GetComponent<SpriteRenderer>().sprite = Sprites[Random.Range(0, Sprites.Length)];
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
