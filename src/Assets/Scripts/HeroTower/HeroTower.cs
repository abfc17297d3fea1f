/*
 * Builds and grows a stack of tower blocks from the saved tower level. BuildTower, which runs in
 * Awake, rebuilds the whole stack. Each floor is a prefab chosen through TowerCode and placed at
 * the previous floor's Connection point, and the peak block is attached to the top floor.
 * UpgradeTower adds a single floor on top of the existing Tower list and moves the peak onto it.
 * It then plays the new floor's rise animation and refreshes the UI through GameController.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.HeroTower
{
    public class HeroTower : MonoBehaviour
    {

        /// <summary>
        /// Index 0 is the prefab used for the peak in both build paths. Floor prefabs are picked
        /// through TowerCode values.
        /// </summary>
        public TowerBlock[] Blocks;
        public GameController GameController;
        /// <summary>
        /// Maps a floor number to a prefab index: floor n, counting from 1, uses
        /// Blocks[TowerCode[n]]. Element 0 is not read here, and the array needs at least level + 1
        /// entries.
        /// </summary>
        public int[] TowerCode;

        public System.Collections.Generic.List<TowerBlock> Tower;
        public TowerBlock TowerPeak;

        public int FirstPrice;
        public int PricePerFloor;

        public int TowerLevel
        {
            get { return GameData.Tower.CurrentLevel; }
        }

        private void Awake()
        {

            BuildTower();
        }

        public void BuildTower()
        {

            // Existing floors are destroyed and the list cleared first, so a rebuild starts from
            // an empty stack.
            if (Tower.Count > 0)
            {
                for (int i = 0; i <= Tower.Count - 1; i++)
                {
                    Tower[i].Destr();
                }
            }
            Tower.Clear();
            // With CurrentLevel 3 this creates blocks from TowerCode[1], [2] and [3], each at the
            // Connection of the one below, and then the peak on the third. With level 0 nothing is
            // built and TowerPeak keeps its previous value.
            var curFloor = GameData.Tower.CurrentLevel;
            if (curFloor > 0)
            {
                Tower.Add(Instantiate(Blocks[TowerCode[1]], transform.position, Quaternion.identity));
                Tower[0].transform.parent = transform;
                for ( var i = 1; i < curFloor; i++)
                {
                    Tower.Add(Instantiate(Blocks[TowerCode[i + 1]],
                        Tower[Tower.Count - 1].Connection.transform.position, Quaternion.identity));
                    Tower[i].transform.parent = transform;
                }
                TowerPeak = Instantiate(Blocks[0], transform.position, Quaternion.identity);
                TowerPeak.transform.position = Tower[Tower.Count - 1].Connection.transform.position;
                TowerPeak.transform.parent = Tower[Tower.Count - 1].transform;
            }
        }


        public void UpgradeTower()
        {

            if (Tower.Count == 0)
            {
                // The first floor is placed 1.9 units lower and 0.01 further along z than the
                // tower origin. The peak is created here because BuildTower only makes it when the
                // level is above zero.
                Tower.Add(Instantiate(Blocks[TowerCode[1]], transform.position - new Vector3(0, 1.9f, -0.01f), Quaternion.identity));
                TowerPeak = Instantiate(Blocks[0], transform.position, Quaternion.identity);
            }
            else
            {
                // Index Tower.Count + 1 matches BuildTower's mapping: with two floors already
                // present, the new third floor uses TowerCode[3].
                Tower.Add(Instantiate(Blocks[TowerCode[Tower.Count + 1]], Tower[Tower.Count - 1].Connection.transform.position - new Vector3(0, 1.9f, -0.01f), Quaternion.identity));
            }

            TowerPeak.transform.position = Tower[Tower.Count - 1].Connection.transform.position;
            TowerPeak.transform.parent = Tower[Tower.Count - 1].transform;
            Tower[Tower.Count - 1].transform.parent = transform;
            Tower[Tower.Count - 1].GetComponent<Animator>().Play("Rise");
            ShowUnlockable(Tower.Count);
            GameController.UIController.TowerUpgradePriceSet();
            // The intro screen and the exclamation marker are shown one second after the Rise
            // animation is started.
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds( 1 , () =>
                 {
                     GameController.UIController.StartScreenIntro();
                     GameController.SetExclam();
                 } );
        }

        private void ShowUnlockable(int towerLevel)
        {
            GameController.SetIntroBlock(towerLevel);
        }

    }
}
