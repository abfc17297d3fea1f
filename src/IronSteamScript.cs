/*
 * Sets particle emission from a combo value that follows UIController.ComboPoints upward, decays
 * by a third per second and is capped at MaxCombo.
 */
using UnityEngine;

public class IronSteamScript : MonoBehaviour {
	public CharacterController Player;
	public float _curCombo;
	public float MaxCombo;

	ParticleSystem _particles;

	// Use this for initialization
	void Start () {
		_particles = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if (UIController.ComboPoints > _curCombo) {
			_curCombo = UIController.ComboPoints;
		}
		
		if (_curCombo > 0f) {
			_curCombo -= Time.deltaTime/3f;
		}
		
		if (_curCombo >= MaxCombo) {
			_curCombo = MaxCombo;
		}

		// Emission never falls below 0.5, and at MaxCombo it reaches 10.5.
		_particles.emissionRate = 0.5f + 10f * _curCombo / MaxCombo;
	}

	public void SteamEmit () {

	}
}
