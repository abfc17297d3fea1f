// The online jobs' scene values: sign-in timeout, leaderboard rows, progress dialogs, the buttons that share, show leaderboards
// and accept reminders, the frame recorder and the record toggle.
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Services.SocialNetworking;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Leaderboards;
using Assets.Scripts.UI.ProgressSavingSystem;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    /// <summary>
    /// Runs from Build after every window and service is in _sceneObjects, so each lookup here
    /// finds the object Build made.
    /// </summary>
    partial void BuildOnline()
    {
        Set(_sceneObjects[typeof(SocialNetworksManager)], "_synchronizationTimeout", 10f);
        var leaderboard = _sceneObjects[typeof(Leaderboard)];
        Set(leaderboard, "_maxRecordsAmount", 10);
        // A TextMeshProUGUI label on a new child of the leaderboard window, set to "Connection
        // problem", is handed to the window's private field.
        var connectionProblem = Placeholder("_connectionProblemLabel", leaderboard.transform).AddComponent<TMPro.TextMeshProUGUI>();
        connectionProblem.text = "Connection problem";
        Set(leaderboard, "_connectionProblemLabel", connectionProblem);
        var recorder = _sceneObjects[typeof(FramesRecorder)];
        Set(recorder, "_framesPerSecond", 10);
        Set(recorder, "_recordLength", 3f);
        Set(recorder, "_portraitHeight", 640);

        // Each dialog is a window of its own beside the one that opens it.
        var difference = _sceneObjects[typeof(DifferenceDialog)];
        // OnlineDialog objects start hidden and are not put in _sceneObjects; these Set fields
        // hold them.
        Set(difference, "_deviceConfirmationDialog", OnlineDialog<ConfirmationDialog>("DeviceConfirmationDialog"));
        Set(difference, "_cloudConfirmationDialog", OnlineDialog<ConfirmationDialog>("CloudConfirmationDialog"));
        Set(_sceneObjects[typeof(ProgressSavingSystemController)], "_syncronizationFailedWindow", OnlineDialog<NotificationWindow>("SyncronizationFailedWindow"));

        var gameOver = _sceneObjects[typeof(GameOverScreen)];
        var nativeLeaderboards = Clickable<NativeLeaderboardsButton>("_nativeLeaderboardButton", gameOver.transform);
        // This field takes the Button component from the button's object, while the
        // ButtonComponent fields below take the component Clickable returns.
        Set(gameOver, "_nativeLeaderboardButton", nativeLeaderboards.GetComponent<Button>());
        Set(gameOver, "_openShareLastMomentsButton", Clickable<ButtonComponent>("_openShareLastMomentsButton", gameOver.transform));
        var share = _sceneObjects[typeof(ShareLastMomentsWindow)];
        Set(share, "_shareButton", Clickable<ButtonComponent>("_shareButton", share.transform));
        Set(share, "_closeButton", Clickable<ButtonComponent>("_closeButton", share.transform));
        Set(_sceneObjects[typeof(SharingManager)], "_androidAppLink", "https://play.google.com/store/apps/details?id=com.example.game");
        // VideoRecordingController is added here, after all the objects Build made.
        Add<VideoRecordingController>();

        var kingsChest = _sceneObjects[typeof(KingsChestWindow)];
        var reminder = Placeholder("_reminderBlock", kingsChest.transform);
        Set(kingsChest, "_reminderBlock", reminder);
        // The yes and no buttons are children of the reminder block, so hiding the block hides
        // them too.
        Set(kingsChest, "_reminderYes", Clickable<ButtonComponent>("_reminderYes", reminder.transform));
        Set(kingsChest, "_reminderNo", Clickable<ButtonComponent>("_reminderNo", reminder.transform));
    }

    private static T OnlineDialog<T>(string name) where T : Component
    {
        // A null parent gives a top-level object, which is hidden before it is returned.
        var component = Placeholder(name, null).AddComponent<T>();
        component.gameObject.SetActive(false);
        return component;
    }

}
