/*
 * Grants armor characters. GiveArmor unlocks one in GameData, marks it available in
 * GameController, records the source, reports it to GameAnalytics and, when asked, shows the
 * purchase window. EquipLast then makes the last granted armor the current character. Instance is
 * set in Start, so it is null until that runs.
 */
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

public class ItemsManager : MonoBehaviour
{
  public string LastHelmetSource { get; private set; }

  public GameController GameController;

  int _lastHelmIndex;

  public static ItemsManager Instance;

  void Start()
  {
    Instance = this;
  }

  void Update()
  {

  }

  public void GiveArmor(int index, bool showUi, string source)
  {
    
    // Read before Unlock, so it reflects whether the armor was owned before this grant.
    var isFirstPurchase = !GameData.Characters.IsUnlocked(GameController.CharacterList[index].Id);

    GameData.Characters.Unlock(GameController.CharacterList[index].Id);

    int count = 1;

    _lastHelmIndex = index;

    if (showUi)
    {
      GameController.UIController.HideStartMenu();
      GameController.UIController.ShowPurchaseWindow(index, isFirstPurchase, count);
    }

    GameController.AvailableArmors[index] = true;
		LastHelmetSource = source;

    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Armor", 1, source, GameController.CharacterList[index].Id);

    // Counts every available armor after this grant to send milestone events. Reaching 2 sends
    // FirstArmor and 3 sends SecondArmor, while 10, 20 or 30 send a name like "20ArmorsCollected".
    // Other counts send nothing.
    int count_armor = 0;

    for (int i = 0; i < GameController.AvailableArmors.Length; i++)
    {
      if (GameController.AvailableArmors[i])
      {
        count_armor++;
      }
    }

    switch (count_armor)
    {
      case 2:
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FirstArmor");
        break;
      case 3:
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SecondArmor");
        break;
      case 10:
      case 20:
      case 30:
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(count_armor + "ArmorsCollected");
        break;
    }

    if (!showUi)
    {
      GameController.AvailableArmors[index] = true;
      // Counted only when the armor was not playable yet.
      if (!GameController.CharactersToPlay[index]) GameController.CharsToPlayCount++;
      GameController.CharactersToPlay[index] = true;
      
      // Uses the Services PlayerPrefs aliased above, keyed by the character Id.
      PlayerPrefs.SetInt(GameController.CharacterList[index].Id, 0);
    }
  }

  /// <summary>
  /// Uses the index from the latest GiveArmor call, or 0 if none has run.
  /// </summary>
  public void EquipLast()
  {
    PlayerPrefs.SetInt("CurCharIndex", _lastHelmIndex);
    GameController.CurCharIndex = _lastHelmIndex;
    GameData.Characters.Use(GameController.CharacterList[_lastHelmIndex].Id);
  }
}
