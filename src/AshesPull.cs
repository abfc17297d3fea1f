/*
 * Keeps a static pool of BloodScript copies that Start creates and parents under this object. The
 * static Spawn reuses them in turn, so any code can call it once Start has filled the pool. Each
 * spawned copy is activated, scattered near the given point and fired with Shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class AshesPull : MonoBehaviour
{
    [SerializeField]
    private BloodScript Object;
    /// <summary>
    /// Static, so Spawn needs no instance reference; Start clears it so copies from an earlier
    /// instance are dropped before refilling.
    /// </summary>
    private static List<BloodScript> ObjectList = new List<BloodScript>();
    private static int _curObjNum;
    [SerializeField]
    private int _pullSize;

    private static Vector3 _v3x = new Vector3(1, 0, 0);
    private static Vector3 _v3y = new Vector3(0, 1, 0);

    void Start()
    {

        ObjectList.Clear();
        for (int i = 0; i < _pullSize; i++)
        {
            ObjectList.Add(Instantiate(Object, Object.transform.position, Quaternion.identity));
            ObjectList[i].gameObject.transform.parent = gameObject.transform;
        }
    }

    public static void Spawn(int count, Vector3 pos)
    {
        for (int i = 0; i <= count; i++)
        {
            _curObjNum += 1;
            ObjectList[_curObjNum].gameObject.SetActive(true);
            // Each of x and y gets its own offset in [-0.9, 0.9] while z stays at pos.z, e.g. pos
            // (2, 5, 0) can yield (2.4, 4.3, 0).
            ObjectList[_curObjNum].transform.position = pos + _v3x * Random.Range(-.9f, .9f) + _v3y * Random.Range(-.9f, .9f);
            ObjectList[_curObjNum].Shot();
            if (_curObjNum == ObjectList.Count - 1)
                _curObjNum = 0;

        }
    }
}
