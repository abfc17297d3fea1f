/*
 * A static pool of 100 blood objects built in Start. Spawn activates count of them in turn, places
 * each one and calls Shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class YellowCubePull : MonoBehaviour
{
    static List<BloodScript> ObjectList = new List<BloodScript>();
    [SerializeField] private BloodScript Object;
    static int _curObjNum;
    static Vector3 _v3x = new Vector3(1, 0, 0);
    static Vector3 _v3y = new Vector3(0, 1, 0);
    static Vector3 _v3z = new Vector3(0, 0, 1);

    void Start ()
    {	
        // The list is static, so it is cleared of an earlier instance's entries. _curObjNum is not
        // reset and carries over.
        ObjectList.Clear();
        for (int i = 0; i < 100; i++)
        {
            ObjectList.Add(Instantiate(Object, Object.transform.position, Quaternion.identity));
            ObjectList[ i ].gameObject.transform.parent = gameObject.transform;
        }
    }

    public static void Spawn(int count, Vector3 pos)
    {
        // Spawns count objects; as in the other pools, slot 0 is skipped until a wrap.
        for (int i = 0; i < count; i++)
        {
            _curObjNum++;
            ObjectList[_curObjNum].gameObject.SetActive(true);
            // Both axes get the same random amount, so cubes land on the diagonal up and right of
            // pos, between 0.1 and 0.9 units along each axis.
            ObjectList[_curObjNum].transform.position = pos +(_v3x+_v3y) * Random.Range(0.1f, 0.9f);
            ObjectList[_curObjNum].Shot();
            if (_curObjNum == ObjectList.Count - 1)
            {
                _curObjNum = 0;
            }
        }
    }
}
