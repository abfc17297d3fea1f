using UnityEngine;

/// <summary>
/// Sparks left where the hero was killed: they follow Prnt and are gone after LifeTime seconds.
/// </summary>
public class HeroSparksScript : MonoBehaviour {

	public Transform Prnt;
	public float LifeTime = 1f;

	Transform _transform;

	void Start () {
		Destroy(gameObject, LifeTime);
		_transform = transform;
	}

	void Update () {
		// Once the hero is destroyed the sparks stay where they last were.
		if (Prnt != null) {
			_transform.position = Prnt.position;
		}
	}
}
