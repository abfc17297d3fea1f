/*
 * Holds one GameProgress and copies its counts into five text labels on each assignment.
 * DifferenceDialog later reads the stored value back when the player picks a side.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    [AddComponentMenu("Progress saving system/GameProgressView", 1)]
    public class GameProgressView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _helmetsCountLabel;
        [SerializeField] private TextMeshProUGUI _castleLevelLabel;
        [SerializeField] private TextMeshProUGUI _highscoreLabel;
        [SerializeField] private TextMeshProUGUI _starsLabel;
        [SerializeField] private TextMeshProUGUI _crownsLabel;

        private Services.ProgressSavingSystem.GameProgress _gameProgress;

        public Services.ProgressSavingSystem.GameProgress GameProgress
        {
            get { return _gameProgress; }
            // value must be non-null, because its members are read right after it is stored. The
            // helmets label shows how many available helmet ids there are, not a separate stored
            // count.
            set
            {
                _gameProgress = value;

                _helmetsCountLabel.text = value.AvailableHelmetsIds.Count.ToString();
                _castleLevelLabel.text = value.CastleLevel.ToString();
                _highscoreLabel.text = value.Highscore.ToString();
                _starsLabel.text = value.StarsCount.ToString();
                _crownsLabel.text = value.CrownsCount.ToString();
            }
        }
    }
}
