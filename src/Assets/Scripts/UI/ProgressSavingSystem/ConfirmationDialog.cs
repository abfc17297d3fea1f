/*
 * Asks the player to confirm one saved progress. SetData shows it in GameProgressView and opens
 * the dialog. Either button then closes the dialog and passes that progress to the caller's
 * callback, with true for yes and false for no.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ProgressSavingSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
  /// <summary>
  /// Является элементом библиотеки диалогов.
  /// Управляет показом диалога подтверждения прогресса.
  /// </summary>
  [AddComponentMenu("Progress saving system/ConfirmationDialog", 2)]
  public class ConfirmationDialog : MonoBehaviour
  {
    [SerializeField] private GameProgressView _progressView;

    [SerializeField] private Button _yesButton;
    [SerializeField] private Button _noButton;

    private Action<GameProgress, bool> _callback;

    #region UnityMethods

    private void OnEnable()
    {
      _yesButton.onClick.AddListener(OnYesButtonClick);
      _noButton.onClick.AddListener(OnNoButtonClick);
    }

    private void OnDisable()
    {
      _yesButton.onClick.RemoveListener(OnYesButtonClick);
      _noButton.onClick.RemoveListener(OnNoButtonClick);
    }

    #endregion

    public void SetData(GameProgress gameProgress, Action<GameProgress, bool> callback)
    {
      _callback = callback;
      _progressView.GameProgress = gameProgress;
      gameObject.SetActive(true);
    }

    private void OnYesButtonClick()
    {
      gameObject.SetActive(false);
      // The progress is read back from the view rather than kept in its own field.
      _callback.SafeInvoke(_progressView.GameProgress, true);
    }
    
    private void OnNoButtonClick()
    {
      gameObject.SetActive(false);
      // The same progress is returned on no, so the callback tells the answers apart only by the
      // flag.
      _callback.SafeInvoke(_progressView.GameProgress,  false);
    }
  }
}
