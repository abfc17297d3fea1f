/*
 * Keeps a light ray and particles on the player while a combo value stays above 1. The value rises
 * to UIController.ComboPoints when that is higher, drops by one per second and is capped at
 * MaxCombo. Rising past 1 plays "Appear" and enables the particles, while dropping below 1 or the
 * player dying plays "Hide" and disables them.
 */
using UnityEngine;

public class BlessEffectScript : MonoBehaviour {
	public CharacterController Player;
	Transform _transform;
	public float _curCombo;
	public float MaxCombo;
	Transform _crownTransform;
	Vector3 _baseCrownScale;
	public ParticleSystem _particles;

	public GameObject LightRay;

	SpriteRenderer _lightRaySpriteRenderer;
	Color _lightColor;
	Animator _lightRayAnim;
	bool _isLightAppeared;
	
	// Use this for initialization
	void Start () {
		_transform = transform;

		_lightRaySpriteRenderer = LightRay.GetComponent<SpriteRenderer> ();
		_lightColor = _lightRaySpriteRenderer.color;
		_lightRayAnim = LightRay.GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {		

		// With no player or player transform left, the effect destroys itself.
		if (!Player || !Player.CharacterControllerTransform) {
			Destroy(gameObject);
			return;
		}

		if (!Player.IsDead) {
			_transform.position = Player.CharacterControllerTransform.position;

			if (UIController.ComboPoints > _curCombo) {
				_curCombo = UIController.ComboPoints;
			}
			
			if (_curCombo > 0f) {
				_curCombo -= Time.deltaTime;
			}
			
			if (_curCombo >= MaxCombo) {
				_curCombo = MaxCombo;
			}

			if (!_isLightAppeared && _curCombo > 1f) {
				_isLightAppeared = true;
				_lightRayAnim.Play ("Appear");
				_particles.gameObject.SetActive (true);
			}

		}

		if (_isLightAppeared) {
			// Emission is linear in the combo value, so a combo of 5 with MaxCombo 10 gives 150.
			_particles.emissionRate = 300f * _curCombo / MaxCombo;

			if (_curCombo < 1f || Player.IsDead) {
				_particles.gameObject.SetActive (false);
				_isLightAppeared = false;
				_lightRayAnim.Play ("Hide");
			}
		}

		_particles.emissionRate = 300f * _curCombo/MaxCombo;

	}

}
