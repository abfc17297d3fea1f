using UnityEngine;

/// <summary>
/// A speech bubble that follows its parent transform and destroys itself after 2 s.
/// </summary>
public class DialogScript : MonoBehaviour {

	public TextMesh Text;
	public Transform Prnt;

	Transform _transform;

	// Use this for initialization
	void Start () {
		Destroy(gameObject,2f);
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// If the parent is destroyed, the bubble stays where it last was.
		if (Prnt != null) {
			_transform.position = Prnt.position;
		}
	
	}
}
