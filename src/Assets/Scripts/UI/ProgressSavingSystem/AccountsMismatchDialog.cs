/*
 * Opens when the signed-in account name differs from the name saved with the progress, and shows
 * both names. It keeps the device and cloud progress and the caller's callback. Unlink hides the
 * dialog and hands all three to DifferenceDialog. Cancel hides it and answers the callback with no
 * progress and false.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ProgressSavingSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
  /// <summary>
  /// Является элементом библиотеки диалогов.
  /// Управляет показом диалога при выявлении несовпадений между аккаунтами.
  /// </summary>
  [AddComponentMenu("Progress saving system/AccountsMismatchDialog", 4)]
  public class AccountsMismatchDialog : MonoBehaviour
  {
    [SerializeField] private DifferenceDialog _differenceDialog;

    [SerializeField] private TextMeshProUGUI _userAccountNameLabel;
    [SerializeField] private TextMeshProUGUI _savedAccountNameLabel;

    [SerializeField] private Button _unlinkProgressButton;
    [SerializeField] private Button _cancelButton;

    private GameProgress _deviceGameProgress;
    private GameProgress _cloudGameProgress;
    /// <summary>
    /// Supplied by the caller; either passed on unchanged to DifferenceDialog or called directly on
    /// cancel.
    /// </summary>
    private Action<GameProgress, bool> _callback;

    #region UnityMethods

    private void OnEnable()
    {
      _unlinkProgressButton.onClick.AddListener(OnUnlinkProgressButtonClick);
      _cancelButton.onClick.AddListener(OnCancelButtonClick);
    }

    private void OnDisable()
    {
      _unlinkProgressButton.onClick.RemoveListener(OnUnlinkProgressButtonClick);
      _cancelButton.onClick.RemoveListener(OnCancelButtonClick);
    }
    #endregion

    public void Display(string username, string savedUsername, GameProgress deviceGameProgress, GameProgress cloudGameProgress, Action<GameProgress, bool> callback)
    {
      _callback = callback;
      _userAccountNameLabel.text = username;
      _savedAccountNameLabel.text = savedUsername;

      _deviceGameProgress = deviceGameProgress;
      _cloudGameProgress = cloudGameProgress;
      gameObject.SetActive(true);
    }

    private void OnUnlinkProgressButtonClick()
    {
      gameObject.SetActive(false);
      // The final true is passed as given; its effect is decided inside DifferenceDialog.
      _differenceDialog.Display(_deviceGameProgress, _cloudGameProgress, _callback, true);
    }

    private void OnCancelButtonClick()
    {
      gameObject.SetActive(false);
      // Cancelling returns null progress and false.
      _callback.SafeInvoke(null, false);
    }
  }
}
