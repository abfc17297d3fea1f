/*
 * Builds a tower from block prefabs. TowerCode picks which Blocks entry each floor uses, each
 * floor sits at the previous floor's Connection, and a peak made from Blocks[0] sits on the top
 * floor's Connection and is parented to it. BuildTower rebuilds the whole tower from TowerLevel.
 * UpgradeTower adds one floor with a Rise animation, saves the level to PlayerPrefs, reports an
 * unlockable to GameController, and shows the menu 1.5 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroTowerScript : MonoBehaviour {

    public TowerBlock[] Blocks;
    public GameController GameController;
    public int[] TowerCode;

    public List<TowerBlock> Tower;

    public int TowerLevel;

    public TowerBlock TowerPeak;
    public int FirstPrice;
    public int PricePerFloor;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void BuildTower() {
        // The old floors are destroyed before the list is cleared, so a rebuild leaves no
        // duplicates.
        if (Tower.Count > 0)
            for (int i = 0; i <= Tower.Count - 1; i++){
                Tower[i].Destr();
            }
        Tower.Clear();
        // Only iterations with i below TowerLevel add a floor, except i 0, which always does.
        // TowerLevel 3 builds floors from TowerCode[1..3], and TowerLevel 0 still builds one
        // floor.
        for (int i = 0; i <= TowerLevel; i++){
            
            if (i == 0){
                Tower.Add(Instantiate(Blocks[TowerCode[i + 1]], transform.position, Quaternion.identity));
                Tower[i].transform.parent = transform;
            } else if (i < TowerLevel) {
                Tower.Add(Instantiate(Blocks[TowerCode[i + 1]], Tower[Tower.Count - 1].Connection.transform.position, Quaternion.identity));
                Tower[i].transform.parent = transform;

            }
        }
        TowerPeak = Instantiate(Blocks[0], transform.position, Quaternion.identity);
        // The peak goes on the last floor's Connection and is parented to that floor, so it moves
        // with it.
        TowerPeak.transform.position = Tower[Tower.Count - 1].Connection.transform.position;
        TowerPeak.transform.parent = Tower[Tower.Count - 1].transform;
        
    }


    public void UpgradeTower() {
        if (Tower.Count == 0) {
            // The first floor starts 1.9 units below the tower origin and 0.01 further along z.
            Tower.Add(Instantiate(Blocks[TowerCode[1]], transform.position - new Vector3(0, 1.9f, -0.01f), Quaternion.identity));
            TowerPeak = Instantiate(Blocks[0], transform.position, Quaternion.identity);
        } else {
            // Before the Add, Tower.Count + 1 is the new floor's number, matching BuildTower's i +
            // 1. With two floors, the new one uses TowerCode[3].
            Tower.Add(Instantiate(Blocks[TowerCode[Tower.Count + 1]], Tower[Tower.Count - 1].Connection.transform.position - new Vector3(0, 1.9f, -0.01f), Quaternion.identity));
        }
        TowerPeak.transform.position = Tower[Tower.Count - 1].Connection.transform.position;
        TowerPeak.transform.parent = Tower[Tower.Count - 1].transform;
        Tower[Tower.Count - 1].transform.parent = transform;
        Tower[Tower.Count - 1].GetComponent<Animator>().Play("Rise");
        TowerLevel += 1;
        SaveTower(TowerLevel);
        // The unlockable number is the floor count plus four, so the first floor gives 5.
        ShowUnlockable(Tower.Count + 4);
        Invoke("ShowMenu", 1.5f);
    }

    void SaveTower(int TowerLevel) {
        PlayerPrefs.SetInt("TowerLevel", TowerLevel);
    }

    void ShowMenu() {
        GameController.UIController.TapText.gameObject.SetActive(true);
        GameController.UIController.IsUiActive = true;
        GameController.SetExclam();
    }

    void ShowUnlockable(int _num) {
        GameController.SetIntroBlock(_num);
    }
}
