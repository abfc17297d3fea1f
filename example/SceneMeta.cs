// The meta jobs' scene values: the king's chest and its buttons, the locked chests and their slots, the daily quests and their
// reward chests, the version handler and the age request.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.StartScreen;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    partial void BuildMeta()
    {
        // The build's version (its player settings), the first that VersionHandler's bonus crowns don't reach.
        Application.version = "2.86";
        Add<VersionHandler>();
        var tutorial = _sceneObjects[typeof(TutorialController)];

        // The king's chest: its window and the buttons that open it, in the shop and on the game-over screen.
        var kingsChest = (KingsChestWindow)_sceneObjects[typeof(KingsChestWindow)];
        MetaRewards(kingsChest, "_rewards", Reward(ResourceType.Coins, 100, 300, 50, 50));
        Set(kingsChest, "_rewardLabels", new List<ResourceLabel> { MetaLabel(kingsChest.transform, ResourceType.Coins) });
        Set(kingsChest, "_rewardSpawnInterval", 0.2f);
        Set(kingsChest, "_rewardsSpawnDelay", 0.5f);
        Set(kingsChest, "_chestClosedTitle", "King's Chest");
        Set(kingsChest, "_chestOpenTitle", "Your Reward");
        Set(tutorial, "_rewardWindowCloseButton", Buttons(kingsChest, "_watchAdButton", "_closeButton")[1].GetComponent<Button>());
        foreach (var owner in new[] { _sceneObjects[typeof(ShopController)], _sceneObjects[typeof(GameOverScreen)] })
        {
            var kingButton = ButtonOf<KingRewardButton>("KingRewardButton", owner.transform, kingsChest.Show);
            kingButton.gameObject.SetActive(false);
            Set(kingButton, "_format", "{0:00}:{1:00}:{2:00}");
            Set(owner, "_kingRewardButton", kingButton);
            if (owner is ShopController) Set(tutorial, "_kingRewardButton", kingButton);
        }

        // The locked chests' slots and the chests met in a run. The slots' and the quests' views' prefabs are kept inactive:
        // their owners set them up before they come alive.
        var chestPanel = (ChestPanel)_sceneObjects[typeof(ChestPanel)];
        var slot = Placeholder("ChestSlot", _prefabs.transform).AddComponent<ChestSlot>();
        slot.gameObject.SetActive(false);
        Set(slot, "_button", slot.gameObject.AddComponent<Button>());
        Set(slot, "_progress", UnlockProgress(slot.transform));
        Set(chestPanel, "_slotPrefab", slot);
        Set(chestPanel, "_slotsCount", 4);
        Buttons(chestPanel, "_continueButton");
        var chestWindow = _sceneObjects[typeof(ChestWindow)];
        Set(chestWindow, "_progress", UnlockProgress(chestWindow.transform));
        Set(chestWindow, "_starsRewardLabel", MetaLabel(chestWindow.transform, ResourceType.Stars));
        // The chest's figures sit in the parts that the window turns on and off.
        foreach (var (part, label) in new[] { ("_timeToUnlockContainer", "_unlockTime"), ("_unlockPriceContainer", "_unlockPrice"), ("_hint", "_starsCountLabel") })
        {
            var holder = Placeholder(part, chestWindow.transform);
            holder.SetActive(false);
            Set(chestWindow, part, holder);
            Set(chestWindow, label, Placeholder(label, holder.transform).AddComponent<TMPro.TextMeshProUGUI>());
        }
        var chestButtons = Buttons(chestWindow, "_unlockButton", "_finishNowButton", "_discardButton", "_equipButton", "_closeButton");
        Set(tutorial, "_unlockChestButton", chestButtons[0].GetComponent<Button>());
        Set(tutorial, "_closeChestWindowButton", chestButtons[4].GetComponent<Button>());
        // The reward's parts come once the buttons' hiding (a second) is over.
        Set(chestWindow, "_starsSpawnDelay", 1f);
        Set(chestWindow, "_helmetSpawnDelay", 1.5f);
        Set(chestWindow, "_helmetExcchangeDelay", 2.5f);
        foreach (LockedChestRarity rarity in Enum.GetValues(typeof(LockedChestRarity)))
        {
            var chest = Prefab<ChestScript>("LockedChest" + rarity);
            chest.IsLockedChest = true;
            chest.LockedChestRarity = rarity;
            chest.IsJumping = false;
        }

        // The daily quests: the start screen's button, the quests' views and the reward chests.
        var quests = (DailyQuestsWindow)_sceneObjects[typeof(DailyQuestsWindow)];
        var questsButton = ButtonOf<DailyQuestsButton>("DailyQuestsButton", _sceneObjects[typeof(StartMenuScreen)].transform, null);
        Set(_sceneObjects[typeof(StartMenuScreen)], "_dailyQuestsButton", questsButton);
        Set(tutorial, "_openQuestsWindowButton", questsButton.GetComponent<Button>());
        var view = Placeholder("DailyQuestView", _prefabs.transform).AddComponent<DailyQuestView>();
        view.gameObject.SetActive(false);
        Set(view, "_button", view.gameObject.AddComponent<Button>());
        Set(view, "_nextQuestIn", "Next quest in");
        Set(view, "_timerFormat", "{0:00}:{1:00}:{2:00}");
        Set(view, "_progressFormat", "{0}/{1}");
        Set(view, "_fillCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        Set(view, "_nowLocalizationKey", "Now");
        Set(view, "_skipLocalizationKey", "Skip");
        Set(view, "_getLocalizationKey", "Get");
        Set(quests, "_buttonPrefab", view);
        var questReward = (DailyQuestRewardWindow)_sceneObjects[typeof(DailyQuestRewardWindow)];
        MetaRewards(questReward, "_rewards", Reward(ResourceType.Coins, 50, 150, 25, 25), Reward(ResourceType.Stars, 2, 6, 1, 1));
        MetaRewards(questReward, "_tutorialRewards", Reward(ResourceType.Coins, 100, 100, 1, 25), Reward(ResourceType.Stars, 5, 5, 1, 1));
        Set(questReward, "_rewardLabels", new List<ResourceLabel> { MetaLabel(questReward.transform, ResourceType.Coins), MetaLabel(questReward.transform, ResourceType.Stars) });
        Set(questReward, "_rewardSpawnInterval", 0.2f);
        Set(questReward, "_openButtonsDelay", 0.5f);
        Set(questReward, "_closeButtonDelay", 1f);
        Set(questReward, "_rewardsSpawnDelay", 0.5f);
        // Each chest's button sits in its block; the second block shows when an ad is ready.
        var leftChest = Placeholder("_leftChestBlock", questReward.transform);
        var rightChest = Placeholder("_rightChestBlock", questReward.transform);
        Set(questReward, "_leftChestBlock", leftChest);
        Set(questReward, "_rightChestBlock", rightChest);
        var leftChestButton = ButtonOf<OpenQuestChestButton>("LeftChestButton", leftChest.transform, null);
        Set(questReward, "_openQuestChestButtonLeft", leftChestButton);
        Set(questReward, "_openQuestChestButtonRight", ButtonOf<OpenQuestChestButton>("RightChestButton", rightChest.transform, null));
        Set(tutorial, "_takeQuestRewardButton", leftChestButton.GetComponent<Button>());
        Set(tutorial, "_closeQuestsRewardWindowButton", Buttons(questReward, "_closeButton")[0].GetComponent<Button>());
        Buttons(quests, "_closeButton");
        var discardDialog = Placeholder("DiscardDialog", null).AddComponent<DialogWindow>();
        discardDialog.gameObject.SetActive(false);
        Set(quests, "_discardDialog", discardDialog);

        var ui = (UIController)_sceneObjects[typeof(UIController)];
        ui.AgeRequestWin = Placeholder("AgeRequestWindow", ui.transform).GetComponent<Image>();
        ui.AgeRequestWin.gameObject.SetActive(false);
    }

    /// <summary>A button of the game's own, clicked by its name, that also does what the scene wires to it.</summary>
    private T ButtonOf<T>(string name, Transform parent, UnityEngine.Events.UnityAction wired) where T : ButtonComponent
    {
        var component = Clickable<T>(name, parent);
        if (wired != null) component.GetComponent<Button>().onClick.AddListener(wired);
        return component;
    }

    /// <summary>The window's buttons of the game's own, each on its own Button, named after its field; hidden until the window shows them.</summary>
    private ButtonComponent[] Buttons(Component window, params string[] fields)
    {
        return fields.Select(field =>
        {
            var button = ButtonOf<ButtonComponent>(field, window.transform, null);
            button.gameObject.SetActive(false);
            Set(window, field, button);
            return button;
        }).ToArray();
    }

    private static void MetaRewards(object window, string field, params RewardInformation[] rewards)
    {
        Set(window, field, new List<RewardInformation>(rewards));
    }

    private static ResourceLabel MetaLabel(Transform window, ResourceType type)
    {
        var label = Placeholder(type + "Label", window).AddComponent<TextResourceLabel>();
        Set(label, "_resourceType", type);
        return label;
    }

    private static LockedChestUnlockProgress UnlockProgress(Transform owner)
    {
        var progress = Placeholder("_progress", owner).AddComponent<LockedChestUnlockProgress>();
        Set(progress, "_format", "{0:00}:{1:00}:{2:00}");
        progress.gameObject.SetActive(false);
        return progress;
    }
}
