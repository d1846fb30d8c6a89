/*
 * Play tests that drive the offline game only through host commands (taps, down/move/up drags,
 * keys, swipes, waits) and read the result from "show" output, scene objects found with
 * StandIn.Find, and the profile both in memory and as saved. The helpers build on each other: Play
 * reaches the first pack's game screen, Shoot drags a ball, Spell taps tiles, Answer reads the
 * current answer from the profile, and Solve chains them and leaves the summary. Each test starts
 * a new Harness with a fresh data folder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Play, from the level select through a sticker, a pack, replay, resume, unlock and the sticker
/// book, typed as a player types the host's commands.
/// </summary>
public class PlayTests
{
    /// <summary>A new player on the game screen of the level select's first pack.</summary>
    static Harness Play()
    {
        Harness game = new Harness();
        game.Run("tap startButton", "tap packButton1");
        return game;
    }

    /// <summary>Drags a ball onto the sticker: "blue" is the first ball, later ones "green/green".</summary>
    static void Shoot(Harness game, string ball)
    {
        // The release point 540,1100 is where these tests expect the sticker; a down and up
        // without the move drops the ball off it, which a later test shows is not used.
        game.Run("down " + ball, "move 540 1100", "up");
    }

    static void Spell(Harness game, string word)
    {
        // Spaces are dropped and letters upper-cased to match the tile names: "fire truck" becomes
        // nine taps, F, I, R, E, T, R, U, C, K.
        game.Run(word.Replace(" ", "").ToUpper().Select(letter => "tap " + letter).ToArray());
    }

    static string Answer(Harness game)
    {
        // The answer of the last in-progress entry, which these tests treat as the sticker on
        // screen.
        return game.Config.playerProfile.inProgress.Last().letterData._answer;
    }

    /// <summary>Shoots the balls, spells the answer and continues from the summary.</summary>
    static void Solve(Harness game, params string[] balls)
    {
        foreach (string ball in balls)
        {
            Shoot(game, ball);
        }
        Spell(game, Answer(game));
        // wait 2 lets the summary appear before its continue button is tapped.
        game.Run("wait 2", "tap continueButton");
    }

    static List<string> Fired(string path)
    {
        return StandIn.Find(path).GetComponent<Animator>().fired;
    }

    static PackCompletionJSON Progress(Harness game, string pack)
    {
        return game.Config.playerProfile.packCompletion.First(p => p.packName == pack);
    }

    static string[] Tiles(string area)
    {
        // Tile objects are named by their letter, so this lists the letters in child order.
        return StandIn.Find(area).GetComponentsInChildren<LetterTile>().Select(tile => tile.name).ToArray();
    }

    [Fact]
    public void A_APlayerPaintsTheFirstStickerGuessesWrongTakesAHintAndSolvesIt()
    {
        Harness game = new Harness();
        List<object> sounds = game.Watch(GameMessageConfig.PLAY_SOUND);
        List<object> shop = game.Watch(GameMessageConfig.SHOW_SHOP);
        game.Run("tap startButton", "tap packButton1");
        string shown = game.Run("show");
        Assert.Contains("silhouwhatSprite [farm_cow]", shown);
        // The three letters of cow filled up to a pool of 14 tiles, as the last test checks on
        // LetterComponent.
        Assert.Equal(14, Tiles("_letterArea").Length);
        // Before any shot, blue is the only ball offered in buttonLocation.
        Assert.Contains("buttonLocation\n        blue [button]", shown);
        Assert.Contains("Character_Enter1", sounds);

        Shoot(game, "blue");
        // The shot is saved at once, as one used ball and one click point, and the particle gun
        // holds 25 particles; AssertResumed shows two shots give 50.
        InProgressJSON saved = game.SavedProfile.inProgress.Single();
        Assert.Equal(25, Host.EntryPoint.particleGun.particles.particleCount);
        Assert.Equal(new[] { "blue" }, saved.usedBalls);
        Assert.Single(saved.clickPoints);
        shown = game.Run("show");
        Assert.DoesNotContain("blue [button]", shown);
        // The next ball, green, appears in the ball view.
        Assert.Contains("ballView\n      green\n        green [button]", shown);
        Assert.Contains("Character_Enter2", sounds);
        BallView balls = StandIn.Find("ballView").GetComponent<BallView>();
        int jumpsFinished = 0;
        balls.JumpInFinished += () => jumpsFinished++;
        // Updating the display twice with the same used balls must still finish only one jump-in
        // after waiting.
        balls.UpdateBallDisplay(saved.usedBalls);
        balls.UpdateBallDisplay(saved.usedBalls);
        game.Run("wait 2");
        Assert.Equal(1, jumpsFinished);

        // A wrong guess counts once and makes every answer space fire its incorrect trigger;
        // tapping the placed tiles below sends all three back, restoring 14 in the letter area.
        Spell(game, "woc");
        Assert.Equal(1, game.Config.playerProfile.inProgress.Single().guessCount);
        Assert.All(StandIn.Find("_answerArea").GetComponentsInChildren<AnswerSpace>(), space => Assert.Contains("incorrect", space.GetComponent<Animator>().fired));
        game.Run("tap W/W", "tap O/O", "tap C/C");
        Assert.Empty(Tiles("_answerArea"));
        Assert.Equal(14, Tiles("_letterArea").Length);

        game.Run("tap hintButton");
        LetterTile hint = StandIn.Find("_answerArea").GetComponentInChildren<LetterTile>();
        // The hint costs one from the starting balance of 3, places C, the answer's first letter,
        // at answer index 0, cannot be tapped and is saved as a hint tile.
        Assert.Equal(2, game.Config.playerProfile.balance);
        Assert.Equal("C", hint.name);
        Assert.True(hint.IsHint);
        Assert.False(hint.TileButton.interactable);
        Assert.True(game.SavedProfile.inProgress.Single().letterData.tileData.Single(tile => tile.isHint).answerIndex == 0);
        // Tapping the hint tile does not send it back.
        game.Run("tap C/C");
        Assert.Equal(new[] { "C" }, Tiles("_answerArea"));

        // With the balance cleared, the hint button opens the shop with the source "gameplay" and
        // places nothing.
        game.Messages.Send(GameMessageConfig.CLEAR_CURRENCY, null);
        game.Run("tap hintButton");
        Assert.Equal(new object[] { "gameplay" }, shop);
        Assert.Equal(new[] { "C" }, Tiles("_answerArea"));

        // With C given by the hint, only O and W remain.
        Spell(game, "ow");
        shown = game.Run("wait 2", "show");
        Assert.Contains("silhouwhatNameText \"COW\"", shown);
        Assert.Contains("silhouwhatImage [farm_cow]", shown);
        Assert.Contains("three", Fired("starBar"));
        Assert.Contains("goldGuildingIn", Fired("guilding"));

        // Continuing from the first sticker's summary goes straight to the next sticker, farm_pig,
        // with no summary screen left.
        shown = game.Run("tap continueButton", "show");
        Assert.Contains("silhouwhatSprite [farm_pig]", shown);
        Assert.DoesNotContain("SummaryScreen", shown);
        SilhouwhatProgressJSON stars = game.SavedProfile.packCompletion.Single(p => p.packName == "Farm").silhouwhatProgress.Single();
        // Three stars, one hint and two guesses: the wrong woc and the right cow.
        Assert.Equal(("farm_cow", 3, 1, 2), (stars.name, stars.completion, stars.hintsUsed, stars.guesses));
        // This count matches the total of best stars in these tests: 3 here, 4 × 2 = 8 after the
        // next test's pack, and 9 once a replay improves one sticker.
        Assert.Equal(3u, game.SavedProfile.overallCompleteCount);
        Assert.DoesNotContain("ERROR", game.Output);
        game.AssertNoException();
    }

    [Fact]
    public void B_AFinishedPackEndsCountsAsCompletedAndItsReplayIsShuffledAndAddsOnlyImprovements()
    {
        Harness game = Play();
        Shoot(game, "blue");
        Shoot(game, "green/green");
        Spell(game, Answer(game));
        // Escape after the correct guess still leads to the summary screen.
        game.Run("wait 2", "key escape");
        Assert.Contains("SummaryScreen", game.Run("show"));
        Assert.Contains("three", Fired("starBar"));
        Assert.Contains("guildingIn", Fired("guilding"));
        game.Run("tap continueButton");
        // Stickers 2 to 4, solved with two balls each, finish the pack.
        for (int i = 1; i < 4; i++)
        {
            Solve(game, "blue", "green/green");
        }

        Assert.Contains("PACK COMPLETE!", game.Run("show"));
        string shown = game.Run("tap continueButton", "show");
        // Two balls give two stars on each of the four stickers, so the total is 4 × 2 = 8.
        Assert.Contains("packCompletionText1 \"4/4\"", shown);
        Assert.True(Progress(game, "Farm").packAlreadyCompleted);
        Assert.All(Progress(game, "Farm").silhouwhatProgress, sticker => Assert.Equal(2, sticker.completion));
        Assert.Equal(8u, game.Config.playerProfile.overallCompleteCount);

        List<int> order = Progress(game, "Farm").randomizedOrder;
        List<Silhouwhat> stickers = game.Controller<PackManager>("_packManager").GetValue("Farm").silhouwhats;
        // A completed pack gets a replay order that is not the plain 0, 1, 2, 3.
        Assert.NotEqual(new List<int> { 0, 1, 2, 3 }, order);
        game.Run("tap packButton1");
        string first = stickers[order[0]].id;
        Assert.Contains("silhouwhatSprite [" + first + "]", game.Run("show"));
        Solve(game, "blue");
        Assert.Contains("silhouwhatSprite [" + stickers[order[1]].id + "]", game.Run("show"));
        string second = stickers[order[1]].id;
        Solve(game, "blue", "green/green", "pink/pink", "red/red");

        List<SilhouwhatProgressJSON> replayed = game.SavedProfile.packCompletion.Single(p => p.packName == "Farm").silhouwhatProgress;
        // The replay keeps the best result: the first replayed sticker, solved with one ball,
        // rises from 2 to 3 stars and adds 1 to the total (8 to 9); the second, with four balls,
        // stays at 2 and adds nothing.
        Assert.Equal(3, replayed.Single(s => s.name == first).completion);
        Assert.Equal(2, replayed.Single(s => s.name == second).completion);
        Assert.Equal(9u, game.SavedProfile.overallCompleteCount);
        // The two stickers played in the replay count as two replays.
        Assert.Equal(2, game.SavedProfile.userData.totalReplays);
        game.AssertNoException();
    }

    [Fact]
    public void AReplayStartedAgainResumesAfterTheMostPlayedStickerAndCountsThePlayOnTheStickerShown()
    {
        Harness game = Play();
        // Four one-ball solves finish the pack; continuing and reopening it starts the shuffled
        // replay.
        for (int i = 0; i < 4; i++)
        {
            Solve(game, "blue");
        }
        game.Run("tap continueButton", "tap packButton1");
        List<int> order = Progress(game, "Farm").randomizedOrder;
        string first = game.Controller<PackManager>("_packManager").GetValue("Farm").silhouwhats[order[0]].id;
        Solve(game, "blue");

        // Leaving and reopening mid-replay: the pack's sticker list is expected to start with the
        // sticker replayed so far, and the screen shows the one after it in the replay order,
        // order[1].
        game.Run("tap backButton", "tap packButton1");
        List<Silhouwhat> stickers = game.Controller<PackManager>("_packManager").GetValue("Farm").silhouwhats;
        string shown = stickers[order[1]].id;
        Assert.Equal(first, stickers[0].id);
        Assert.Contains("silhouwhatSprite [" + shown + "]", game.Run("show"));
        Solve(game, "blue");
        string next = stickers[order[2]].id;
        Assert.Contains("silhouwhatSprite [" + next + "]", game.Run("show"));
        Solve(game, "blue");

        // Expected play counts: 1 for every sticker from the first pass, plus 1 for each of the
        // three replayed ones, so those three end at 2 and the fourth at 1.
        Dictionary<string, int> plays = stickers.ToDictionary(s => s.id, s => 1);
        foreach (string id in new[] { first, shown, next })
        {
            plays[id]++;
        }
        List<SilhouwhatProgressJSON> progress = Progress(game, "Farm").silhouwhatProgress;
        Assert.Equal(stickers.Select(s => plays[s.id]), stickers.Select(s => progress.Single(p => p.name == s.id).playCount));
        game.AssertNoException();
    }

    [Fact]
    public void C_AHalfPlayedStickerComesBackWithItsShotsAndTilesAlsoAfterARestart()
    {
        Harness game = Play();
        Shoot(game, "blue");
        Shoot(game, "green/green");
        // Two shots and two correct letters, then leaving; the sticker must come back as it was,
        // first in the same run and then after a restart from the title.
        game.Run("tap C", "tap O");
        game.Run("tap backButton", "tap packButton1");

        AssertResumed(game);
        game = game.Restart();
        game.Run("tap startButton", "tap packButton1");
        AssertResumed(game);

        // C and O are already placed, so W finishes cow.
        Spell(game, "w");
        Assert.Contains("SummaryScreen", game.Run("wait 2", "show"));
        Assert.Contains("three", Fired("starBar"));
        game.AssertNoException();
    }

    static void AssertResumed(Harness game)
    {
        string shown = game.Run("show");
        Assert.Contains("silhouwhatSprite [farm_cow]", shown);
        // Two shots give 50 particles, 25 each; the next ball offered is pink, and of the 14 tiles
        // 2 sit in the answer and 12 remain.
        Assert.Equal(50, Host.EntryPoint.particleGun.particles.particleCount);
        Assert.DoesNotContain("green [button]", shown);
        Assert.Contains("ballView\n      pink", shown);
        Assert.Equal(new[] { "C", "O" }, Tiles("_answerArea"));
        Assert.Equal(12, Tiles("_letterArea").Length);
    }

    [Fact]
    public void D_TheSecondLevelUnlocksOnlyWithEnoughStars()
    {
        Harness game = Play();
        Solve(game, "blue");
        Solve(game, "blue");
        // Two three-star stickers give 6 of the 9 stars needed, so unlocking fails and only level
        // index 0 is unlocked.
        Assert.Contains("6/9 stars", game.Run("tap backButton", "tap unlockButton", "show"));
        Assert.Null(StandIn.Find("level2/packButton1"));
        Assert.Equal(new List<int> { 0 }, game.SavedProfile.unlockedLevelIndexes);

        game.Run("tap packButton1");
        // A third three-star sticker reaches 9: level 2 opens with 37 lock particles emitted,
        // index 1 is saved and the unlock is logged with its star count.
        Solve(game, "blue");
        game.Run("tap backButton", "tap unlockButton");
        Assert.NotNull(StandIn.Find("level2/packButton1"));
        Assert.Equal(37, StandIn.Find("level2/lockParticles").GetComponent<ParticleSystem>().totalEmitted);
        Assert.Equal(new List<int> { 0, 1 }, game.SavedProfile.unlockedLevelIndexes);
        Assert.Contains("level_unlock level_name=Level 2 total_star_count=9", game.Output);

        game.Run("tap level2/packButton1");
        Assert.Contains("silhouwhatSprite [wild_lion]", game.Run("show"));
        game.AssertNoException();
    }

    [Fact]
    public void E_TheStickerBookPagesThroughTheLevelShowsFoundStickersAndPlaysAPack()
    {
        Harness game = Play();
        Solve(game, "blue");
        // After a single sticker the sticker book button does not open the book; after three it
        // does.
        Assert.DoesNotContain("StickerBookScreen", game.Run("tap backButton", "tap stickerBookButton", "show"));

        game.Run("tap packButton1");
        Solve(game, "blue");
        Solve(game, "blue");
        List<object> popups = game.Watch(GameMessageConfig.SHOW_POPUP);
        string shown = game.Run("tap backButton", "tap stickerBookButton", "show");
        Assert.Contains("categoryTitle \"Farm\"", shown);
        // Farm shows one item per sticker, four in all: found stickers show their sprite and
        // stars, unfound ones the unknown sprite with their stars off.
        Assert.Contains("stickerItem1\n        spriteImage [farm_cow]", shown);
        Assert.Contains("stickerItem4\n        spriteImage [unknown]", shown);
        Assert.DoesNotContain("stickerItem5", shown);
        Assert.NotNull(StandIn.Find("Gestures"));
        Assert.True(StandIn.Find("stickerItem1/star3").GetComponent<Image>().enabled);
        Assert.False(StandIn.Find("stickerItem4/star1").GetComponent<Image>().enabled);

        // Tapping an unfound sticker shows nothing; tapping the found cow opens one close-up popup
        // for Farm index 0 with no remaining balls.
        game.Run("tap stickerItem4", "tap stickerItem1");
        GameSummary closeup = (GameSummary)popups.Single();
        Assert.Equal(("Farm", 0, null), (closeup.packName, closeup.silhouwhatIndex, closeup.remainingBalls));

        // Pages run Farm, Food, Toys and wrap back to Farm; swipe left pages forward like
        // forwardButton, swipe right backward like backwardButton.
        Assert.Contains("categoryTitle \"Food\"", game.Run("tap forwardButton", "show"));
        Assert.Contains("categoryTitle \"Toys\"", game.Run("swipe left", "show"));
        Assert.Contains("categoryTitle \"Farm\"", game.Run("swipe left", "show"));
        Assert.Contains("categoryTitle \"Toys\"", game.Run("tap backwardButton", "show"));
        Assert.Contains("categoryTitle \"Food\"", game.Run("swipe right", "show"));

        // Playing from the Food page starts its first sticker and removes the book's gesture
        // object.
        Assert.Contains("silhouwhatSprite [food_apple]", game.Run("tap playButton", "show"));
        Assert.Null(StandIn.Find("Gestures"));
        game.AssertNoException();
    }

    [Fact]
    public void F_BackAndEscapeReturnToThePreviousScreenAndLeavePlayThroughTheQuit()
    {
        Harness game = new Harness();
        // A player past the tutorial, for whom the sticker book opens.
        game.Config.playerProfile.hasSeenTutorial = true;
        List<object> screens = game.Watch(GameMessageConfig.ANALYTICS_LOG_SCREEN);
        List<object> music = game.Watch(GameMessageConfig.PLAY_MUSIC);
        List<object> quits = game.Watch(GameMessageConfig.GAME_QUIT_TO_MENU);
        game.Run("tap startButton", "key escape", "tap startButton", "tap stickerBookButton", "key escape",
                 "tap stickerBookButton", "tap backButton", "tap packButton1", "tap backButton", "tap packButton1", "key escape", "key escape");

        string[] expected = { "LevelSelectScreen", "TitleScreen", "LevelSelectScreen", "StickerBookScreen", "LevelSelectScreen", "StickerBookScreen",
                              "LevelSelectScreen", "GameScreen", "LevelSelectScreen", "GameScreen", "LevelSelectScreen", "TitleScreen" };
        // One screen log per command, in order; each change also starts music, the game track only
        // on the game screen.
        Assert.Equal(expected, screens.Select(s => ((Anal.ScreenData)s).currentScreenName));
        Assert.Equal(expected.Select(s => s == "GameScreen" ? "Music_Game" : "Music_Title"), music);
        // Both exits from the game screen, by back button and by escape, send GAME_QUIT_TO_MENU
        // with false.
        Assert.Equal(new object[] { false, false }, quits);
        // Back on the title there is no previous screen left.
        Assert.Equal(string.Empty, game.Controller<ScreenController>("_screenController").lastScreen);
        Assert.Contains("TitleScreen(Clone)", game.Run("show"));
        game.AssertNoException();
    }

    [Fact]
    public void AHintTakesARepeatedLetterFromALaterWrongSlotAndLeavesTheRightOneInPlace()
    {
        Harness game = Play();
        Solve(game, "blue");
        Solve(game, "blue");
        Shoot(game, "blue");
        // Farm's third sticker is tractor.
        Assert.Equal("tractor", Answer(game));
        // tracott uses three Ts, T R A C O T T: the first four are right, index 4 should be T but
        // holds O, and no T is left in the pool.
        Spell(game, "tracott");
        Assert.Equal(new[] { "T", "R", "A", "C", "O", "T", "T" }, Tiles("_answerArea"));
        Assert.DoesNotContain("T", Tiles("_letterArea"));

        // The hint for index 4 takes one of the Ts from the later wrong slots rather than the
        // right T at index 0; the O leaves, giving T R A C T T with the hint at index 4.
        game.Run("tap hintButton");
        Assert.Equal(new[] { "T", "R", "A", "C", "T", "T" }, Tiles("_answerArea"));
        Assert.True(StandIn.Find("_answerArea").GetComponentsInChildren<LetterTile>()[4].IsHint);
    }

    [Fact]
    public void TilesAndHintsWaitForTheFirstShotAndABallDroppedOffTheStickerIsNotUsed()
    {
        Harness game = Play();
        List<object> guesses = game.Watch(GameMessageConfig.GUESS_SUBMITTED);
        // Tile taps before the first shot, then a ball pressed and released without moving onto
        // the sticker.
        game.Run("tap C", "tap O", "tap W", "down blue", "up");

        // Nothing registers: no guess, no tiles, no hint button, no particles and no used ball,
        // and blue is still offered.
        Assert.Empty(guesses);
        Assert.Empty(Tiles("_answerArea"));
        Assert.Null(StandIn.Find("hintButton"));
        Assert.Equal(0, Host.EntryPoint.particleGun.particles.particleCount);
        Assert.Empty(game.Config.playerProfile.inProgress.Single().usedBalls);
        Assert.NotNull(StandIn.Find("buttonLocation/blue"));
    }

    [Fact]
    public void TheGameScreenSharesAndTheTitleFollowsTheSignIn()
    {
        Harness game = new Harness();
        List<object> feed = game.Watch(GameMessageConfig.FB_NEWSFEED_SHARE);
        // Both share buttons on the game screen: the native share posts the screenshot with its
        // text, the saved shareCount is 1 after both taps, and the feed button sends one
        // FB_NEWSFEED_SHARE.
        game.Run("tap startButton", "tap packButton1", "tap shareBTNAndroid", "tap fbShareButton");
        Assert.Contains("[NativeShare] screenshot.png: Any clue what this is? Download Sticker Splat Legends at https://share.example/sticker", game.Output);
        Assert.Contains("share platform=native content_type=sticker sticker_name=farm_cow", game.Output);
        Assert.Equal(1, game.SavedProfile.userData.shareCount);
        Assert.Single(feed);

        MessageManager messages = game.Messages;
        // Back on the title, the Facebook button follows ARGO_USER_READY: hidden for a signed-in
        // user and shown again for an anonymous one.
        game.Run("key escape", "key escape");
        messages.Send(GameMessageConfig.ARGO_USER_READY, true);
        Assert.Null(StandIn.Find("facebookButton"));
        messages.Send(GameMessageConfig.ARGO_USER_READY, false);
        Assert.NotNull(StandIn.Find("facebookButton"));
    }

    [Fact]
    public void TheTilePoolHoldsTheAnswersLettersFilledUpAndOnlyTheUpperCaseAnswerWithItsSpaceIsRight()
    {
        StandIn.Reset();
        // Built on its own, with the pool size set to 14.
        LetterComponent letters = new LetterComponent() { totalLetters = 14 };
        letters.setAnswer("fire truck");
        LetterViewData data = letters.getLetterViewData();
        List<string> pool = data.tileData.Select(tile => tile.letterCharacter).ToList();

        Assert.Equal("fire truck", data._answer);
        Assert.Equal(14, pool.Count);
        // A new pool has no tile placed or hinted.
        Assert.All(data.tileData, tile => Assert.Equal((-1, false), (tile.answerIndex, tile.isHint)));
        Assert.All(pool, letter => Assert.Matches("^[A-Z]$", letter));
        // Removing each answer letter once must succeed, so repeated letters such as the two Rs
        // are present as often as in the answer; the rest are other upper-case letters.
        foreach (char letter in "FIRETRUCK")
        {
            Assert.True(pool.Remove(letter.ToString()));
        }
        // The answer's letters are not laid out in answer order at the front of the pool.
        Assert.NotEqual("FIRETRUCK", string.Concat(data.tileData.Take(9).Select(tile => tile.letterCharacter)));

        // A guess is checked with its space, so FIRETRUCK fails and FIRE TRUCK passes, while the
        // stored answer stays lower-case.
        letters.submitGuess("FIRETRUCK");
        Assert.False(letters.validateGuess());
        letters.submitGuess("FIRE TRUCK");
        Assert.True(letters.validateGuess());
    }
}
