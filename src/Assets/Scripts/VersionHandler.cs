using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts
{
    public class VersionHandler : MonoBehaviour
    {
        private void Awake()
        {
            // Versions compare by their numbers, so "2.100" and "10.0" count as newer than "2.86".
            // A stored version that is not one (none saved yet) gets the bonus.
            System.Version version;
            if (!System.Version.TryParse(GameData.GameVersion, out version) || version < new System.Version(2, 86))
            {
                GameData.Resources.Crowns.Value += 5;
            }

            // Saving the current version means the bonus is granted only once.
            GameData.GameVersion = Application.version;
        }
    }
}
