/*
 * Plays single levels through GameTest.Play and taps on tiles. The tests check rotation, the move
 * and time limits, water flow through pollution, purifiers and doors, how a win is saved and what
 * it opens, the end dialogs, tutorials and notices, the rate-me dialog, and localized text. Tiles
 * are addressed by their child index under GamePlay/SoilRoot, and winning tap sequences come from
 * Data/solutions.txt. Levels are picked for what they hold: 1-12 has a move limit, 1-17 a time
 * limit, 1-19 a polluted pump and a purifier, and 3-1 doors.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// The stub keeps this z angle between 0 and 360.
    /// </summary>
    private static float Angle(GameObject go)
    {
        return go.transform.localEulerAngles.z;
    }

    /// <summary>
    /// Taps the first cell of the recorded solution once per remaining move, so the moves run out.
    /// The half second then lets the game-over dialog open.
    /// </summary>
    private static void LoseOnMoves()
    {
        Play(1, 12);
        int cell = Solution(1, 12)[0];
        for (int moves = GameScript.Instance.RotateCount; moves > 0; moves--)
            TapTile(cell);
        Engine.RunSeconds(0.5f);
    }

    [Fact]
    public void ATapTurnsATileSixtyDegreesClockwiseAndSpendsAMove()
    {
        Play(1, 12);
        int cell = Solution(1, 12)[0], moves = GameScript.Instance.RotateCount;
        float angle = Angle(Tile(cell).gameObject);
        TapTile(cell);
        // A 60-degree clockwise turn is +300 in the counter-clockwise Euler angle, modulo 360.
        // From 90 it goes to 30, compared to two decimal places.
        Assert.Equal((angle + 300f) % 360f, Angle(Tile(cell).gameObject), 2);
        Assert.Equal(moves - 1, GameScript.Instance.RotateCount);
        Assert.Equal("Moves left: " + (moves - 1), TextOf("GamePlay/TxtTarget"));
    }

    [Theory]
    [InlineData("same", true)]
    [InlineData("any", true)]
    [InlineData("other", false)]
    public void APurifierOfThePumpsColourOrFiveCleansTheWaterAndDirtyWaterBlocksTheWin(string purifier, bool won)
    {
        Play(1, 19);
        Soil pump = Soils().Single(x => x.hasPolution), cleaner = Soils().Single(x => x.hasPurifier);
        // "same" gives the pump's own colour and "any" gives 5. "other" moves the colour on by one
        // within 1 to 4, so 4 becomes 1 and 2 becomes 3.
        cleaner.purifierID = purifier == "any" ? 5 : purifier == "same" ? pump.polutionID : pump.polutionID % 4 + 1;
        foreach (int cell in Solution(1, 19))
            TapTile(cell);
        Engine.RunSeconds(1.5f);
        // Every sprout gets water in all three cases. Only clean water, polutionID 0, at each
        // sprout makes the win.
        Soil[] sprouts = Soils().Where(x => x.IsEnd).ToArray();
        Assert.All(sprouts, x => Assert.True(x.HasWater));
        Assert.Equal(won, sprouts.All(x => x.polutionID == 0));
        Assert.Equal(won, GameScript.Instance.isGameOver);
        // After one frame the pump's pollution sprite has turned in every case, but the purifier
        // turns only when it cleans the water.
        float angle = Angle(pump.polution), turn = Angle(cleaner.purifier);
        Engine.RunFrame();
        Assert.NotEqual(angle, Angle(pump.polution));
        Assert.Equal(won, turn != Angle(cleaner.purifier));
    }

    [Fact]
    public void WaterIntoADoorComesOutOfTheOtherAndTheFansTurn()
    {
        Play(3, 1);
        Soil[] doors = Soils().Where(x => x.soilID == 14).ToArray();
        // Before any tap the first door's fan stays still for a frame. After the win, water has
        // passed through both doors and the second fan turns.
        float fan = Angle(doors[0].fan);
        Engine.RunFrame();
        Assert.Equal(fan, Angle(doors[0].fan));
        foreach (int cell in Solution(3, 1))
            TapTile(cell);
        Engine.RunSeconds(1.5f);
        Assert.Equal("Show", State("GamePlay/DialogLevelComplete"));
        Assert.All(doors, x => Assert.True(x.HasWater));
        fan = Angle(doors[1].fan);
        Engine.RunFrame();
        Assert.NotEqual(fan, Angle(doors[1].fan));
    }

    [Fact]
    public void AWinIsSavedAndOpensOnlyTheNextLevelOfTheSameIsland()
    {
        // Play itself opens level 30, so island 2 showing two open levels means the win opened
        // nothing past it. Island 3 keeps a single open level.
        Win(2, 30);
        Assert.Equal(1, Progress.GetSection(3).Levels.Count(x => x.State));
        Assert.Equal(2, Progress.GetSection(2).Levels.Count(x => x.State));

        Win(1, 1);
        // Read back from the store: the win of 1-1 opened 1-2 but not 2-2, and both wins were
        // counted.
        UserProgress saved = UserProfileUtils.Load<UserProgress>(NAMES.KEY_USER_PROGRESS);
        Assert.True(saved.GetSection(1).Levels[1].State);
        Assert.False(saved.GetSection(2).Levels[1].State);
        Assert.Equal(2, saved.GameWonCount);
        Assert.Equal("Island 1, level 1", TextOf("GamePlay/TxtLevel"));
        Assert.Equal("1 - 1", TextOf("GamePlay/DialogLevelComplete/TxtMessage"));
        Assert.Contains("sound: LevelComplete", Log);
        Assert.Contains("Firebase: level_complete level=1, island=1, victory=True", Log);
        Assert.Contains("AppMetrica: level_complete level=1, island=1, victory=True", Log);
        Assert.Contains("DevToDev: level_complete level=1, victory=True, island=1", Log);
    }

    [Theory]
    [InlineData(20, "play-bg-3")]
    [InlineData(2, "play-bg-2")]
    public void AnIslandsLevelsShareItsBackgroundsEvenWhenTheyDoNotDivideEvenly(int levels, string background)
    {
        Start();
        // RemoveRange keeps the first `levels` of the 30 entries, so Play opens the island's last
        // level. With 20 levels it gets play-bg-3, and with 2 it gets play-bg-2.
        Progress.GetSection(1).Levels.RemoveRange(levels, 30 - levels);
        Play(1, levels);
        Assert.Equal(background, Find("GamePlay/Background").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void RunningOutOfMovesEndsTheGameWithItsSound()
    {
        LoseOnMoves();
        Assert.Equal("Show", State("GamePlay/DialogGameOver"));
        Assert.Equal("Moves left: 0", TextOf("GamePlay/TxtTarget"));
        Assert.Contains("sound: GameOver", Log);
        Assert.Contains("Firebase: level_complete level=12, island=1, victory=False", Log);
    }

    [Fact]
    public void TimeRunsOutAfterZeroIsShownForASecondAndPauseStopsTheClock()
    {
        // With the notice kept open the game is paused, so the clock stands still for 2 s. The
        // pause dialog then stops it again for 3 s.
        Play(1, 17, true);
        int time = GameScript.Instance.TimeRequire;
        Engine.RunSeconds(2f);
        Assert.Equal(time, GameScript.Instance.TimeRequire);
        Tap("GamePlay/DialogNewFunction/BtnPlay", 0f);
        Tap("GamePlay/BtnPause", 3f);
        Assert.Equal(time, GameScript.Instance.TimeRequire);
        Tap("GamePlay/DialogPause/BtnContinue", 0f);
        // Frames run until the time reaches 0. The cap of 100000 frames keeps a clock that never
        // ends from hanging the test.
        for (int frames = 0; GameScript.Instance.TimeRequire > 0 && frames < 100000; frames++)
            Engine.RunFrame();
        Assert.Equal("Time left: 0", TextOf("GamePlay/TxtTarget"));
        // Zero stays on screen for about a second: the game-over dialog is still hidden after 0.9
        // s and is shown by 1.2 s.
        Engine.RunSeconds(0.9f);
        Assert.Equal("Hide", State("GamePlay/DialogGameOver"));
        Engine.RunSeconds(0.3f);
        Assert.Equal("Show", State("GamePlay/DialogGameOver"));
    }

    /// <summary>
    /// Next level moves LevelIDSelected to 2, while replay and home keep 1.
    /// </summary>
    [Theory]
    [InlineData("BtnNextLevel", NAMES.SCENE_PLAY, 2)]
    [InlineData("BtnReplay", NAMES.SCENE_PLAY, 1)]
    [InlineData("BtnHome", NAMES.SCENE_SECTION, 1)]
    public void LevelCompleteDialogGoesOnReplaysOrGoesHome(string button, string scene, int level)
    {
        Win();
        Tap("GamePlay/DialogLevelComplete/" + button, 2f);
        Assert.Equal(scene, Scene);
        Assert.Equal(level, Progress.LevelIDSelected);
    }

    [Theory]
    [InlineData("BtnReplay", NAMES.SCENE_PLAY)]
    [InlineData("BtnHome", NAMES.SCENE_SECTION)]
    public void GameOverDialogReplaysOrGoesHome(string button, string scene)
    {
        LoseOnMoves();
        Tap("GamePlay/DialogGameOver/" + button, 2f);
        Assert.Equal(scene, Scene);
    }

    [Theory]
    [InlineData("BtnMap", NAMES.SCENE_SECTION)]
    [InlineData("BtnReplay", NAMES.SCENE_PLAY)]
    [InlineData("BtnSound", NAMES.SCENE_PLAY)]
    public void PauseDialogIsReportedAndGoesToTheMapReplaysOrTogglesTheSound(string button, string scene)
    {
        Play(1, 2);
        Tap("GamePlay/BtnPause");
        Assert.Equal("Show", State("GamePlay/DialogPause"));
        Assert.True(GameScript.Instance.Pause);
        string picture = Program.Look();
        // Four buttons are numbered while paused, as many as the dialog's BtnMap, BtnReplay,
        // BtnSound and BtnContinue. The pause button and the tiles show "[-]".
        Assert.Equal(4, Regex.Matches(picture, "\\[\\d+\\]").Count);
        Assert.Contains("BtnPause [-]", picture);
        Assert.Matches("Tile\\d+\\(Clone\\)_\\d+ \\[-\\]", picture);
        Assert.Contains("Firebase: pause_game ", Log);
        Assert.Contains("AppMetrica: pause_game ", Log);
        Assert.Contains("DevToDev: pause_game ", Log);
        Tap("GamePlay/DialogPause/" + button);
        Assert.Equal(scene, Scene);
        // Only the sound button turns SoundOn off. Map and replay leave it on.
        Assert.Equal(button != "BtnSound", Progress.SoundOn);
    }

    [Theory]
    [InlineData(1, 19, "DialogTutorial", "Level1-19Tutorial")]
    [InlineData(3, 1, "DialogTutorial", "Level3-1Tutorial")]
    [InlineData(4, 1, "DialogTutorial", "Level4-1Tutorial")]
    [InlineData(1, 12, "DialogNewFunction", "New: moves are limited!")]
    [InlineData(1, 17, "DialogNewFunction", "New: time is limited!")]
    public void TutorialsAndNoticesPauseTheGameUntilPlay(int island, int level, string dialog, string page)
    {
        // Each kept notice pauses the game. A tutorial shows only its own page, whose pointer
        // moves within 0.3 s, and a notice's message starts with the given text.
        Play(island, level, true);
        Assert.Equal("Show", State("GamePlay/" + dialog));
        Assert.True(GameScript.Instance.Pause);
        if (dialog == "DialogTutorial")
        {
            Assert.Equal(new[] { page }, Find("GamePlay/DialogTutorial").GetComponent<UIDialogTutorial>().Tutorials.Where(x => x.activeSelf).Select(x => x.name));
            RectTransform pointer = (RectTransform)Find("GamePlay/DialogTutorial/" + page + "/Pointer").transform;
            float y = pointer.anchoredPosition.y;
            Engine.RunSeconds(0.3f);
            Assert.NotEqual(y, pointer.anchoredPosition.y);
        }
        else
            Assert.StartsWith(page, TextOf("GamePlay/DialogNewFunction/TxtMessage"));
        Tap("GamePlay/" + dialog + "/BtnPlay");
        Assert.False(GameScript.Instance.Pause);
        Assert.Equal("Hide", State("GamePlay/" + dialog));
    }

    [Fact]
    public void RateMeOpensOnEveryTenthWinUntilRated()
    {
        Start();
        // The win counts 9 and 10 leave the dialog hidden and then show it. Rating with three
        // stars lights stars 1 to 3, opens the store page and saves RateMeDone, so the 20th win
        // shows nothing.
        Progress.GameWonCount = 8;
        Win();
        Assert.Equal("Hide", State("GamePlay/DialogRateMe"));
        Win();
        Assert.Equal("Show", State("GamePlay/DialogRateMe"));
        Tap("GamePlay/DialogRateMe/Star3", 2f);
        Assert.Equal(new[] { "star-light", "star-light", "star-light", "star-dark" },
            Enumerable.Range(1, 4).Select(i => Find("GamePlay/DialogRateMe/Star" + i).GetComponent<UnityEngine.UI.Image>().sprite.name));
        Assert.Contains("OpenURL: https://store.example/app-placeholder", Log);
        Assert.Contains("Firebase: rate_me_click intent=Rate", Log);
        Assert.Equal("Hide", State("GamePlay/DialogRateMe"));
        Assert.True(UserProfileUtils.Load<UserProgress>(NAMES.KEY_USER_PROGRESS).RateMeDone);
        Progress.GameWonCount = 19;
        Win();
        Assert.Equal("Hide", State("GamePlay/DialogRateMe"));
    }

    [Fact]
    public void TextFollowsTheSystemLanguageAndAMissingKeyShowsItself()
    {
        // The current UI culture is set for this thread and restored in finally. Refresh runs
        // after each change so the text tables follow it, and later tests get the default language
        // back.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            Localizator.Refresh();
            Play(1, 1);
            Assert.Equal("Остров 1, уровень 1", TextOf("GamePlay/TxtLevel"));
            Assert.Equal("Пауза", TextOf("GamePlay/DialogPause/Title"));
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Localizator.Refresh();
            Assert.Equal("Play", Localizator.Get("btn_play"));
            // A key with no entry comes back as the key itself.
            Assert.Equal("no_such_key", Localizator.Get("no_such_key"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
            Localizator.Refresh();
        }
    }
}
