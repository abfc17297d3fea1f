/*
 * A static pool of 50 sheep objects created in Start. Spawn activates them in turn at pos and
 * calls AppearFromPull on each.
 */
using System.Collections.Generic;
using UnityEngine;

public class RabbitPullScript : MonoBehaviour
{
    static List<SheepScript> ObjectList = new List<SheepScript>();
    [SerializeField] private SheepScript Object;
    static int _curObjNum;

    void Start ()
    {	
        ObjectList.Clear();
        for (int i = 0; i < 50; i++)
        {
            ObjectList.Add(Instantiate(Object, Object.transform.position, Quaternion.identity));
            ObjectList[i].gameObject.transform.parent = gameObject.transform;
            // Pooled sheep start inactive, and Spawn activates them.
            ObjectList[i].gameObject.SetActive(false);
        }
    }

    public static void Spawn(int count, Vector3 pos)
    {
        // Runs count + 1 times and advances the index before use, so Spawn(0, p) still activates
        // one sheep and slot 0 is never handed out.
        for (int i = 0; i <= count; i++)
        {
            _curObjNum++;
            ObjectList[_curObjNum].gameObject.SetActive(true);
            ObjectList[_curObjNum].transform.position = pos;
            ObjectList[_curObjNum].AppearFromPull();
            if (_curObjNum == ObjectList.Count - 1)
            {
                _curObjNum = 0;
            }
        }
    }
}
