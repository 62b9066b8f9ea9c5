/*
 * xUnit tests run Player.Start and Player.Run in the same process and read Console output captured
 * in a StringWriter. Console, PlayerPrefs, PlayerLoop and the AdHandler singleton are process-wide
 * statics. So each test's constructor resets them, and the assembly attribute turns off parallel
 * runs. Each test calls Play, which starts the game on its first call and returns only what its
 * own commands printed. Helpers read the live GameManager through Camera.main to build drag paths
 * over the letter tiles and to read the answer slots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player does, through the start's commands, from empty PlayerPrefs and a
/// clean engine, and checks what the screen, PlayerPrefs and the printed lines show.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Console output goes here for the whole test; Play cuts out only the part written since its
    /// own call began.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    bool started;

    public GameTests()
    {
        // Each test gets its own new temporary file, so Save never touches a shared
        // PlayerPrefs.txt, and DeleteAll below leaves the values empty without reading that file.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        PlayerPrefs.DeleteAll();
        PlayerLoop.Reset();
        // Static fields outlive PlayerLoop.Reset, so the ad singleton left by an earlier test is
        // cleared by hand.
        AdHandler.singleton = null;
        Console.SetOut(output);
    }

    /// <summary>Starts the game on the first call, runs the commands and returns what they printed.</summary>
    string Play(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        if (!started)
        {
            started = true;
            // Start loads Menu and runs its half second of frames once per test; later calls
            // continue the same game.
            Player.Start();
        }
        // Run stops at the end of this reader, and each command is followed by half a second of
        // frames. By the time it returns, the effects of the last command, such as a scene load,
        // have run.
        Player.Run(new StringReader(string.Join("\n", commands)));
        return output.ToString().Substring(from);
    }

    static GameManager Game => Camera.main.GetComponent<GameManager>();

    static List<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToList();

    static List<string> Slots() => Children(Game.createdWordPlace).Select(s => s.GetChild(1).GetComponent<Text>().text).ToList();

    /// <summary>A drag command over the tiles that spell the word, in its order.</summary>
    static string Drag(string word)
    {
        List<Transform> tiles = Children(Game.letterPlace);
        return "drag " + string.Join(" ", word.Select(letter =>
        {
            // A used tile is removed from the list, so a repeated letter, like the two Os of MOON,
            // takes a different tile each time.
            Transform tile = tiles.First(t => t.name == letter.ToString());
            tiles.Remove(tile);
            return tile.position.x + "," + tile.position.y;
        }));
    }

    [Fact]
    public void FirstLaunchShowsStartingHintsProgressAndSettingsAndMakesOneLastingBgMusic()
    {
        string screen = Play("show");
        Assert.Contains("\"Hint : 5\"", screen);
        Assert.Contains("\"%0\"", screen);
        Assert.Contains("[soundOn]", screen);
        Assert.Contains("[musicOn]", screen);
        GameObject music = GameObject.Find("BgMusic");
        Play("click Categories", "click Animals", "click Pause", "click Menu");
        // The same object after a trip through Game shows the Menu's music was kept across loads,
        // and the StartsWith count also catches a "BgMusic(Clone)" copy.
        Assert.Same(music, GameObject.Find("BgMusic"));
        Assert.Single(PlayerLoop.objects, o => o.name.StartsWith("BgMusic"));
    }

    [Fact]
    public void SoundAndMusicTogglesFlipTheirIconsAndMuteOnTheMenuAndThePauseScreen()
    {
        string screen = Play("click Sound", "click Music", "show");
        Assert.Contains("[soundOff]", screen);
        Assert.Contains("[musicOff]", screen);
        Assert.Contains("BgMusic (0, 0) muted", screen);
        Assert.Contains("Main Camera (0, 0) muted", Play("click Categories", "click Animals", "show"));
        screen = Play("click Pause", "click Sound", "click Music", "show");
        // The pause screen sits at (10, 0) and its Sound button at offset (-2, 0), hence (8, 0).
        Assert.Contains("Sound (8, 0) \"Sound\" [soundOn]", screen);
        Assert.Contains("[musicOn]", screen);
        Assert.DoesNotContain("muted", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
    }

    [Fact]
    public void TheCategoryListShowsEachCategoryWithItsIconAndACompletedMark()
    {
        PlayerPrefs.SetInt("fruits", 1);
        string screen = Play("click Categories", "show");
        Assert.Contains("Name (0, 0) \"Animals\"", screen);
        // The second category cell is at y = -2 (a row of height 1 plus spacing 1), and Icon sits
        // at its category's position.
        Assert.Contains("Icon (0, -2) [fruits]", screen);
        Assert.Contains("Completed (0, -2) [tick]", screen);
        // Only "fruits" was set to 1 beforehand, so exactly one line may show the tick.
        Assert.Single(screen.Split('\n'), line => line.Contains("[tick]"));
        Assert.Equal(6, GameObject.Find("Content").GetComponent<RectTransform>().sizeDelta.y);
        // Escape on the category list must not reach the quit it triggers on the main screen,
        // which the last test checks.
        Assert.DoesNotContain("[quit]", Play("escape"));
    }

    [Fact]
    public void PlayingACategoryShowsAnAdThenTheShuffledLettersOfItsFirstWord()
    {
        string screen = Play("click Categories", "click Fruits", "show");
        Assert.Contains("[ad] unity interstitial", screen);
        Assert.Contains("\"1/3\"", screen);
        Assert.Equal("AELPP", string.Concat(Children(Game.letterPlace).Select(t => t.name).OrderBy(c => c)));
        Assert.Equal(3, Game.letterPlace.GetComponent<GridLayoutGroup>().constraintCount);
    }

    [Fact]
    public void DraggingTheRightWordMovesToTheNextWord()
    {
        Play("click Categories", "click Animals");
        Assert.Contains("\"2/3\"", Play(Drag("CAT"), "show"));
    }

    [Fact]
    public void AWrongWordClearsTheSlotsAndPlaysTheWrongSound()
    {
        Play("click Categories", "click Animals");
        string screen = Play(Drag("TAC"), "show");
        Assert.Contains("[sound] wrong", screen);
        Assert.Contains("\"1/3\"", screen);
        Assert.All(Slots(), slot => Assert.Equal(string.Empty, slot));
    }

    [Fact]
    public void AHintCostsOneAndShowsOneRightLetter()
    {
        Play("click Categories", "click Animals", "click Hint");
        Assert.Equal("Hint (4)", Game.hintText.text);
        List<string> slots = Slots();
        // Assert.Single with a filter returns the one matching index, which then picks the
        // expected letter of CAT.
        int shown = Assert.Single(Enumerable.Range(0, 3), i => slots[i] != string.Empty);
        Assert.Equal("CAT"[shown].ToString(), slots[shown]);
    }

    [Fact]
    public void HintsAreRefusedWithNoEmptySlotWhilePausedOrWithNoneLeft()
    {
        Play("click Categories", "click Animals", "click Hint", "click Hint", "click Hint", "click Hint");
        Assert.Equal(new[] { "C", "A", "T" }, Slots());
        Assert.Equal(2, PlayerPrefs.GetInt("hint"));
        // The hint clicked between Pause and Continue must leave the count at 2.
        Play(Drag("CAT"), "wait 0.5", "click Pause", "click Hint", "click Continue");
        Assert.Equal(2, PlayerPrefs.GetInt("hint"));
        PlayerPrefs.SetInt("hint", 0);
        Play("click Hint");
        Assert.All(Slots(), slot => Assert.Equal(string.Empty, slot));
    }

    [Fact]
    public void PauseShowsItsScreenAndMenuSavesTheWordThatPlayResumesAt()
    {
        Play("click Categories", "click Animals");
        Play(Drag("CAT"));
        string screen = Play("escape", "show");
        Assert.Contains("[ad] unity video", screen);
        Assert.Contains("Pause screen (10, 0) <PausedShow>", screen);
        Assert.Contains("\"Watch a video 1 hint\"", screen);
        Assert.Contains("<PausedHide>", Play("click Continue", "show"));
        Assert.Contains("<PausedShow>", Play("click Pause", "show"));
        Play("click Menu", "click Categories", "click Animals");
        Assert.Equal("2/3", Game.totalWordText.text);
        Play(Drag("HORSE"), "wait 0.5");
        // After DOG ends the category, Menu then Animals starts again at word 1, as the Theory
        // below expects for a saved last word.
        Play(Drag("DOG"), "click Menu", "click Categories", "click Animals");
        Assert.Equal("1/3", Game.totalWordText.text);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void ASavedFirstOrLastWordStartsTheCategoryOver(int saved)
    {
        PlayerPrefs.SetInt("animalslastWord", saved);
        Play("click Categories", "click Animals");
        Assert.Equal("1/3", Game.totalWordText.text);
    }

    [Fact]
    public void FinishingACategoryShowsTheCompletedScreenAndMarksItOnTheMenu()
    {
        Play("click Categories", "click Animals");
        Play(Drag("CAT"), "wait 0.5");
        Play(Drag("HORSE"), "wait 0.5");
        string screen = Play(Drag("DOG"), "show");
        Assert.Contains("[sound] completed", screen);
        Assert.Contains("Completed screen (20, 0) <CompletedShow>", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("animals"));
        Assert.Contains("Percent (0, 7) \"%33\"", Play("click Menu", "wait 2", "show"));
        Assert.Contains("Completed (0, 0) [tick]", Play("click Categories", "show"));
    }

    [Fact]
    public void TheDailyPuzzleGivesHintsForTheWordAtDailyCountThenWaitsADay()
    {
        PlayerPrefs.SetInt("dailyCount", 1);
        // Only the Daily click runs under ko-KR; the culture is set back before Drag builds its
        // command text.
        CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
        Play("click Daily");
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Assert.Equal("1/1", Game.totalWordText.text);
        Play(Drag("MOON"));
        // Finishing one daily word adds DAILY_HINT to the 5 starting hints.
        Assert.Equal(5 + Constants.DAILY_HINT, PlayerPrefs.GetInt("hint"));
        Assert.Equal(2, PlayerPrefs.GetInt("dailyCount"));
        string screen = Play("click Menu", "click Daily", "show");
        // The Daily button is no longer interactable, so Player's click reports it missing while
        // show marks it "(not responding)".
        Assert.Contains("no button Daily", screen);
        Assert.Contains("Daily (0, 4) (not responding)", screen);
        Assert.Contains("\"DAILY - NEXT DAY\"", screen);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void ADailyPlayDateOverADayOldOpensTheDailyButton()
    {
        PlayerPrefs.SetInt("firstTime", 1);
        // Written in the invariant format, 25 hours back, so the stored play date is more than a
        // day old when Menu starts.
        PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now.AddHours(-25), CultureInfo.InvariantCulture));
        string screen = Play("show");
        Assert.Contains("Text (0, 4) \"DAILY\"", screen);
        Assert.DoesNotContain("not responding", screen);
    }

    [Fact]
    public void TheLastDailyWordGivesNoMoreHints()
    {
        PlayerPrefs.SetInt("dailyCount", 2);
        Play("click Daily");
        Play(Drag("PLANET"));
        Assert.Equal(5, PlayerPrefs.GetInt("hint"));
        Assert.Equal(2, PlayerPrefs.GetInt("dailyCount"));
    }

    [Fact]
    public void WatchingAVideoGivesOneHintOnTheMenuAndOnThePauseScreen()
    {
        string screen = Play("click Watch", "show");
        Assert.Contains("[ad] unity rewardedVideo", screen);
        Assert.Contains("\"Hint : 6\"", screen);
        Play("click Categories", "click Animals", "click Pause", "click Watch");
        Assert.Equal("Hint (7)", Game.hintText.text);
        Assert.Equal(7, PlayerPrefs.GetInt("hint"));
    }

    [Fact]
    public void AVideoGivesOneHintHoweverManyScenesListenedAndWereLeft()
    {
        Play("click Categories", "click Animals", "click Pause", "click Menu", "click Categories", "click Fruits", "click Pause", "click Menu");
        Assert.Contains("\"Hint : 6\"", Play("click Watch", "show"));
    }

    [Fact]
    public void OneAdHandlerLastsAcrossScenesAndAGameShowsAnInterstitialAfterNinetySeconds()
    {
        Play("click Categories", "click Animals");
        AdHandler ads = AdHandler.singleton;
        // The first wait keeps play under ninety seconds of frames; the next second crosses it.
        Assert.DoesNotContain("[ad]", Play("wait 89"));
        Assert.Contains("[ad] unity video", Play("wait 1"));
        Play("click Pause", "click Menu");
        Assert.Same(ads, AdHandler.singleton);
        Assert.Single(PlayerLoop.objects, o => o.GetComponent<AdHandler>() != null);
    }

    [Fact]
    public void InterstitialsAlternatePlacementsAndFallBackToStartApp()
    {
        string printed = Play("click Categories", "click Animals", "click Pause", "click Continue", "click Pause");
        // Three Unity ads are expected, one when the category opens and one on each Pause, and
        // their placements alternate.
        Assert.Equal(new[] { "[ad] unity interstitial", "[ad] unity video", "[ad] unity interstitial" },
            printed.Split(Environment.NewLine).Where(line => line.StartsWith("[ad]")));
        // An empty game ID makes the stub's IsReady false, so the next ad falls back to StartApp.
        Advertisement.Initialize(string.Empty);
        Assert.Contains("[ad] startapp", Play("click Continue", "click Pause"));
    }

    [Fact]
    public void MoreGamesOpensTheStoreAndEscapeOnTheMainScreenQuits()
    {
        string printed = Play("click More games", "escape", "show");
        Assert.Contains("[url] " + Constants.MORE_GAMES_URL, printed);
        // Quit sets Application.quit, which ends Run's loop, so the show after escape never runs
        // and "[quit]" is the last line printed.
        Assert.EndsWith("[quit]" + Environment.NewLine, printed);
    }
}
