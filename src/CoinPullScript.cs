/*
 * Builds a static pool of 200 inactive coins under this object in Start, each flagged as pooled.
 * The static CoinSpawn hands them out in turn, placing each at the given point, activating it and
 * calling Shot.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.Services;

public class CoinPullScript : MonoBehaviour
{
    [SerializeField]
    private CoinScript _coin;

    void Start()
    {

        CoinsStatic.Clear();
        for (int i = 0; i < 200; i++)
        {
            CoinsStatic.Add(Instantiate(_coin, _coin.transform.position, Quaternion.identity));
            CoinsStatic[i].transform.parent = gameObject.transform;
            CoinsStatic[i].IsInPool = true;
            CoinsStatic[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
    }

    private static List<CoinScript> CoinsStatic = new List<CoinScript>();
    private static int _curCoinNum;

    public static void CoinSpawn(int count, Vector3 pos)
    {
        // Runs from 1 to count, so count 3 activates three coins and count 0 or less activates
        // none.
        for (int i = 1; i <= count; i++)
        {
            _curCoinNum += 1;
            CoinsStatic[_curCoinNum].transform.position = pos;
            CoinsStatic[_curCoinNum].gameObject.SetActive(true);
            CoinsStatic[_curCoinNum].Shot();
            if (_curCoinNum == CoinsStatic.Count - 1)
                _curCoinNum = 0;

        }

    }
}
