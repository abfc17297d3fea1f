/*
 * Fills a static pool of 50 BloodScript copies under this object in Start. The static BloodSpawn
 * reuses them in turn, placing each exactly at the given point, activating it and firing it with
 * Shot.
 */
using UnityEngine;


public class BloodBlockPull : MonoBehaviour
{
    [SerializeField]
    private BloodScript BloodCube;
    private static int _curBloodNum;
    void Start()
    {
        // Cleared first because the list is static and outlives this component, e.g. across scene
        // reloads.
        BloodsCubeList.Clear();
        for (int i = 0; i < 50; i++)
        {
            BloodsCubeList.Add(Instantiate(BloodCube, BloodCube.transform.position, Quaternion.identity));
            BloodsCubeList[i].gameObject.transform.parent = gameObject.transform;
        }
    }

    void Update()
    {
        
    }

    private static System.Collections.Generic.List<BloodScript> BloodsCubeList = new System.Collections.Generic.List<BloodScript>();
    public static void BloodSpawn(int count, Vector3 pos)
    {
        for (int i = 0; i <= count ; i++)
        {
            _curBloodNum += 1;
            BloodsCubeList[_curBloodNum].transform.position = pos;
            BloodsCubeList[_curBloodNum].gameObject.SetActive(true);
            BloodsCubeList[_curBloodNum].Shot();
            if (_curBloodNum == BloodsCubeList.Count - 1)
                _curBloodNum = 0;

        }
    }
}
