using UnityEngine;

/// <summary>
/// Starts up to three confetti emitters. Any slot left unassigned is skipped.
/// </summary>
public class ConfttiScript : MonoBehaviour {

	public ParticleSystem PS1;
	public ParticleSystem PS2;
	public ParticleSystem PS3;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void PSEmit() { 
		if( PS1 != null ) {
			PS1.Play();
		}
		if( PS2 != null ) {
			PS2.Play();
		}
		if( PS3 != null ) {
			PS3.Play();
		}
	}
}
