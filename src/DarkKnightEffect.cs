/*
 * Lengthens particle lifetime as Kill calls accumulate and sets emission to zero while the player
 * is dead.
 */
using UnityEngine;

public class DarkKnightEffect : MonoBehaviour {
	public CharacterController Player;

	float _curPoints;
	float _prevPoints;
	public float _pointsBonus;

	ParticleSystem _particles;

	public float Kills;
	float _newKills;

	// Use this for initialization
	void Start () {
		_particles = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Player.IsDead) {
			_particles.emissionRate = 0;
		}

		if (_newKills < Kills) {
			// Lifetime grows by 0.0025 per kill, so 40 kills give 0.12 + 0.1 = 0.22 seconds.
			_particles.startLifetime = 0.12f + 0.25f * Kills /100f;		
			_newKills = Kills;
		}
	}

	public void Kill () {
		Kills += 1f;
	}
}
