/*
 * Instantiates SpawnRef once, on the first enable, and reparents the spawned object under this one
 * on every enable.
 */
using UnityEngine;

public class MillSpawnerScript : MonoBehaviour 
{

	public GameObject SpawnRef;
	public GameObject SpawnObject;

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

	void OnEnable()
	{
		if (SpawnObject == null)
		{
			SpawnObject = Instantiate(SpawnRef, transform.position, Quaternion.identity);
		}
		SpawnObject.transform.parent = this.transform;
	}
}
