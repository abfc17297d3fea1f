/*
 * Scales a particle effect's emission with recent scoring. Each rise in Points adds to a bonus
 * that decays by one per second and is capped at 70. The emission rate is 400 times bonus/70, so a
 * bonus of 35 gives 200. The effect deactivates itself once the player dies.
 */
using UnityEngine;

public class SnailWindEffectScript : MonoBehaviour {

    public CharacterController Player;

    private float _curPoints;
    private float _prevPoints;
    public float _pointsBonus;
    private ParticleSystem _particles;
	// Use this for initialization
	void Start () {
        _particles = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Player.IsDead) {
            gameObject.SetActive(false);
        }

        _curPoints = Player.LevelController.GameController.Points;

		if (_curPoints > _prevPoints) {
			_pointsBonus += _curPoints - _prevPoints;
			// This raises _prevPoints to the current total, so each point counts only once.
			_prevPoints += _curPoints - _prevPoints;
		}

		if (_pointsBonus > 0)
			_pointsBonus -= Time.deltaTime;

		if (_pointsBonus > 70f)
			_pointsBonus = 70;

		_particles.emissionRate = 400 * _pointsBonus / 70f;

        
	}
}
