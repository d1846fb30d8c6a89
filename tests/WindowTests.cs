/*
 * Checks the windows opened from the title screen or by messages sent through game.Messages. Run
 * commands drive them: tap, down/move/up drags, wait, key and show. Assertions read the text tree,
 * the saved profile, the host's audio mixer and components found with StandIn.Find. The helpers
 * read a mixer float, fetch a component by scene path, and add star progress to the Farm pack in
 * the loaded config. Several tests restart over the same data to check that volumes, balance, ad
 * timestamps and the player ID persist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The windows: settings, shop, hints reward, rate-us, popups, sticker close-up and the debug
/// console, from the title screen's top bar or through the messages the play screens send.
/// </summary>
public class WindowTests
{
    /// <summary>
    /// Reads an exposed mixer parameter; the bool that GetFloat returns is discarded, so only the
    /// out value is compared.
    /// </summary>
    private static float Mixer(string name)
    {
        float value;
        Host.EntryPoint.mixer.GetFloat(name, out value);
        return value;
    }

    /// <summary>
    /// Finds a scene object by path and returns one of its components, so tests can assert render
    /// state such as enabled or material values.
    /// </summary>
    private static T Window<T>(string path) where T : Component
    {
        return StandIn.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Appends a progress entry with the given star count to the Farm pack's completion in memory.
    /// Call it before opening a view that reads it.
    /// </summary>
    private static void AddProgress(Harness game, string sticker, int stars)
    {
        game.Config.GetCompletionJSONFromPackName("Farm").silhouwhatProgress.Add(new SilhouwhatProgressJSON { name = sticker, completion = stars });
    }

    [Fact]
    public void A_TheSettingsSlidersSetTheMixerAndKeepTheVolumesAfterARestart()
    {
        Harness game = new Harness();
        // The drags end at screen points that must leave music at 0.25 and sfx at 0.75.
        game.Run("tap settingsButton", "down musicSlider/Slider", "move 390 1400", "up", "down sfxSlider/Slider", "move 690 1220", "up");

        // The mixer holds decibels, 20·log10 of the linear value: 0.25 gives about -12.041 and
        // 0.75 about -2.499. The profile keeps the linear values. The last argument compares to
        // three decimal places.
        Assert.Equal(20f * Mathf.Log10(0.25f), Mixer("MusicVolume"), 3);
        Assert.Equal(20f * Mathf.Log10(0.75f), Mixer("SFXVolume"), 3);
        Assert.Equal(0.25f, game.SavedProfile.musicVolume, 3);
        Assert.Equal(0.75f, game.SavedProfile.sfxVolume, 3);

        Harness second = game.Restart();
        // The mixer already carries the saved music volume after restart, before settings is
        // reopened.
        Assert.Equal(20f * Mathf.Log10(0.25f), Mixer("MusicVolume"), 3);
        Assert.Contains("descriptionText \"Music: 0.25\"", second.Run("tap settingsButton", "show"));
        second.AssertNoException();
    }

    [Fact]
    public void B_TheShopListsNoProductOfflineAndOnlineFailsThePurchaseAndPaysTheAd()
    {
        string offline = new Harness().Run("tap shopButton", "show");
        // Splitting on a string gives one more part than matches, so five parts means four "No
        // Product" texts.
        Assert.Equal(5, offline.Split("Text \"No Product\"").Length);
        Assert.Contains("iap4Button [button] (disabled)", offline);

        Harness game = new Harness(online: true);
        string shown = game.Run("tap shopButton", "show");
        Assert.Contains("iap1Text \"10 Hints\"", shown);
        Assert.Contains("iap4Price \"$7.99\"", shown);
        Assert.Contains("rewardedAdText \"Get Free Hints!\"", shown);

        // The failed purchase leaves the starting balance of 3, the same count the title screen
        // shows.
        Assert.Contains("titleText \"PURCHASE FAILED\"", game.Run("tap iap2Button", "show"));
        Assert.Equal(3, game.Config.playerProfile.balance);

        // Confirm closes the failure popup first. The ad then pays 3, taking the balance from 3 to
        // 6, stamps lastAdViewTS within the last minute and counts one rewarded view.
        game.Run("tap confirmButton", "tap rewardedAdButton", "wait 1");
        PlayerProfileJSON saved = game.SavedProfile;
        Assert.Equal(6, saved.balance);
        Assert.True(saved.lastAdViewTS > DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60);
        Assert.Equal(1, saved.userData.completedRewardedCount);
        // "00:04:5" matches any countdown from 00:04:50 to 00:04:59, so the check holds whatever
        // second the waits end on.
        Assert.Contains("Reward Available in\n00:04:5", game.Run("wait 1", "show"));
        game.AssertNoException();

        Harness second = game.Restart(online: true);
        // After restart the countdown still shows and tapping the ad again leaves 6, so the saved
        // ad time blocks a second reward.
        Assert.Contains("Reward Available in\n00:04:5", second.Run("tap shopButton", "wait 1", "tap rewardedAdButton", "wait 1", "show"));
        Assert.Equal(6, second.Config.playerProfile.balance);
    }

    [Fact]
    public void C_FinishingAPackOffersTheHintsRewardThatContinueCreditsAndTheAdMultiplies()
    {
        Harness game = new Harness(online: true);

        // The window offers the 5 hints with the ad button disabled at first; Continue adds them,
        // 3 + 5 = 8.
        game.Messages.Send(GameMessageConfig.GAME_END, 5);
        string shown = game.Run("show");
        Assert.Contains("hintAmountText \"5\"", shown);
        Assert.Contains("RewardedAdButton [button] (disabled)", shown);
        game.Run("tap ContinueButton");
        Assert.Equal(8, game.Config.playerProfile.balance);

        game.Messages.Send(GameMessageConfig.GAME_END, 5);
        // The second wait lets the ad button enable. Watching the ad pays twice the 5 on offer, 8
        // + 10 = 18, and closes the window.
        shown = game.Run("wait 1", "tap RewardedAdButton", "wait 1", "show");
        Assert.Equal(18, game.Config.playerProfile.balance);
        Assert.DoesNotContain("HintsReward", shown);
        game.AssertNoException();
    }

    [Fact]
    public void AReplayThatEarnsNoHintsOffersNoHintsReward()
    {
        Harness game = new Harness();
        game.Messages.Send(GameMessageConfig.GAME_END, 0);
        Assert.DoesNotContain("HintsReward", game.Run("show"));
    }

    [Fact]
    public void D_TheRateUsPromptAppearsOnceAfterEnoughStickersAndRecordsTheAnswer()
    {
        Harness game = new Harness();
        List<object> rate = game.Watch(GameMessageConfig.NATIVE_VIEW_RATE_APP);
        // Five completed stickers before returning to the menu is enough for the prompt. Answering
        // yes logs the prompt and choice, sends one rate-app message and saves hasRatedGame.
        game.Config.playerProfile.overallCompletedStickers = 5;

        game.Messages.Send(GameMessageConfig.GAME_QUIT_TO_MENU, true);
        string log = game.Run("show", "tap yesButton");
        Assert.Contains("RateUs(Clone)", log);
        Assert.Contains("love_prompt", log);
        Assert.Contains("choice=yes", log);
        Assert.Single(rate);
        Assert.True(game.SavedProfile.hasRatedGame);

        // Once the prompt has been answered, another return to the menu shows no prompt.
        game.Messages.Send(GameMessageConfig.GAME_QUIT_TO_MENU, true);
        Assert.DoesNotContain("RateUs", game.Run("show"));
        game.AssertNoException();
    }

    [Fact]
    public void E_TheStickerCloseupShowsTheStickerAndPlaysItsCategory()
    {
        Harness game = new Harness();
        List<object> starts = game.Watch(GameMessageConfig.GAME_START);
        // Index 1 in the Farm pack is farm_pig. Its three stars enable star3 and set _GoldAmount
        // to 1.
        AddProgress(game, "farm_pig", 3);

        game.Messages.Send(GameMessageConfig.SHOW_POPUP, new GameSummary { packName = "Farm", silhouwhatIndex = 1 });
        string shown = game.Run("show");
        Assert.Contains("titleText \"pig\"", shown);
        Assert.Contains("silhouwhatImage [farm_pig]", shown);
        Assert.True(Window<Image>("star3").enabled);
        Assert.Equal(1f, Window<Image>("silhouwhatImage").material.GetFloat("_GoldAmount"));

        // Play closes the closeup and sends one GAME_START for the pack's "Level 1".
        Assert.DoesNotContain("StickerCloseup", game.Run("tap playCategoryButton", "show"));
        GameStartData start = (GameStartData)Assert.Single(starts);
        Assert.Equal("Farm", start.packName);
        Assert.Equal("Level 1", start.levelData.levelName);
        game.AssertNoException();
    }

    [Fact]
    public void F_TheConsoleAddsAndClearsHintsDeletesProgressAndSetsTheMasterVolume()
    {
        Harness game = new Harness();
        AddProgress(game, "farm_cow", 2);

        // From the starting 3, addHints gives 13 and clearHints gives 0.
        Assert.Contains("hints \"13\"", game.Run("tap addHints", "show"));
        Assert.Contains("hints \"0\"", game.Run("tap clearHints", "show"));
        // The drag leaves master volume at 0.5, about -6.021 dB in the mixer.
        game.Run("tap deleteProgress", "down masterVolume/Slider", "move 540 140", "up");

        PlayerProfileJSON saved = game.SavedProfile;
        Assert.Equal(0, saved.balance);
        Assert.Empty(saved.packCompletion);
        Assert.Empty(saved.unlockedLevelIndexes);
        Assert.Equal(0.5f, saved.masterVolume, 3);
        Assert.Equal(20f * Mathf.Log10(0.5f), Mixer("MasterVolume"), 3);
        game.AssertNoException();
        // The player ID survives deleting progress and a restart.
        Assert.Equal(saved.playerID, game.Restart().Config.playerProfile.playerID);
    }

    [Fact]
    public void WindowsOverTheGameScreenPauseAndFilterTheMusicUntilTheLastOneCloses()
    {
        Harness game = new Harness();
        List<object> pauses = game.Watch(GameMessageConfig.GAME_PAUSE);
        List<object> resumes = game.Watch(GameMessageConfig.GAME_RESUME);
        AudioLowPassFilter filter = StandIn.Find("Music").GetComponent<AudioLowPassFilter>();

        // Settings opened over the title screen sends no pause.
        game.Run("tap settingsButton", "tap closeButton");
        Assert.Empty(pauses);

        // After logging GameScreen as the current screen, windows count as over the game. Settings
        // then shop send a single pause and enable the music low-pass filter.
        game.Messages.Send(GameMessageConfig.ANALYTICS_LOG_SCREEN, new Anal.ScreenData { currentScreenName = "GameScreen" });
        game.Run("tap settingsButton");
        game.Messages.Send(GameMessageConfig.SHOW_SHOP, "gameplay");
        Assert.Single(pauses);
        Assert.True(filter.enabled);

        // Closing the shop leaves settings open, so nothing resumes. Only closing the last window
        // sends one resume and turns the filter off.
        game.Run("tap Shop(Clone)/closeButton");
        Assert.Empty(resumes);
        game.Run("tap closeButton");
        Assert.Single(resumes);
        Assert.False(filter.enabled);
    }

    [Fact]
    public void TheStarterOfferIsStampedOnceShownInTheHudAndCountsItsDaysInTheShop()
    {
        Harness game = new Harness(online: true);
        PlayerProfileJSON profile = game.Config.playerProfile;
        // An offer stamped four days (345600 s) ago leaves the shop with its usual MostPopularTag.
        profile.NBInitialOfferTS = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 4 * 86400;
        Assert.Contains("MostPopularTag", game.Run("tap shopButton", "show"));
        game.Run("tap Shop(Clone)/closeButton");

        // With no stamp, zero balance and 11 completions, the return to the menu stamps a new
        // offer time within the last minute.
        profile.NBInitialOfferTS = 0;
        profile.balance = 0;
        profile.overallCompleteCount = 11;
        game.Messages.Send(GameMessageConfig.GAME_QUIT_TO_MENU, true);
        Assert.True(game.SavedProfile.NBInitialOfferTS > DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60);

        // The new offer tags the shop button and counts "3 Days Left!". The substring from the
        // last shop clone limits the MostPopularTag check to the shop opened after the stamp.
        string shown = game.Run("show", "tap shopButton", "show");
        Assert.Contains("shopButtonOfferTag", shown);
        Assert.Contains("Text \"3 Days\nLeft!\"", shown);
        Assert.DoesNotContain("MostPopularTag", shown.Substring(shown.LastIndexOf("Shop(Clone)")));
    }

    [Fact]
    public void TheSettingsButtonsSendTheirMessagesAndFollowTheFacebookAndGoogleSignIns()
    {
        Harness game = new Harness();
        List<object> logouts = game.Watch(GameMessageConfig.GAME_SERVICES_LOGOUT);
        List<object> rate = game.Watch(GameMessageConfig.NATIVE_VIEW_RATE_APP);
        // Offline, settings shows the Google login but no Facebook login button.
        string shown = game.Run("tap settingsButton", "show");
        Assert.DoesNotContain("facebookLoginButton", shown);
        Assert.Contains("Text \"GOOGLE LOGIN\"", shown);

        // Each button must leave its line in the log; the rate button sends exactly one rate-app
        // message.
        string log = game.Run("tap achievementsButton", "tap restoreButton", "tap rateButton", "tap emailButton", "tap twitterButton", "tap facebookPageButton");
        foreach (string line in new[] { "achievements screen", "Only available on iPhone", "OpenURL market://details?id=", "OpenURL mailto:", "OpenURL http://twitter.com", "OpenURL http://facebook.com" })
        {
            Assert.Contains(line, log);
        }
        Assert.Single(rate);

        // The service button toggles: the first tap shows LOGOUT, the second shows LOGIN again and
        // sends one logout message.
        Assert.Contains("Text \"GOOGLE LOGOUT\"", game.Run("tap serviceLogoutButton", "show"));
        Assert.Contains("Text \"GOOGLE LOGIN\"", game.Run("tap serviceLogoutButton", "show"));
        Assert.Single(logouts);

        Harness online = new Harness(online: true);
        online.Run("tap settingsButton", "tap facebookLoginButton", "wait 1");
        Assert.Contains("[Facebook] logged out", online.Run("tap facebookLogoutButton"));
        Assert.Contains("facebookLoginButton", online.Run("show"));
    }

    [Fact]
    public void AnInvalidReceiptAFailedSyncOrLoginAndADispensedPurchaseEachShowAPopupThatOkCloses()
    {
        Harness game = new Harness(online: true);
        game.Run("tap shopButton");
        // With the next purchase paid, the receipt reaches validateReceipt and is rejected with
        // SignatureInvalid. The failure popup shows and the balance stays 3.
        UnityEngine.Purchasing.StandInStore.PayNextPurchase();
        string paid = game.Run("tap iap1Button", "wait 1");
        Assert.Contains("sticker-prod-validateReceipt", paid);
        Assert.Contains("purchasefail_SignatureInvalid", paid);
        Assert.Contains("titleText \"PURCHASE FAILED\"", game.Run("show"));
        Assert.Equal(3, game.Config.playerProfile.balance);
        game.Run("tap confirmButton", "tap Shop(Clone)/closeButton");

        // Success and sync-failure messages sent directly each open their own popup, which confirm
        // closes.
        game.Messages.Send(GameMessageConfig.IAP_PURCHASE_SUCCESS, new Anal.PurchaseData { itemUniqueID = "hints_10", itemIndividualPrice = "0.99", transactionRevenue = "0.99", transactionCurrencyCode = "USD" });
        Assert.Contains("titleText \"THANK YOU!\"", game.Run("show", "tap confirmButton"));
        game.Messages.Send(GameMessageConfig.ARGO_SYNC_FAILED, null);
        Assert.Contains("titleText \"SYNC FAILED\"", game.Run("show", "tap confirmButton"));

        // The cancelled Facebook login shows a failure popup; after confirm, no popup clone
        // remains.
        Facebook.Unity.StandInFacebook.CancelNextLogin();
        Assert.Contains("Facebook login failed", game.Run("tap facebookButton", "show"));
        Assert.DoesNotContain("Popup(Clone)", game.Run("tap confirmButton", "show"));
    }

    [Fact]
    public void ACloseupBelowThreeStarsIsNotGoldAndBackClosesIt()
    {
        Harness game = new Harness();
        AddProgress(game, "farm_cow", 2);

        // Index 0 is farm_cow with two stars: star2 shows, star3 does not and _GoldAmount stays 0.
        game.Messages.Send(GameMessageConfig.SHOW_POPUP, new GameSummary { packName = "Farm", silhouwhatIndex = 0 });
        game.Run("wait 1");
        Assert.True(Window<Image>("star2").enabled);
        Assert.False(Window<Image>("star3").enabled);
        Assert.Equal(0f, Window<Image>("silhouwhatImage").material.GetFloat("_GoldAmount"));

        Assert.DoesNotContain("StickerCloseup", game.Run("tap StickerCloseup(Clone)/backButton", "show"));
    }
}
