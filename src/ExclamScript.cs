/*
 * Follows its parent character each frame and destroys itself five seconds after Start.
 */
using UnityEngine;

public class ExclamScript : MonoBehaviour
{
	public CharacterController parent;
	private Transform _transform;

	private void Start()
	{
		_transform = transform;
		Destroy(gameObject, 5f);
	}

	private void Update()
	{
		if (parent)
		{
			_transform.position = parent.CharacterControllerTransform.position;
		}
	}
}
