/*
 * Drives the game's start through a Harness that runs it offline or online, then checks three
 * things: the log text in Output, the text tree returned by Run("show"), and the files written
 * under DataFolder. Each test builds its own Harness. Restart starts a second run over the same
 * data folder, so what the first run saved can be checked on the next start. The remote-config
 * tests edit or delete files in the folder returned by CopyOfNet and then pass that folder in as
 * netFolder.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The start, offline and online, from the host's scene to the title screen.
/// </summary>
public class StartTests
{
    [Fact]
    public void AnOfflineStartEndsOnTheTitleScreenAndSavesANewPlayerThatASecondStartKeeps()
    {
        // The offline log steps are checked only for presence, not order; the online test below
        // checks order.
        Harness game = new Harness();
        string shown = game.Run("show");

        Assert.Contains("LOADING CONFIG", game.Output);
        Assert.Contains("GameController - ASSETS_LOADED", game.Output);
        Assert.Contains("CREATING MAIN VIEWS", game.Output);
        Assert.Contains("ENTERING MENU", game.Output);
        Assert.Contains("[Firebase] event loading_screen_complete", game.Output);
        Assert.Contains("TitleScreen(Clone)", shown);
        Assert.Contains("startButton", shown);
        Assert.Contains("facebookButton", shown);
        Assert.Contains("hints \"3\"", shown);
        Assert.DoesNotContain("LoadingScreen", shown);
        game.AssertNoException();

        // The raw file must not contain the player ID while the decoded SavedProfile does, so the
        // profile is not stored as plain text. The second start must log the decrypt line for this
        // file, matching the logged text letter for letter.
        string saved = File.ReadAllText(Path.Combine(game.DataFolder, "playerProfile.json"));
        PlayerProfileJSON profile = game.SavedProfile;
        Assert.DoesNotContain(profile.playerID, saved);
        Assert.NotEqual("TestUser", profile.playerID);
        Assert.True(profile.userData.initialInstallTimestamp > 0);
        Assert.Equal("StandIn", profile.userData.deviceModel);
        Assert.True(File.Exists(Path.Combine(game.DataFolder, "gameConfig.json")));

        // Restart reuses DataFolder, so an equal playerID shows the saved profile was loaded
        // rather than a new one made.
        Harness second = game.Restart();
        Assert.Contains("SUCESSFULLY DECRYPTED [playerProfile.json]", second.Output);
        Assert.Equal(profile.playerID, second.Config.playerProfile.playerID);
    }

    [Fact]
    public void AnOnlineStartSyncsLoadsFromTheServerAndSavesTheProfileThere()
    {
        Harness game = new Harness(online: true);
        string log = game.Output;

        // The Contains loop runs first so that no IndexOf below returns -1, which would let a
        // comparison pass or fail for the wrong reason.
        string[] order = { "[Facebook] initialised", "[GameServices] signed in", "[Fyber] started", "SERVICES LOADING DONE", "ARGO SIGNALS THAT ITS READY",
                           "LOAD CONTROLLER -  SYNC SUCCESS", "sticker-prod-getConfig", "sticker-prod-getUserData",
                           "[IAP] initialised with 4 products", "loading_screen_complete", "sticker-prod-saveUserData" };
        foreach (string step in order)
        {
            Assert.Contains(step, log);
        }
        // These pin the order that matters: config before user data, user data before the loading
        // screen completes, sign-in before services finish, and services before the sync.
        Assert.True(log.IndexOf("sticker-prod-getConfig") < log.IndexOf("sticker-prod-getUserData"));
        Assert.True(log.IndexOf("getUserData") < log.IndexOf("loading_screen_complete"));
        Assert.True(log.IndexOf("[GameServices] signed in") < log.IndexOf("SERVICES LOADING DONE"));
        Assert.True(log.IndexOf("SERVICES LOADING DONE") < log.IndexOf("SYNC SUCCESS"));
        // The "from=server" query differs from the local URL checked in the test below, so this
        // shows the server's game config replaced the local one.
        Assert.Equal("https://share.example/sticker?from=server", game.Config.gameConfig.sharingURL);
        // Splitting on the clone name gives one part before the first title screen plus one after
        // each. Exactly one part holding startButton means exactly one title screen; for example,
        // one screen gives two parts, and only the second matches.
        Assert.Single(game.Run("show").Split("TitleScreen(Clone)"), part => part.Contains("startButton"));
        game.AssertNoException();

        PlayerProfileJSON saved = game.SavedProfile;
        Assert.True(saved.firstSuccessfulSaveTS > 0);
        Assert.Equal(saved.firstSuccessfulSaveTS, saved.mostRecentSaveTS);
        Assert.True(File.Exists(Path.Combine(game.DataFolder, "server", "userData.json")));

        // With the local profile gone, the second online start can only get the player from the
        // server's saved user data, so an equal playerID shows the server copy round-trips.
        File.Delete(Path.Combine(game.DataFolder, "playerProfile.json"));
        Harness second = game.Restart(online: true);
        Assert.Equal(saved.playerID, second.Config.playerProfile.playerID);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("not json")]
    public void WithoutAUsableRemoteConfigTheGameStillReachesTheTitleWithoutTheSync(string config)
    {
        // Null deletes config.json and "not json" leaves a file that cannot parse. Both cases must
        // log the not-available signal, skip the sync and still complete the loading screen.
        string net = Harness.CopyOfNet();
        string file = Path.Combine(net, "config.example", "config.json");
        if (config == null) File.Delete(file); else File.WriteAllText(file, config);

        Harness game = new Harness(netFolder: net);

        Assert.Contains("ARGO SIGNALS THAT ITS NOT AVAILABLE", game.Output);
        Assert.DoesNotContain("SYNC SUCCESS", game.Output);
        Assert.Contains("loading_screen_complete", game.Output);
    }

    [Fact]
    public void AServerAnswerWithoutAGameConfigKeepsTheLocalOneAndStillReachesTheTitle()
    {
        string net = Harness.CopyOfNet();
        // With the server's gameConfig.json removed, sharingURL keeps the local value, without the
        // query seen in the online test.
        File.Delete(Path.Combine(net, "server", "gameConfig.json"));

        Harness game = new Harness(netFolder: net);

        Assert.Contains("loading_screen_complete", game.Output);
        Assert.Equal("https://share.example/sticker", game.Config.gameConfig.sharingURL);
        game.AssertNoException();
    }

    [Fact]
    public void EscapeOnTheTitleScreenSendsNothingBack()
    {
        Harness game = new Harness();
        List<object> sent = game.Watch(GameMessageConfig.BACK_BUTTON_PRESSED);

        game.Run("key escape");

        Assert.Empty(sent);
        // Besides sending no back message, the screen controller, read through its private field,
        // records no last screen.
        Assert.Equal(string.Empty, game.Controller<ScreenController>("_screenController").lastScreen);
    }
}
