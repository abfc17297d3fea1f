/*
 * Reuses a fixed set of blood effects through static calls: Start copies the scene-assigned Bloods
 * into a static list, and BloodSpawn moves the next entries of that list to a point, enables them
 * and calls Shot on each.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodManagerScript : MonoBehaviour
{
	public List<BloodScript> Bloods;
	private static List<BloodScript> BloodsStatic = new List<BloodScript>();
	private static int _curBloodNum;
	// the shared pools that ObjectPullCreator makes once
	public static RabbitPullScript RabbitsPull;
	public static BoulderPartsPullScript BoulderPull;

	private void Start()
	{
		// The static list outlives the scene, so it is emptied before being refilled.
		BloodsStatic.Clear();
		for (int i = 0; i < Bloods.Count; i++)
		{
			BloodsStatic.Add(Bloods[i]);
		}
	}

	private void Update()
	{

	}

	public static void BloodSpawn(int count, Vector3 pos)
	{
		for (int i = 0; i <= count; i++)
		{
			_curBloodNum++;
			BloodsStatic[_curBloodNum].transform.position = pos;
			BloodsStatic[_curBloodNum].gameObject.SetActive(true);
			BloodsStatic[_curBloodNum].Shot();
			if (_curBloodNum == BloodsStatic.Count - 1)
			{
				_curBloodNum = 0;
			}
		}
	}
}
