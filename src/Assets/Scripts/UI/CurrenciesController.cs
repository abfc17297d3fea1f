/*
 * Keeps the crowns and stars labels in step with the stored resource values and plays a collect
 * sound when either one rises. Awake subscribes a handler to each value's Changing event and calls
 * it once with the current value as both old and new, which fills the label at start without
 * sound. OnDestroy removes the same handlers.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
  public class CurrenciesController : MonoBehaviour
  {
    [SerializeField] private TextMeshProUGUI _crownsValueLabel;
    [SerializeField] private TextMeshProUGUI _starsValueLabel;
    
    void Awake()
    {
      Services.GameData.Resources.Crowns.Changing += CrownsOnChanging;
      CrownsOnChanging(Services.GameData.Resources.Crowns, Services.GameData.Resources.Crowns);

      Services.GameData.Resources.Stars.Changing += StarsOnChanging;
      StarsOnChanging(Services.GameData.Resources.Stars, Services.GameData.Resources.Stars);
    }

    private void CrownsOnChanging(Extentions.SecureTypes.SecureInt32 previousValue, Extentions.SecureTypes.SecureInt32 value)
    {
      _crownsValueLabel.text = value.ToString();
      // Only a rise plays the sound: spending, and the initial call where both values are equal,
      // stay silent, and so does any change while no UiAudioManager instance exists.
      if (value - previousValue > 0 && UiAudioManager.UiAudioInstance)
      {
        UiAudioManager.UiAudioInstance.PlayCollectCurrency();
      }
    }

    private void StarsOnChanging(Extentions.SecureTypes.SecureInt32 previousValue, Extentions.SecureTypes.SecureInt32 value)
    {
      _starsValueLabel.text = value.ToString();
      if (value - previousValue > 0 && UiAudioManager.UiAudioInstance)
      {
        UiAudioManager.UiAudioInstance.PlayCollectCurrency();
      }
    }

    private void OnDestroy()
    {
      Services.GameData.Resources.Crowns.Changing -= CrownsOnChanging;
      Services.GameData.Resources.Stars.Changing -= StarsOnChanging;
    }
  }
}
