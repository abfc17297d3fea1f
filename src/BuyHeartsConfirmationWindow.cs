/*
 * Confirms restoring hearts for a crown price. During the ReviveStartScreen tutorial stage, only
 * the free button shows, the close button is hidden, and Buy restores hearts without charging.
 * Otherwise Buy charges _recoverPrice crowns, or opens the not-enough-crowns screen if the player
 * has too few.
 */
using Assets.Scripts;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using UnityEngine;

public class BuyHeartsConfirmationWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject _buyHeartsButton;

    [SerializeField]
    private GameObject _getFreeHeartsButton;

    [SerializeField]
    private GameObject _closeWindow;

    [SerializeField]
    private int _recoverPrice;

    private void OnEnable()
    {
        _buyHeartsButton.SetActive(GameData.TutorialStage != TutorialStage.ReviveStartScreen);
        _getFreeHeartsButton.SetActive(GameData.TutorialStage == TutorialStage.ReviveStartScreen);
        _closeWindow.SetActive(GameData.TutorialStage != TutorialStage.ReviveStartScreen);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    public void Buy()
    {
        if (GameData.TutorialStage != TutorialStage.ReviveStartScreen)
        {
            // With a price of 10 and 9 crowns, nothing is spent and the window stays open.
            if (_recoverPrice > GameData.Resources.Crowns.Value)
            {
                NotEnoughCrownsScreen.Instance.Appear(ResourceType.Crowns);
                return;
            }

            GameData.Resources.Crowns.Value -= _recoverPrice;
        }
        UiAudioManager.UiAudioInstance.PlayCollectCurrency();
        HeartsPanel.Instance.RestoreHearts();
        this.gameObject.SetActive(false);
    }
}
