/*
 * Keeps a static pool of blood objects filled in Start and hands them out in turn through the
 * static Spawn method.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubblesPull : MonoBehaviour
{

    static List<BloodScript> ObjectList = new List<BloodScript>();
    [SerializeField] private BloodScript Object;
    static int _curObjNum;
    static Vector3 _v3x = new Vector3(1, 0, 0);
    static Vector3 _v3y = new Vector3(0, 1, 0);
    static Vector3 _v3z = new Vector3(0, 0, 1);
    [SerializeField] private int _pullSize;

    void Start ()
    {	
        // The list is static, so Start clears entries left by an earlier instance before refilling
        // it to _pullSize.
        ObjectList.Clear();
        for (int i = 0; i < _pullSize; i++)
        {
            ObjectList.Add(Instantiate(Object, Object.transform.position, Quaternion.identity));
            ObjectList[i].gameObject.transform.parent = gameObject.transform;
        }
    }

    /// <summary>
    /// The loop runs count + 1 times, so Spawn(2, p) activates three objects. The index is advanced
    /// before each use and reset to 0 after the last slot, so Spawn never hands out slot 0.
    /// </summary>
    public static void Spawn(int count, Vector3 pos)
    {
        for (int i = 0; i <= count; i++)
        {
            _curObjNum++;
            ObjectList[_curObjNum].gameObject.SetActive(true);
            // Each object lands within ±0.9 units of pos on x and y, while z stays that of pos.
            ObjectList[_curObjNum].transform.position = pos + _v3x * Random.Range(-0.9f, 0.9f) + _v3y * Random.Range(-0.9f, 0.9f);
            ObjectList[_curObjNum].Shot();
            if (_curObjNum == ObjectList.Count - 1)
            {
                _curObjNum = 0;
            }
        }
    }

}
