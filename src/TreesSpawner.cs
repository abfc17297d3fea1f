/*
 * When enabled, spawns one tree holder at this position from TreesController's static prefabs and
 * parents it here.
 */
using UnityEngine;

public class TreesSpawner : MonoBehaviour {

    public bool BigIsland, MidIsland, SmlIsland;	
    TreeHolder _treeHolder;
	
    void OnEnable(){
        if(_treeHolder) return;
        // The first set flag wins, checked Big, Mid then Small, picking index 2, 1 or 0.
        if(BigIsland) _treeHolder=Instantiate(TreesController.TreeHoldersStatic[2],transform.position,Quaternion.identity);
        else if(MidIsland) _treeHolder=Instantiate(TreesController.TreeHoldersStatic[1],transform.position,Quaternion.identity);
        else if(SmlIsland) _treeHolder=Instantiate(TreesController.TreeHoldersStatic[0],transform.position,Quaternion.identity);
        _treeHolder.transform.parent = transform;
    }
    
    void Start () { }
    
    void Update () { }
}
