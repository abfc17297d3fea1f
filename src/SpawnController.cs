using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Game;

/// <summary>
/// Fills the level block just set with its monsters and gold and clears those of the block left
/// behind; a chest takes one monster's place when IsChestTime is set.
/// </summary>
public class SpawnController : MonoBehaviour {
	public LevelController LevelController;
	public ChestScript Chest;
	public bool IsChestTime;

	public static List<Monster> AllMonsters = new List<Monster>();
	public static Transform LcStaticTransform;

	private List<GameObject> _curMonsters = new List<GameObject>();
	private List<GameObject> _prevMonsters = new List<GameObject>();
	private List<GameObject> _curGold = new List<GameObject>();
	private List<GameObject> _prevGold = new List<GameObject>();

	void Awake () {
		LcStaticTransform = LevelController.transform;
	}

	public void MonstersSet() {
		LevelBlock block = LevelController.LevelBlocksList[LevelController.CurBlock];
		// The chest replaces the monster of one random point; a block without points leaves
		// IsChestTime set for the next one.
		int chestPoint = -1;
		if (IsChestTime && block.SpawnPointList.Length > 0){
			chestPoint = Random.Range(0, block.SpawnPointList.Length);
			IsChestTime = false;
		}
		// A block without a chest asks the locked chests' spawner for one, which takes a monster's place too.
		GameObject lockedChest = chestPoint == -1 && block.SpawnPointList.Length > 0 ? LockedChestsSpawner.Instance.RequestChest() : null;
		int lockedChestPoint = lockedChest ? Random.Range(0, block.SpawnPointList.Length) : -1;
		for (int i = 0; i < block.SpawnPointList.Length; i++){
			MonsterSpawnPoint point = block.SpawnPointList[i];
			if (i == chestPoint){
				ChestScript chest = Instantiate(Chest, point.transform.position, Quaternion.identity);
				chest.GameController = LevelController.GameController;
				_curMonsters.Add(chest.gameObject);
			}
			else if (i == lockedChestPoint){
				_curMonsters.Add(Instantiate(lockedChest, point.transform.position, Quaternion.identity));
			}
			else if (point.Monster){
				_curMonsters.Add(Instantiate(point.Monster, point.transform.position, Quaternion.identity));
			}
		}
	}

	public void GoldSet() {
		LevelBlock block = LevelController.LevelBlocksList[LevelController.CurBlock];
		foreach (GoldSpawnPoint point in block.GoldSpawnPointList){
			_curGold.Add(Instantiate(point.FlGold, point.transform.position, Quaternion.identity));
		}
	}

	/// <summary>
	/// Called before a new block is set: the monsters of the block being put away go, those of
	/// the block the hero is on stay until the next call.
	/// </summary>
	public void MonstersDestroy() {
		AllMonsters.RemoveAll(m => m == null);
		DestroyAll(_prevMonsters);
		List<GameObject> _temp = _prevMonsters;
		_prevMonsters = _curMonsters;
		_curMonsters = _temp;
	}

	public void GoldDestroy() {
		DestroyAll(_prevGold);
		List<GameObject> _temp = _prevGold;
		_prevGold = _curGold;
		_curGold = _temp;
	}

	public void MonstersReset() {
		DestroyAll(_prevMonsters);
		DestroyAll(_curMonsters);
		AllMonsters.RemoveAll(m => m == null);
	}

	public void GoldFullDestroy() {
		DestroyAll(_prevGold);
		DestroyAll(_curGold);
	}

	/// <summary>
	/// Every live monster mocks the fallen hero; each one decides by its own distance and
	/// cooldown whether it speaks.
	/// </summary>
	public void MonsterMockery() {
		foreach (Monster monster in AllMonsters){
			if (monster && !monster.IsDead){
				monster.Mockery();
			}
		}
	}

	void DestroyAll(List<GameObject> objects) {
		// Picked-up gold and killed monsters may already be gone.
		foreach (GameObject obj in objects){
			if (obj){
				Destroy(obj);
			}
		}
		objects.Clear();
	}
}
