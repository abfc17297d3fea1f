/*
 * Each time it is enabled, destroys any earlier spawned instance and parents a fresh copy of
 * SpawnRef here.
 */
using UnityEngine;

public class UnlockableSpawn : MonoBehaviour {

    public GameObject SpawnRef, SpawnObject;

    void Start() { }

    void Update() { }

    void OnEnable () {
        if(SpawnObject) Destroy(SpawnObject.gameObject);
        SpawnObject = Instantiate(SpawnRef,transform.position,Quaternion.identity);
        SpawnObject.transform.parent = transform;
    }
}
