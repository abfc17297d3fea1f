/*
 * Drives the whole game against a local game server, one scenario per test, and checks
 * leaderboards, cloud progress, sign-in, notifications, sharing and analytics events. xUnit builds
 * a new instance for each test, so the constructor starts a fresh server on its own loopback port
 * and sets the identity environment variables, and Dispose stops the server and clears those
 * variables. Each scenario body runs through Isolated.Start, which reloads the game's assemblies,
 * so the body must first call Online to point the newly loaded Client at the port. Post and Cloud
 * seed the server directly, and CloudInt reads saved progress back after a run.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using Assets.Plugins.ELAN.Scripts;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Services.ServerAPI;
using Assets.Scripts.UI.Leaderboards;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// Leaderboards, progress saving, social sign-in, notifications, screenshots and sharing, statistics. Each test is a fresh
/// install beside a fresh game server on a free loopback port; the Client asset is pointed at it.
/// </summary>
public class OnlineTests : IClassFixture<Isolated>, IDisposable
{
    /// <summary>
    /// Lists every environment variable any test in the class sets, so Dispose can clear them all.
    /// This includes PLAYER_NAME, which only one test sets, so it cannot leak into the next test.
    /// </summary>
    private static readonly string[] Settings = { "PLAYER_ID", "PLAYER_NAME", "FACEBOOK_ID", "FACEBOOK_NAME", "FACEBOOK_FRIENDS" };

    /// <summary>
    /// A class fixture shared by all tests of the class, so its DataPath is also shared. The
    /// constructor deletes that folder to give each test a fresh install.
    /// </summary>
    private readonly Isolated _game;
    /// <summary>
    /// A new server object for each test instance, so highscores and progress posted by one test
    /// are not visible to the next.
    /// </summary>
    private readonly Server.GameServer _server = new Server.GameServer();
    /// <summary>
    /// Picked during field initialisation, before the constructor starts the server on it.
    /// </summary>
    private readonly int _port = FreePort();
    /// <summary>
    /// Records whether the server still needs stopping, so a test that stops it early is not
    /// stopped a second time in Dispose.
    /// </summary>
    private bool _serving;

    public OnlineTests(Isolated game)
    {
        _game = game;
        // Runs of earlier tests leave their folders here, because the fixture outlives a single
        // test. Deleting the folder makes the first Start of this test behave as a first launch.
        if (Directory.Exists(game.DataPath)) Directory.Delete(game.DataPath, true);
        _server.Start(_port);
        _serving = true;
        // The tests below expect Social.localUser.id to equal PLAYER_ID ("p1"). Facebook sign-in
        // is expected to give nickname "Me" and friends Ann (f1) and Bob (f2).
        Setting("PLAYER_ID", "p1");
        Setting("FACEBOOK_ID", "me");
        Setting("FACEBOOK_NAME", "Me");
        Setting("FACEBOOK_FRIENDS", "f1:Ann,f2:Bob");
    }

    public void Dispose()
    {
        StopServer();
        // Passing null to SetEnvironmentVariable removes the variable from the process.
        foreach (var name in Settings) Setting(name, null);
    }

    private void StopServer()
    {
        if (_serving) _server.Stop();
        _serving = false;
    }

    private static void Setting(string name, string value)
    {
        Environment.SetEnvironmentVariable(name, value);
    }

    private static int FreePort()
    {
        // Binding to port 0 makes the OS assign a free ephemeral port, which is read back from the
        // endpoint. The listener is stopped so the server can bind the same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>A request to the server as another device of the game would send it.</summary>
    private JsonNode Post(string route, string json)
    {
        // Blocks on .Result for both the send and the body read, so each call finishes before the
        // test goes on. The reply body is parsed as JSON whatever the status code.
        using (var http = new HttpClient())
            return JsonNode.Parse(http.PostAsync("http://127.0.0.1:" + _port + "/" + route, new StringContent(json, Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result);
    }

    private int CloudInt(string playerId, int offset)
    {
        // The server returns the progress blob as a JSON array of numbers. Each number is cast to
        // int and then to byte, rebuilding the raw bytes that Cloud wrote.
        var bytes = Post("progress/get", "{\"FacebookId\":\"" + playerId + "\"}")["GameProgress"].AsArray().Select(b => (byte)(int)b).ToArray();
        // Reads four bytes at the offset with the machine's byte order, the same order
        // BitConverter.GetBytes used in Cloud. With the layout documented there, offset 2 gives
        // the highscore and offset 6 gives the session count.
        return BitConverter.ToInt32(bytes, offset);
    }

    /// <summary>Points the game's Client asset at the test's server (a setting, as Client.json is on a device).</summary>
    private static void Online(int port)
    {
        // Must be called inside each body, because every Start loads a new copy of Client whose
        // static Instance knows nothing about the previous run.
        typeof(Client).GetField("_serverAdress", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Client.Instance, "http://127.0.0.1:" + port + "/");
    }

    private static string[] Rows()
    {
        // Sorting by Position gives display order. Each row is formatted as "position nickname
        // score", matching the expected strings such as "2 Me 30".
        return UnityEngine.Object.FindObjectsOfType<LeaderboardRecord>().OrderBy(r => r.Position).Select(r => r.Position + " " + r.Nickname + " " + r.Score).ToArray();
    }

    private static void DieInFirstRun(Scene scene)
    {
        RunTests.StartFirstRun(scene);
        scene.Run("wait 1");
        scene.Run("trigger Knight(Clone) FallTrigger");
        scene.Run("wait 4");
    }

    /// <summary>A first start whose run ends in a death, then the saved session count is set.</summary>
    private void DieInFirstRunThenSkipTo(int sessions, [CallerMemberName] string test = null)
    {
        // Copied into a local so the lambda closes over an int in a compiler-made closure class
        // rather than over this. Isolated.Start re-creates the closure target with its
        // parameterless constructor and copies only primitive and string fields. OnlineTests has
        // neither a parameterless constructor nor fields that would survive that copy.
        var port = _port;
        // The caller's name is forwarded as the test name, so the data folder is the calling
        // test's own. Without it, CallerMemberName would name this helper, and the caller's next
        // Start would not see the saved session count.
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
            // Written inside the run so the value is saved when Run's finally calls
            // PlayerPrefs.Save. The caller's next Start therefore begins with this count.
            GameSettings.GameSessionsAmount.Value = sessions;
        }, test);
    }

    // One test a job

    [Fact]
    public void LeaderboardRanksFacebookFriendsByTheServersHighscores()
    {
        // Seeded directly on the server before the game starts. The expected rows are ordered by
        // these scores: Ann 50, Me 30, Bob 5.
        Post("highscores/set", "{\"FacebookId\":\"f1\",\"Highscore\":50}");
        Post("highscores/set", "{\"FacebookId\":\"f2\",\"Highscore\":5}");
        Post("highscores/set", "{\"FacebookId\":\"me\",\"Highscore\":30}");
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
            scene.Run("call Leaderboard.Show true");
            scene.Run("click _connectButton");
            Assert.Equal(new[] { "1 Ann 50", "2 Me 30", "3 Bob 5" }, Rows());
            // The local best is expected to take the server's 30 for "me" once the leaderboard has
            // connected.
            Assert.Equal(30, GameData.Highscore);
        });
    }

    [Fact]
    public void ProgressSavedOnOneInstallLoadsOnAnother()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
        });
        // After one run that ended in a death, the cloud blob holds a session count of 1 at offset
        // 6 and a positive highscore at offset 2.
        Assert.Equal(1, CloudInt("p1", 6));
        Assert.True(CloudInt("p1", 2) > 0);
        // Deleting the test's folder wipes local saves, so the next Start looks like a second
        // install that finds only the cloud copy.
        Directory.Delete(_game.DataPath, true);
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click _useCloudDataButton");
            scene.Run("click CloudConfirmationDialog/_yesButton");
            Assert.Equal(1, (int)GameSettings.GameSessionsAmount);
            Assert.Equal("p1", GameData.ProgressSynchronization.GameProgressSyncAccountId);
            Assert.Equal(GameData.Highscore.ToString(), GameController.Instance.UIController.BestScore.text);
        });
    }

    [Fact]
    public void SignInToGooglePlayAtFirstStartAndToFacebookWhenAsked()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            Assert.Equal("p1", Social.localUser.id);
            Assert.False(FacebookManager.IsLoggedIn);
            DieInFirstRun(scene);
            scene.Run("call Leaderboard.Show true");
            scene.Run("click _connectButton");
            Assert.True(FacebookManager.IsLoggedIn);
            Assert.Equal("Me", GameSettings.Instance.FacebookPlayerData.Nickname);
        });
        // Same test name, so the same data folder. Static state is reloaded, so the Facebook login
        // must come from saved data.
        _game.Start(scene => Assert.True(FacebookManager.IsLoggedIn));
    }

    [Fact]
    public void NotificationsScheduleTheComeBackAndTheKingsRewardReminders()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            Assert.Contains(ELANManager.Scheduled, n => n.Id == 100004 && n.Delay == 86400 && n.RepeatPeriod == 86400);
            DieInFirstRun(scene);
            scene.Run("call ShopController.ShowShop over");
            scene.Run("call KingsChestWindow.ShowReminderBlock");
            scene.Run("click _reminderYes");
            // Selects each id's scheduled notice in the listed order. Single also fails if an id
            // was scheduled twice.
            Assert.Equal(new long[] { 0, 3600, 86400 }, new[] { 100000, 100001, 100002 }.Select(id => ELANManager.Scheduled.Single(n => n.Id == id).Delay));
            Assert.True(GameSettings.DontAskForNotification);
        });
    }

    [Fact]
    public void RoundEndScreenshotIsSharedFromTheLastMomentsWindow()
    {
        // The game-over screen offers the last moments from the sixth session on.
        DieInFirstRunThenSkipTo(5);
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 4");
            Assert.Single(FramesRecorder.Instance.Frames);
            scene.Run("click _openShareLastMomentsButton");
            scene.Run("click _shareButton");
            var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "share.png"));
            // In a PNG file, the bytes at offset 16 are the image width and height from the IHDR
            // chunk, each four bytes big-endian.
            Assert.Equal(new byte[] { 0, 0, 2, 208, 0, 0, 5, 0 }, png.Skip(16).Take(8));
            Assert.Contains("Design ShareButton 6", GameAnalytics.Events);
        });
    }

    [Fact]
    public void ANewBestAfterTheTenthSessionOpensTheLastMomentsThenTheLeaderboard()
    {
        // Eleven saved sessions put the next run past the tenth session.
        DieInFirstRunThenSkipTo(11);
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            var best = GameData.Highscore;
            // The taps score points during the round, so that Points can exceed the best saved by
            // the earlier run.
            foreach (var line in new[] { "wait 1", "click GoButton", "wait 1", "tap", "wait 1", "tap", "wait 1", "trigger Knight(Clone) FallTrigger", "wait 4" })
                scene.Run(line);
            Assert.True(GameController.Instance.Points > best);
            scene.Run("click NewHighscoreWindow/CloseButton");
            scene.Run("wait 3");
            scene.Run("call ReviveOffer.NoButtonOnClick");
            scene.Run("wait 1");
            Assert.Contains("windows: ShareLastMomentsWindow", Scene.Show());
            Assert.True(UIController.IsGoodRateButtonMoment);
            scene.Run("click ShareLastMomentsWindow/_closeButton");
            scene.Run("wait 1");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Leaderboard>());
        });
    }

    [Fact]
    public void StatisticsRecordTheRoundsProgression()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
            Assert.Contains("Design GameNum 1", GameAnalytics.Events);
            Assert.Contains("Progression Complete Level " + GameController.Instance.Points, GameAnalytics.Events);
        });
    }

    // The server and the Client: ranking, null on failure

    [Fact]
    public void PlayerRankedPastTheRowsLimitTakesTheLastRowWithTheRealPosition()
    {
        Setting("FACEBOOK_FRIENDS", string.Join(",", Enumerable.Range(1, 11).Select(i => "f" + i + ":F" + i)));
        for (var i = 1; i <= 11; i++) Post("highscores/set", "{\"FacebookId\":\"f" + i + "\",\"Highscore\":" + (100 - i) + "}");
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
            scene.Run("call Leaderboard.Show true");
            scene.Run("click _connectButton");
            var rows = Rows();
            Assert.Equal(11, rows.Length);
            Assert.Equal("10 F10 90", rows[9]);
            // Expects the first ten friends in rows 0 to 9, for example F10 with 100 - 10 = 90 at
            // position 10. Row 10 is the player's, with the real position 12, below all eleven
            // friends. F11 (89) at position 11 is therefore not shown.
            Assert.Equal("12 Me " + GameData.Highscore, rows[10]);
        });
    }

    [Fact]
    public void ServerDownLeaderboardShowsTheConnectionProblemAndKeepsTheHighscore()
    {
        // Stopped before the game starts, so the port has no listener and every request from the
        // game fails to connect.
        StopServer();
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
            GameData.Highscore = 12;
            scene.Run("call Leaderboard.Show true");
            scene.Run("click _connectButton");
            Assert.True(Scene.Find("_connectionProblemLabel").activeSelf);
            // With the server unreachable, only one row is left: the entry ending in the local
            // highscore.
            Assert.Single(Rows());
            Assert.Equal(12, GameData.Highscore);
        });
    }

    [Fact]
    public void ServerDownCloudSaveToggleFallsBackOff()
    {
        StopServer();
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click PauseButton");
            scene.Run("click _saveProgressToggle");
            scene.Run("click _saveProgressToggle");
            Assert.False(GameData.ProgressSynchronization.GameProgressIsSyncActivated);
            Assert.False(Scene.Find("_saveProgressToggle").GetComponent<Assets.Scripts.UI.Components.ToggleComponent>().State.Value);
            Assert.False(Assets.Scripts.UI.ProgressSavingSystem.ProgressSavingSystemController.WaitingScreen.activeSelf);
        });
    }

    /// <summary>The progress saving's timeout: 0 stands for a server whose answer comes after it.</summary>
    private static void SyncTimeout(float seconds)
    {
        // Sets a private field on the ProgressSavingManager instance reached through
        // SocialNetworksManager.Instance. Only that manager in the current run is affected,
        // because the next Start reloads it.
        typeof(Assets.Scripts.Services.ProgressSavingSystem.ProgressSavingManager).GetField("_timeout", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(Assets.Scripts.Services.SocialNetworking.SocialNetworksManager.Instance.ProgressSavingManager, seconds);
    }

    [Fact]
    public void ASyncTimedOutStaysFailedWhenTheAnswerComesLate()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click PauseButton");
            scene.Run("click _saveProgressToggle");
            // Set between the two clicks, so only the request sent by the second click runs with
            // the zero timeout.
            SyncTimeout(0f);
            scene.Run("click _saveProgressToggle");
            scene.Run("wait 1");
            Assert.False(GameData.ProgressSynchronization.GameProgressIsSyncActivated);
            Assert.False(Scene.Find("_saveProgressToggle").GetComponent<Assets.Scripts.UI.Components.ToggleComponent>().State.Value);
        });
    }

    // Progress saving: the conflict and mismatch dialogs

    /// <summary>A cloud save as an install of the game writes it (revision 3: highscore at 2, sessions at 6, tower at 10).</summary>
    private void Cloud(string playerId, ushort revision, int highscore, int tower)
    {
        // Forty zero bytes. The fields written below leave the session count at offset 6 as zero.
        var bytes = new byte[40];
        // A ushort writes two bytes, so the int fields start at offset 2.
        BitConverter.GetBytes(revision).CopyTo(bytes, 0);
        BitConverter.GetBytes(highscore).CopyTo(bytes, 2);
        BitConverter.GetBytes(tower).CopyTo(bytes, 10);
        // string.Join writes each byte as a decimal number, giving the JSON number array that
        // CloudInt reads back.
        Post("progress/set", "{\"FacebookId\":\"" + playerId + "\",\"GameProgress\":[" + string.Join(",", bytes) + "]}");
    }

    [Fact]
    public void ConflictKeptOnTheDeviceOverwritesTheCloud()
    {
        // A cloud highscore of 40 against a fresh install's 0 makes the saves differ at startup.
        Cloud("p1", 3, 40, 0);
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click _useDeviceDataButton");
            scene.Run("click DeviceConfirmationDialog/_yesButton");
            Assert.Equal(0, GameData.Highscore);
        });
        // The device's 0 has replaced the cloud's 40, checked straight on the server after the run
        // has ended.
        Assert.Equal(0, CloudInt("p1", 2));
    }

    [Fact]
    public void ConflictKeptOnTheDeviceWhoseSaveTimesOutHidesTheWaitingScreen()
    {
        Cloud("p1", 3, 40, 0);
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            SyncTimeout(0f);
            scene.Run("click _useDeviceDataButton");
            scene.Run("click DeviceConfirmationDialog/_yesButton");
            scene.Run("wait 1");
            Assert.False(Assets.Scripts.UI.ProgressSavingSystem.ProgressSavingSystemController.WaitingScreen.activeSelf);
        });
    }

    [Fact]
    public void ConflictCancelledTurnsSyncOffAndLeavesTheCloud()
    {
        Cloud("p1", 3, 40, 0);
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click DifferenceDialog/_cancelButton");
            Assert.False(GameData.ProgressSynchronization.GameProgressIsSyncActivated);
        });
        // Cancelling leaves the cloud blob as written: 40 at offset 2.
        Assert.Equal(40, CloudInt("p1", 2));
    }

    [Fact]
    public void AnotherAccountsCloudIsTakenThroughTheMismatchDialog()
    {
        Cloud("p2", 3, 40, 0);
        var port = _port;
        _game.Start(scene =>
        {
            // The first run, signed in as p1, creates the local save. The second run signs in as
            // p2, so the local save and the signed-in account differ.
            Online(port);
            scene.Run("wait 1");
        });
        Setting("PLAYER_ID", "p2");
        Setting("PLAYER_NAME", "Second");
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            Assert.Equal("Second", Scene.Find("_userAccountNameLabel").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("Player", Scene.Find("_savedAccountNameLabel").GetComponent<TMPro.TMP_Text>().text);
            scene.Run("click _unlinkProgressButton");
            scene.Run("click _useCloudDataButton");
            scene.Run("click CloudConfirmationDialog/_yesButton");
            Assert.Equal(40, GameData.Highscore);
            Assert.Equal("p2", GameData.ProgressSynchronization.GameProgressSyncAccountId);
        });
    }

    [Fact]
    public void UnlinkingKeepsThisDevicesProgressUnderTheSignedInPlayer()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
        });
        // Read from p1's cloud before switching players. The last assertion expects the same value
        // copied under p2.
        var best = CloudInt("p1", 2);
        Assert.True(best > 0);
        Setting("PLAYER_ID", "p2");
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click _unlinkProgressButton");
            scene.Run("click _useDeviceDataButton");
            scene.Run("wait 1");
            Assert.Equal("p2", GameData.ProgressSynchronization.GameProgressSyncAccountId);
        });
        Assert.Equal(best, CloudInt("p2", 2));
    }

    [Fact]
    public void OldAppsCloudSaveRefundsItsCoinTower()
    {
        // Revision 2 with a tower value of 2 at offset 10. Taking this save is expected to leave
        // 6000 coins and tower level 0.
        Cloud("p1", 2, 40, 2);
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("click _useCloudDataButton");
            scene.Run("click CloudConfirmationDialog/_yesButton");
            Assert.Equal(6000, (int)GameData.Resources.Coins.Value);
            Assert.Equal(0, (int)GameData.Tower.CurrentLevel);
        });
    }

    // Sign-in

    [Fact]
    public void BothLeaderboardsGetTheRunsNewBestScore()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
            // The score reported to Social must be the run's new best, and only one report is
            // expected.
            Assert.Equal(GameData.Highscore, (int)Social.ReportedScores.Single().Value);
            Assert.True(GameData.Highscore > 0);
            scene.Run("call Leaderboard.Show true");
            Assert.EndsWith(" " + GameData.Highscore, Rows().Single());
        });
    }

    [Fact]
    public void ACallbackRoutedToTheUnityThreadByARoutedCallbackRunsToo()
    {
        _game.Start(scene =>
        {
            new GameObject("ThreadRouter").AddComponent<Assets.Scripts.Extentions.ThreadRouter>();
            var ran = false;
            // The outer callback routes an inner one while being routed itself. One frame's wait
            // is expected to run both.
            Assets.Scripts.Extentions.ThreadRouter.RouteCallbackToUnityThread(() => Assets.Scripts.Extentions.ThreadRouter.RouteCallbackToUnityThread(() => ran = true));
            scene.Run("wait 1");
            Assert.True(ran);
        });
    }

    // Notifications

    [Fact]
    public void LockedChestNoticeOnlyForAnUnlockingSlotReplacedAndCancelled()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            var push = Assets.Scripts.PushNotificationsSystem.PushNotifications.Instance;
            Assets.Scripts.UI.LockedChests.ChestPanel.Instance.SetNewChest(Assets.Scripts.UI.LockedChests.LockedChestRarity.Epic, null);
            GameData.LockedChests.SetUnlockDateTime(0, DateTime.Now.AddSeconds(7200));
            // Called while the slot is not yet unlocking, so no notice with id 100005 may be
            // scheduled.
            push.ScheduleLockedChestNotification(0);
            Assert.DoesNotContain(ELANManager.Scheduled, n => n.Id == 100005);
            GameData.LockedChests.GetChestSlotState(0).Value = Assets.Scripts.UI.LockedChests.ChestSlot.SlotState.UnlockInProgress;
            push.ScheduleLockedChestNotification(0);
            // Scheduling twice must leave a single notice, which Single below checks.
            push.ScheduleLockedChestNotification(0);
            var notice = ELANManager.Scheduled.Single(n => n.Id == 100005);
            Assert.Equal("Your epic chest has been unlocked!", notice.Message);
            // Equals the 7200 seconds to the unlock time set on slot 0 above.
            Assert.Equal(7200, notice.Delay);
            push.CancelNotification(Assets.Scripts.PushNotificationsSystem.PushNotificationId.LockedChestUnlocked);
            Assert.DoesNotContain(ELANManager.Scheduled, n => n.Id == 100005);
        });
    }

    [Fact]
    public void OldKingsChestWindowPostsTheReminderFromTheSecondChestOn()
    {
        var port = _port;
        _game.Start(scene =>
        {
            // A player past the fourth session and today's intro: the fifth game over shows the king's banner.
            GameSettings.GameSessionsAmount.Value = 4;
            // DateTime.ToString uses the current culture. PlayerPrefs are saved in Run's finally,
            // so the second Start reads both values.
            UnityEngine.PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddDays(1).ToString());
        });
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 6");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 4");
            scene.Run("call UIController.ShowKingsChestWindow");
            scene.Run("call UIController.OpenKingChest");
            scene.Run("wait 3");
            // The first chest opening posts nothing. Only the second opening is expected to post
            // the reminder.
            Assert.Empty(OneSignal.PostedNotifications);
            scene.Run("call UIController.ShowKingsChestWindow");
            scene.Run("call UIController.OpenKingChest");
            scene.Run("wait 3");
            var posted = OneSignal.PostedNotifications.Single();
            // The posted notification is a dictionary. Its "contents" maps language codes to text,
            // and "include_player_ids" must hold exactly one non-null id.
            Assert.Equal("King has sent you a reward for your bravery!", ((System.Collections.Generic.Dictionary<string, string>)posted["contents"])["en"]);
            Assert.NotNull(((System.Collections.Generic.List<string>)posted["include_player_ids"]).Single());
        });
    }

    // Screenshots and sharing

    [Fact]
    public void TakeAndShareKeepsOnlyTheNewShotAndHidesTheWatermark()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            DieInFirstRun(scene);
            scene.Run("call SharingManager.TakeAndShareScreenshot");
            scene.Run("call SharingManager.TakeAndShareScreenshot");
            // Two shots taken, one frame kept: the second shot replaces the first.
            Assert.Single(FramesRecorder.Instance.Frames);
            Assert.False(Resources.FindObjectsOfTypeAll<GameObject>().Single(go => go.name == "_watermark").activeSelf);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "share.png")));
            // Both shares are counted, even though only one frame is kept.
            Assert.Equal(2, GameAnalytics.Events.Count(e => e.StartsWith("Design ShareButton")));
        });
    }

    [Fact]
    public void OldNewHighscoreWindowSharesTheRoundsScreenshot()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 1");
            scene.Run("trigger Knight(Clone) TutorialEnd");
            scene.Run("wait 2");
            GameController.Instance.GameOver();
            scene.Run("wait 2");
            scene.Run("call GameController.Share");
            Assert.True(GameController.Instance.UIController.NewHighscoreWindow.gameObject.activeSelf);
            scene.Run("call GameController.ShareMedia");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "share.png")));
        });
    }

    // Statistics

    [Fact]
    public void WatchedAdsAreReportedAtMilestonesOnly()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            scene.Run("wait 6");
            GameController.Instance.UIController.ShowRewardedAd("gold");
            scene.Run("wait 3");
            GameController.Instance.UIController.ShowRewardedAd("gold");
            scene.Run("wait 1");
            Assert.Equal(2, (int)GameSettings.AdsCompleted);
            // Two completed ads give a count of 2, but only the milestone event for the first one
            // is reported.
            Assert.Equal(new[] { "Design AdsCompleted_1" }, GameAnalytics.Events.Where(e => e.StartsWith("Design AdsCompleted")));
        });
    }

    [Fact]
    public void KingsChestRewardIsAGiftSourceAndAPaidArmorABusinessEvent()
    {
        var port = _port;
        _game.Start(scene =>
        {
            Online(port);
            Resources.FindObjectsOfTypeAll<Assets.Scripts.UI.Windows.RewardWindows.KingsChestWindow>().Single().Show();
            scene.Run("wait 2");
            Assert.Contains("Resource Source Coins " + GameSettings.KingsChestStartCoinsReward + " Gift Coins", GameAnalytics.Events);
            // A static flag on UnityPurchasing. It cannot leak into other tests, because each
            // Start reloads the assembly that holds it.
            UnityEngine.Purchasing.UnityPurchasing.PaymentsSucceed = true;
            Purchaser.Instance.BuyProductId("lord_armor");
            Assert.Contains("Business USD 1 Armor lord_armor cart", GameAnalytics.Events);
        });
    }
}
