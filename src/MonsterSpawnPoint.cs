using UnityEngine;

/// <summary>
/// Keeps the position where this point sits when the scene starts.
/// </summary>
public class MonsterSpawnPoint : MonoBehaviour
{
	public GameObject Monster;
	public Vector3 MonsterSpawnPointPosition;

	// Use this for initialization
	void Start ()
	{
		MonsterSpawnPointPosition = transform.position;
	}

	// Update is called once per frame
	void Update () { }
}
