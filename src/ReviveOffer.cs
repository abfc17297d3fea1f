/*
 * A revive prompt. While Tutorial.IsReviveUsed is false the revive is free and shows the free text
 * instead of the crown price. Later revives cost _revivePrice crowns. Yes revives the player,
 * hides the hearts panel and closes the prompt; No ends the game through OnGameOver(false) and
 * closes it.
 */
using Assets.Scripts;
using Assets.Scripts.Extentions;
using static Assets.Scripts.Services.GameData;
using Assets.Scripts.UI;
using TMPro;
using UnityEngine;
using Resources = Assets.Scripts.Services.GameData.Resources;

public class ReviveOffer : MonoBehaviour
{
    [SerializeField] private GameOverScreen _gameOverScreen;
    [SerializeField] private TextMeshProUGUI _heartsCount;
    [SerializeField] private GameObject _heartPrice;
    [SerializeField] private GameObject _crownPrice;
    [SerializeField] private int _revivePrice;
    [SerializeField] private TextMeshProUGUI _freeText;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void Show()
    {
        GetComponent<Animator>().Play("Appearance");
        // Resets the priced layout on every Show, then overrides it for the free case, so the free
        // text never carries over from an earlier showing.
        _crownPrice.gameObject.SetActive(true);
        _freeText.gameObject.SetActive(false);

        if (!Tutorial.IsReviveUsed)
        {
            _crownPrice.gameObject.SetActive(false);
            _freeText.gameObject.SetActive(true);
        }
    }

    public void YesButtonOnClick()
    {

        if (!Tutorial.IsReviveUsed)
        {
            MonoSingleton<GameController>.Instance.OnRevive();
            GameController.PlayerCharacter.Revive();
            HeartsPanel.Instance.Hide();
            gameObject.SetActive(false);
            // Set only after the free revive completes, so the next offer charges crowns.
            Tutorial.IsReviveUsed = true;
            return;
        }
            

        
        // Fails only when the price exceeds the balance. For example, price 5 with 5 crowns pays
        // and leaves 0, while price 5 with 4 crowns opens the not-enough-crowns screen and nothing
        // is spent.
        if (_revivePrice > Resources.Crowns.Value)
        {
            MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Crowns);
            return;
        }

        Resources.Crowns.Value -= _revivePrice;
        UiAudioManager.UiAudioInstance.PlayCollectCurrency();
        MonoSingleton<GameController>.Instance.OnRevive();
        GameController.PlayerCharacter.Revive();
        HeartsPanel.Instance.Hide();
        gameObject.SetActive(false);
    }

    public void NoButtonOnClick()
    {
        MonoSingleton<GameController>.Instance.OnGameOver(false);
        gameObject.SetActive(false);
    }
}
