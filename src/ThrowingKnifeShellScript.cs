using UnityEngine;
using Assets.Scripts.Player.Weapons;

/// <summary>
/// A thrown knife: flies along its own x axis at Speed, hurts the first live monster it meets and
/// is gone after that or after LifeTime seconds.
/// </summary>
public class ThrowingKnifeShellScript : MonoBehaviour {

	public float Speed;
	public float Damage = 1f;
	public float LifeTime;
	private float _lifeTimer;
	private Transform _transform;
	private Vector3 _vector3x = new Vector3(1, 0, 0);

	// A pooled knife starts a fresh flight each time it is handed out.
	void OnEnable () {
		_lifeTimer = 0;
	}

	void Start () {
		_transform = transform;
	}

	void Update () {
		_transform.position += _transform.rotation * _vector3x * Speed * Time.deltaTime;
		_lifeTimer += Time.deltaTime;
		if (_lifeTimer > LifeTime) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D (Collider2D myTrigger) {
		if (myTrigger.gameObject.tag == "Monster") {
			Monster monster = myTrigger.gameObject.GetComponent<Monster>();
			if (monster != null && !monster.IsDead) {
				monster.ReceiveDamage(GameController.PlayerCharacter.gameObject, WeaponType.Knives, Damage, true);
				Destroy(gameObject);
			}
		}
	}
}
