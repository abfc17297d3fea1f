/*
 * Shares a pool of tree sprites through static lists and gives each tree holder distinct random
 * sprites. TreesController copies its inspector arrays into the lists in Awake. On its first
 * enable, each TreeHolder picks one unused sprite index per tree slot from TreesStatic, which must
 * already be filled, records it in TreesNum, and keeps that choice on later enables.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TreesController : MonoBehaviour {

    public Sprite[] Trees;
    public TreeHolder[] TreeHolders;

    public static List<Sprite> TreesStatic = new List<Sprite>();
    public static List<TreeHolder> TreeHoldersStatic = new List<TreeHolder>();

	void Awake(){
        // Each Awake renews the static lists with this controller's entries.
        TreesStatic.Clear();
        TreeHoldersStatic.Clear();
        foreach (Sprite treeSprite in Trees){
            TreesStatic.Add(treeSprite);
        }
        foreach (TreeHolder treeHolder in TreeHolders){
            TreeHoldersStatic.Add(treeHolder);
        }
	}
}

public class TreeHolder : MonoBehaviour {

    public List<GameObject> Trees;
    public List<int> TreesNum;

    public float MinX;
    public float MaxX;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable() {
        // A non-empty TreesNum means the sprites were already chosen, so re-enabling keeps them.
        if (TreesNum.Count > 0)
            return;
        
        for (int i = 0; i < Trees.Count; i++) {
            if (i == 0){
                // The integer Random.Range excludes the count, so the index always falls inside
                // TreesStatic.
                int treeNum = Random.Range(0, TreesController.TreesStatic.Count);
                TreesNum.Add(treeNum);
                Trees[i].GetComponent<SpriteRenderer>().sprite = TreesController.TreesStatic[treeNum];
            }
            else if (i > 0){
                int treeNum = Random.Range(0, TreesController.TreesStatic.Count);
                int tries = 0;
                // This redraws until the index is not already in TreesNum. With more slots than
                // sprites, no unused index exists, so after 1000 retries it logs the chosen
                // indices and leaves the remaining slots unchanged.
                while (TreesNum.Any(n => n == treeNum)) {
                    treeNum = Random.Range(0, TreesController.TreesStatic.Count);
                    tries += 1;
                    if (tries > 1000){
                        Debug.Log("Fail to set trees, " + TreesNum.Count);
                        foreach (int chosenNum in TreesNum)
                            Debug.Log(chosenNum);
                        return;
                    }
                }
                TreesNum.Add(treeNum);
                Trees[i].GetComponent<SpriteRenderer>().sprite = TreesController.TreesStatic[treeNum];
            }
        }
    }
}
