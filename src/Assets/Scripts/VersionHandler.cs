using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts
{
    public class VersionHandler : MonoBehaviour
    {
        private void Awake()
        {
            // Ordinal comparison is character by character, so "2.9" counts as newer than "2.86".
            // A null stored version sorts first and gets the bonus.
            if (string.CompareOrdinal(GameData.GameVersion, "2.86") < 0)
            {
                GameData.Resources.Crowns.Value += 5;
            }

            // Saving the current version means the bonus is granted only once.
            GameData.GameVersion = Application.version;
        }
    }
}
