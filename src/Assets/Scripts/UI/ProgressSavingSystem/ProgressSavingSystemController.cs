/*
 * A scene singleton that exposes its serialized progress-saving UI pieces through static
 * properties, so other code reaches the mismatch dialog, the difference dialog, the waiting screen
 * and the sync-failure window via Instance without holding references.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    [AddComponentMenu("Progress saving system/Controller", 0)]
    public class ProgressSavingSystemController : MonoSingleton<ProgressSavingSystemController>
    {
        [SerializeField] private AccountsMismatchDialog _accountsMismatchDialog;
        public static AccountsMismatchDialog AccountsMismatchDialog => Instance._accountsMismatchDialog;

        [SerializeField] private DifferenceDialog _differenceDialog;
        /// <summary>
        /// Returns the DifferenceDialog; that one component serves both the conflict and the unlink
        /// modes.
        /// </summary>
        public static DifferenceDialog ConflictDialog => Instance._differenceDialog;

        [SerializeField] private GameObject _waitingScreen;
        public static GameObject WaitingScreen => Instance._waitingScreen;

        [SerializeField] private NotificationWindow _syncronizationFailedWindow;

        public static NotificationWindow SyncronizationFailedWindow => Instance._syncronizationFailedWindow;
    }
}
