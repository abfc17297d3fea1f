/*
 * A leftover axe image whose Start schedules its own destruction after _destroyTimeout seconds.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class GhostAxeScript : MonoBehaviour
{
	[SerializeField]
	private float _destroyTimeout;

	private void Start()
	{
		CoroutinesHolder.Instance.AfterSeconds(_destroyTimeout, () => Destroy(gameObject));
	}

	private void Update()
	{

	}
}
