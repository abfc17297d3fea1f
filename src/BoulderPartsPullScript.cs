/*
 * Start builds a static pool of 50 copies of the assigned BoulderPart under this object. The
 * static BloodSpawn takes the next copies in turn, moves each to the given point, activates it and
 * calls Shot.
 */
using UnityEngine;


public class BoulderPartsPullScript : MonoBehaviour
{
    [SerializeField]
    private BloodScript BoulderPart;
    private static int _curPartNum;
    void Start()
    {
        BoulderPartList.Clear();
        for (int i = 0; i < 50; i++)
        {
            BoulderPartList.Add(Instantiate(BoulderPart, BoulderPart.transform.position, Quaternion.identity));
            BoulderPartList[i].gameObject.transform.parent = gameObject.transform;
        }
    }
     
    void Update()
    {
        
    }

    private static System.Collections.Generic.List<BloodScript> BoulderPartList = new System.Collections.Generic.List<BloodScript>();
    public static void BloodSpawn(int count, Vector3 pos)
    {
        for (int i = 0; i <= count ; i++)
        {
            _curPartNum += 1;
            // Position is set before SetActive, so the part is already at the spawn point when
            // enabled.
            BoulderPartList[_curPartNum].transform.position = pos;
            BoulderPartList[_curPartNum].gameObject.SetActive(true);
            BoulderPartList[_curPartNum].Shot();
            if (_curPartNum == BoulderPartList.Count - 1)
                _curPartNum = 0;

        }
    }
}
