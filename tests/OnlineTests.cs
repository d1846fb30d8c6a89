using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Facebook.Unity;
using Normeno.SDK.Argo.Execute;
using UnityEngine;
using Xunit;

/// <summary>
/// The online services on the stand-in network: Facebook, the cloud profile, purchases, game
/// services, ads, analytics, the feed share and the download.
/// </summary>
public class OnlineTests
{
    [Fact]
    public void AFacebookLoginFromTheTitleStoresTheUserAndAppliesTheCloudProfileOnce()
    {
        Harness game = new Harness(online: true);
        // The server copy is changed before the login so the test can see it arrive: a balance of
        // 9 instead of the starting 3, and the music turned fully down.
        EditServerProfile(game, profile => { profile["balance"] = 9; profile["musicVolume"] = 0; });
        string emailAtSync = null;
        // Records the email field at the moment the sync message goes out; the test expects a
        // different value there than the address stored afterwards, so the sync is sent before the
        // Facebook details are written into the profile.
        game.Messages.Subscribe(GameMessageConfig.ARGO_SYNC_FB_USER, data => emailAtSync = game.Config.playerProfile.facebook_email);
        List<object> ready = game.Watch(GameMessageConfig.ARGO_USER_READY);

        string log = game.Run("tap facebookButton", "wait 1");

        Assert.Equal("100000000000001", emailAtSync);
        Assert.Contains("[Cognito] login graph.facebook.com", log);
        Assert.NotEmpty(ready);
        // Every ready message sent during the login must report an authenticated user.
        Assert.All(ready, authenticated => Assert.True((bool)authenticated));
        PlayerProfileJSON profile = game.Config.playerProfile;
        Assert.Equal("sam.local@example.com", profile.facebook_email);
        Assert.Equal(new[] { "Sam", "18", "24" }, new[] { profile.facebook.first_name, profile.facebook.age_min, profile.facebook.age_max });
        Assert.Equal("sam.local@example.com", game.SavedProfile.facebook_email);
        Assert.Equal(9, profile.balance);
        Assert.Equal(9, game.Controller<CurrencyController>("_currencyController").Balance);
        // A musicVolume of 0 from the server is expected to set the mixer's MusicVolume parameter
        // to -144.
        Host.EntryPoint.mixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(-144f, music);
        string shown = game.Run("show");
        // One clone each of the top bar and of the wipe transition shows that applying the cloud
        // profile did not build them a second time.
        Assert.Equal(1, Count(shown, "TopBar(Clone)"));
        Assert.Contains("hints \"9\"", shown);
        Assert.Equal(1, Count(shown, "TransitionCharacterWipe(Clone)"));
        game.AssertNoException();
    }

    [Fact]
    public void AFailedLoginResetsTheAuthAndSyncsAnonymously()
    {
        Harness game = new Harness(online: true);
        List<object> failed = game.Watch(GameMessageConfig.FB_LOGIN_FAIL);
        List<object> ready = game.Watch(GameMessageConfig.ARGO_USER_READY);
        StandInFacebook.CancelNextLogin();

        string log = game.Run("tap facebookButton", "wait 1");

        Assert.Single(failed);
        Assert.Contains("[Facebook] login cancelled", log);
        Assert.DoesNotContain("[Cognito] login graph.facebook.com", log);
        Assert.NotEmpty(ready);
        // The sync still happens anonymously: each ready message reports false and no email is
        // stored.
        Assert.All(ready, authenticated => Assert.False((bool)authenticated));
        Assert.True(string.IsNullOrEmpty(game.Config.playerProfile.facebook_email));
        game.AssertNoException();

        string offline = new Harness().Run("tap facebookButton", "show");
        Assert.Contains("[Facebook] login failed", offline);
        Assert.DoesNotContain("logged in", offline);
        Assert.Contains("messageText \"Facebook login failed. Please try again.\"", offline);
    }

    [Fact]
    public void ALogoutClearsTheFacebookDataSavesAndReportsUnauthenticated()
    {
        Harness game = new Harness(online: true);
        game.Run("tap facebookButton", "wait 1");
        // A currency change makes the game save to the server; the server file then holding the
        // login's email shows the linked profile arrived before the logout.
        game.Messages.Send(GameMessageConfig.ADD_CURRENCY, 1);
        game.Run("wait 1");
        Assert.Contains("sam.local", File.ReadAllText(ServerProfile(game)));
        List<object> ready = game.Watch(GameMessageConfig.ARGO_USER_READY);

        game.Messages.Send(GameMessageConfig.FB_LOGOUT, null);
        string log = game.Run("wait 1");

        // The first ready message after the logout reports false.
        Assert.Equal(false, ready[0]);
        Assert.Contains("[Facebook] logged out", log);
        Assert.Null(game.Config.playerProfile.facebook.id);
        Assert.Equal(string.Empty, game.Config.playerProfile.facebook_email);
        Assert.Equal(string.Empty, game.SavedProfile.facebook_email);
        // The balance survives the logout: 3 at start plus the 1 added above gives 4.
        Assert.Equal(4, game.Config.playerProfile.balance);
        game.AssertNoException();
    }

    [Fact]
    public void ACurrencyChangeIsSavedToTheServerWithItsSaveTime()
    {
        Harness game = new Harness(online: true);
        List<object> saved = game.Watch(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE_COMPLETE);

        game.Messages.Send(GameMessageConfig.ADD_CURRENCY, 2);
        game.Run("wait 1");

        Assert.Single(saved);
        // Trace: the profile starts at 3 and ADD_CURRENCY adds 2, so after one save the server
        // file holds 5.
        Assert.Equal(5, (int)JsonNode.Parse(File.ReadAllText(ServerProfile(game)))["balance"]);
        // The locally saved profile carries the same save time the profile loader recorded for its
        // last server save.
        Assert.Equal(Argo().PlayerProfLoader.LastProfileSaveTS, game.SavedProfile.mostRecentSaveTS);
    }

    [Fact]
    public void FinishingTheLastPackOfALevelReportsItsAchievementAndSavesTheSticker()
    {
        Harness game = new Harness(online: true);
        // Finishing Farm's last sticker completes level 1, which the log must show as a 100%
        // achievement report plus its analytics event, while the server copy must list the
        // finished sticker.
        FinishLevelOne(game);

        Assert.Contains("[GameServices] achievement ACHIEVEMENT_ID_THE_FARMER 100%", game.Output);
        Assert.Contains("[Firebase] event unlock_achievement achievement_id=ACHIEVEMENT_ID_THE_FARMER", game.Output);
        Assert.Contains("farm_hay_bale", File.ReadAllText(ServerProfile(game)));
        game.AssertNoException();
    }

    [Fact]
    public void AnalyticsMessagesReachBothProvidersAndAPurchaseReachesFacebook()
    {
        Harness game = new Harness(online: true);
        // Both lines come from start-up alone, before any command runs.
        Assert.Contains("[AppsFlyer] app launch", game.Output);
        Assert.Contains("[MobileAnalytics] event Screen name=TitleScreen", game.Output);

        string log = game.Run("tap facebookButton", "wait 1");
        StartFarm(game);
        // These two messages stand for a hint spent on the game screen and a completed store
        // purchase; each is checked below in the analytics log, the purchase also as a Facebook
        // purchase event.
        game.Messages.Send(GameMessageConfig.REQUEST_SPEND_CURRENCY, 1);
        game.Messages.Send(GameMessageConfig.IAP_PURCHASE_SUCCESS, new Anal.PurchaseData
        {
            itemUniqueID = "hints_10", itemIndividualPrice = "0.99", transactionRevenue = "0.99", transactionCurrencyCode = "USD"
        });
        log += game.Run("wait 1");

        Assert.Contains("[MobileAnalytics] event title_screen category=title_screen action=facebook_login_success label=login", log);
        Assert.Contains("[Firebase] event user_login platform=facebook screen_name=title_screen", log);
        Assert.Contains("[Firebase] event spend_virtual_currency item_name=hint virtual_currency_name=hint value=1 screen_name=game_screen", log);
        Assert.Contains("[AppsFlyer] event af_purchase af_currency=USD af_revenue=0.99 af_content_id=hints_10", log);
        Assert.Contains("[MobileAnalytics] event Transaction", log);
        Assert.Contains("[Facebook] purchase 0.99 USD productID=hints_10", log);
    }

    [Fact]
    public void AFeedShareLogsInFirstAndThenSharesTheSticker()
    {
        Harness game = new Harness(online: true);

        // With no user logged in, the first share request only logs in; the second, sent after
        // that, does the share and its analytics event.
        game.Messages.Send(GameMessageConfig.FB_NEWSFEED_SHARE, "cow");
        string first = game.Run("wait 1");
        game.Messages.Send(GameMessageConfig.FB_NEWSFEED_SHARE, "cow");
        string second = game.Run("wait 1");

        Assert.Contains("[Facebook] logged in", first);
        Assert.DoesNotContain("feed share", first);
        Assert.Contains("[Facebook] feed share", second);
        Assert.Contains("[Firebase] event share platform=facebook content_type=newsfeed sticker_name=cow", second);
    }

    [Fact]
    public void TheWebAssetIsDownloadedIntoTheDataFolder()
    {
        Harness game = new Harness(online: true);

        byte[] asset = File.ReadAllBytes(Path.Combine(Harness.NetFolder, "misc-assets.example", "silhouwhat", "unityanimals"));
        Assert.Equal(asset, File.ReadAllBytes(Path.Combine(game.DataFolder, "unityanimals")));

        // Restart() runs offline, so the download fails, yet the file from the first run is left
        // as it was.
        Assert.Contains("Download failed", game.Restart().Output);
        Assert.Equal(asset, File.ReadAllBytes(Path.Combine(game.DataFolder, "unityanimals")));
    }

    // The rules and error paths these jobs rest on

    [Fact]
    public void ALoginAfterPlayHasStartedStoresTheUserWithoutReloadingTheProfile()
    {
        Harness game = new Harness(online: true);
        StartFarm(game);
        // Edited after play has started: if the login reloaded the server profile the balance
        // would become 9, but it must stay at the starting 3 and no getUserData call may be
        // logged.
        EditServerProfile(game, profile => profile["balance"] = 9);
        List<object> ready = game.Watch(GameMessageConfig.ARGO_USER_READY);

        game.Messages.Send(GameMessageConfig.FB_LOGIN, null);
        string log = game.Run("wait 1");

        Assert.Equal(true, ready[0]);
        Assert.Equal("Sam", game.Config.playerProfile.facebook.first_name);
        Assert.DoesNotContain("getUserData", log);
        Assert.Equal(3, game.Config.playerProfile.balance);
    }

    [Fact]
    public void AServerErrorAnswerEndsInTheFailedMessageAndLeavesProfileAndServerTimeAlone()
    {
        Harness game = new Harness(online: true);
        PlayerProfileJSON before = game.Config.playerProfile;
        // An answer that is not JSON must end in exactly one ARGO_LOAD_PLAYER_PROFILE_FAILED, with
        // the very same profile object kept and the server time estimate still within a minute of
        // the local clock.
        File.WriteAllText(ServerProfile(game), "not json");
        List<object> failed = game.Watch(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_FAILED);

        game.Messages.Send(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE, null);
        game.Run("wait 1");

        Assert.Single(failed);
        Assert.Same(before, game.Config.playerProfile);
        Assert.InRange(Argo().ServerTime.EstimatedTime, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
    }

    [Fact]
    public void PurchasesAreIgnoredUntilTheFirstCloudSaveSucceeds()
    {
        string data = Directory.CreateTempSubdirectory("game-test-").FullName;
        // A plain file named server takes the place of the server's folder, so saves fail from
        // start-up: the receipt validator is not ready, no first successful save time is set and a
        // purchase request prints nothing.
        File.WriteAllText(Path.Combine(data, "server"), "in the way of the server's folder");
        Harness game = new Harness(online: true, dataFolder: data);

        Assert.False(Argo().Validator.IsReady);
        Assert.Equal(0, game.Config.playerProfile.firstSuccessfulSaveTS);
        game.Messages.Send(GameMessageConfig.IAP_PURCHASE_REQUEST, "hints_10");
        Assert.DoesNotContain("[IAP] purchase", game.Run("wait 1"));

        File.Delete(Path.Combine(data, "server"));
        game.Messages.Send(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE, null);
        game.Run("wait 1");
        game.Messages.Send(GameMessageConfig.IAP_PURCHASE_REQUEST, "hints_10");

        Assert.True(game.Config.playerProfile.firstSuccessfulSaveTS > 0);
        Assert.Contains("[IAP] purchase hints_10 declined", game.Run("wait 1"));
    }

    [Fact]
    public void AReceiptIsCheckedForItsOwnStoreAndAnErrorReplySettlesItAsInvalid()
    {
        ServerReplies server = new ServerReplies();
        // The Platform, profile loader and receipt validator are wired by hand around
        // ServerReplies, so each server call waits until the test answers it with Reply.
        Normeno.SDK.Argo.Platform platform = new Normeno.SDK.Argo.Platform(new Normeno.SDK.Argo.Config { dynamoDbPrefix = "game", qualifier = "test" });
        platform.Execute = new ExecuteFacade(server);
        PlayerProfileLoader loader = new PlayerProfileLoader("userData");
        loader.SetPlatform(platform);
        ReceiptValidator validator = new ReceiptValidator(ExecuteFacade.VALIDATE_RECEIPT);
        validator.SetPlatform(platform);
        validator.SetProfLoader(loader);
        List<bool> results = new List<bool>();
        validator.OnValidationResponse += (valid, receipt) => results.Add(valid);
        // A first successful save, answered with ts 1, is made before any receipt, since the
        // purchase test above shows the validator is not ready without one.
        loader.SaveProfile(new PlayerProfileJSON());
        server.Reply(ExecuteFacade.SAVE_USER_DATA, "{\"saved\":{\"Item\":{}},\"ts\":1}");

        validator.ValidateMe("{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":\"p\"}");
        // A reply carrying errorMessage settles the GooglePlay receipt as invalid, and the
        // validator is ready again for the next receipt.
        server.Reply(ExecuteFacade.VALIDATE_RECEIPT, "{\"errorMessage\":\"Task timed out\"}");
        Assert.Equal(new[] { false }, results);
        Assert.True(validator.IsReady);

        validator.ValidateMe("{\"Store\":\"AppleAppStore\",\"TransactionID\":\"t2\",\"Payload\":\"p\"}");
        // The request for an App Store receipt names its store type as ios.
        Assert.Contains("\"type\":\"ios\"", server.LastPayload);
        // A valid message whose in_app list holds the receipt's own transaction id, t2, is
        // reported as valid.
        server.Reply(ExecuteFacade.VALIDATE_RECEIPT, "{\"message\":\"Receipt is valid\",\"receipt\":{\"download_id\":80136524858519,\"in_app\":[{\"transaction_id\":\"t2\"}]}}");
        Assert.Equal(new[] { false, true }, results);
    }

    [Fact]
    public void AFailedAdRequestIsLoggedUnderItsRewardedOrInterstitialName()
    {
        StandIn.Reset();
        MessageManager messages = new MessageManager(AbstractMessageConfig<GameMessageConfig>.GetMessages());
        new AdController(messages, new AppConfig(), true);
        List<string> events = new List<string>();
        // Each gameplay analytics event is kept as its category and action joined by a space.
        messages.Subscribe(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, data => events.Add(((Anal.EventData)data).eventCategory + " " + ((Anal.EventData)data).eventAction));

        messages.Send(GameMessageConfig.ADS_REQUEST_REWARDED_VIDEO, "shop_rewarded");
        messages.Send(GameMessageConfig.ADS_REQUEST_INTERSTITIAL, "level_end");
        // StandIn.Frame runs one frame, after which both requests have failed; the action is
        // rewarded_ad_ or interstitial_ plus the placement plus _failed, so shop_rewarded gives
        // rewarded_ad_shop_rewarded_failed.
        StandIn.Frame();

        Assert.Equal(new[] { "AdRequestFailure rewarded_ad_shop_rewarded_failed", "AdRequestFailure interstitial_level_end_failed" }, events);
    }

    // Helpers

    /// <summary>The game's server functions, answered by the test.</summary>
    private class ServerReplies : IExecuteAdapter
    {
        public event ResponseSuccess OnResponseSuccess;
        /// <summary>
        /// Failures are never raised: handlers added here are dropped.
        /// </summary>
        public event ResponseFailure OnResponseFailure { add { } remove { } }
        public string LastPayload;

        /// <summary>
        /// Only records the payload; nothing answers until the test calls Reply.
        /// </summary>
        public void call(string method, string payloadJson = "{}")
        {
            LastPayload = payloadJson;
        }

        public void Reply(string method, string response)
        {
            // Runs the handlers the ExecuteFacade attached, as the server's answer to the named
            // function; the "game-test-" prefix repeats the dynamoDbPrefix and qualifier the test
            // gives the Platform.
            OnResponseSuccess("game-test-" + method, response);
        }
    }

    private static int Count(string text, string part)
    {
        // Counts non-overlapping occurrences: "a X b X" split on "X" gives three pieces, so 2.
        return text.Split(part).Length - 1;
    }

    private static Argo Argo()
    {
        // Reads the plugin container of the host's current entry point, so after a new Harness or
        // Restart it refers to the latest game.
        return Host.EntryPoint.pluginContainer.argo;
    }

    private static string ServerProfile(Harness game)
    {
        return Path.Combine(game.DataFolder, "server", "userData.json");
    }

    /// <summary>
    /// Rewrites the whole server file; the game sees the edit only when it next reads the server
    /// profile, as the login from the title does.
    /// </summary>
    private static void EditServerProfile(Harness game, Action<JsonNode> edit)
    {
        JsonNode profile = JsonNode.Parse(File.ReadAllText(ServerProfile(game)));
        edit(profile);
        File.WriteAllText(ServerProfile(game), profile.ToJsonString());
    }

    private static void StartFarm(Harness game)
    {
        // Starts a Farm game directly with the first configured level, skipping the screens.
        game.Messages.Send(GameMessageConfig.GAME_START, new GameStartData { packName = "Farm", levelData = game.Config.gameConfig.levels[0] });
    }

    /// <summary>
    /// Plays the last sticker of Farm, the one pack of level 1 not yet done, as the play screens
    /// would drive GameController.
    /// </summary>
    private static void FinishLevelOne(Harness game)
    {
        // Marking Food and Toys done and setting Farm's index to 3, its fourth and last sticker,
        // leaves one sticker before level 1 is finished.
        game.Config.GetCompletionJSONFromPackName("Food").packAlreadyCompleted = true;
        game.Config.GetCompletionJSONFromPackName("Toys").packAlreadyCompleted = true;
        game.Config.GetCompletionJSONFromPackName("Farm").currentSilhouwhatIndex = 3;
        MessageManager messages = game.Messages;
        StartFarm(game);
        // Then the play screens' messages in their order: pick the blue ball, fire it at 540,1100,
        // the point where PlayTests' drags release on the sticker, wait, then end the correct
        // guess and continue.
        messages.Send(GameMessageConfig.PAINTBALL_SELECTED, "blue");
        messages.Send(GameMessageConfig.FIRE_PAINTBALL, new Vector3(540f, 1100f, 0f));
        game.Run("wait 1");
        messages.Send(GameMessageConfig.CORRECT_GUESS_ANIMATION_COMPLETE, null);
        messages.Send(GameMessageConfig.GAME_FINISH_SILHOUWHAT, null);
        messages.Send(GameMessageConfig.GAME_CONTINUE, null);
        game.Run("wait 1");
    }
}
