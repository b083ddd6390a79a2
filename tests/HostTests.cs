/*
 * Drives the game only through the text host. Program.Look returns the current scene as text with
 * numbered buttons, and Click looks up a name's number in the last picture and sends a click
 * command with it. The single test walks a first run through the intro pages, the island map, the
 * level list and a win of level 1-1. It then restarts the engine to check where a second run
 * opens.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HostTests : GameTest
{
    private static string s_picture;

    private static string Look()
    {
        return s_picture = Program.Look();
    }

    /// <summary>
    /// Taps the button the last picture numbered for this object, then lets the time pass.
    /// </summary>
    private static void Click(string name, float wait = 0f)
    {
        // For "Island1 [1]" this captures 1. A name shown as "[-]" has no number and fails the
        // match.
        Match number = Regex.Match(s_picture, "\\b" + Regex.Escape(name) + " \\[(\\d+)\\]");
        Assert.True(number.Success, name + " has no number in:\n" + s_picture);
        Assert.StartsWith("clicked", Program.Command(new[] { "click", number.Groups[1].Value }));
        Engine.RunSeconds(wait);
        // Refreshes s_picture so the next Click and the assertions read the scene as it is after
        // the wait.
        Look();
    }

    [Fact]
    public void FirstRunPlaysTheIntroAndLevelOneOneAndASecondRunStartsAtTheMap()
    {
        Program.Start();
        string[] lines = { "The lake has dried up", "Turn the pipes", "Every sprout needs", "The water wizard" };
        Assert.Contains(lines[0], Look());
        Click("BtnText");
        Assert.Contains(lines[1], s_picture);
        Click("BtnText");
        Assert.Contains(lines[2], s_picture);
        Click("BtnText", 1f);
        Assert.Contains(lines[3], s_picture);
        Click("BtnText", 2f);

        Assert.Contains("== SectionScene ==", s_picture);
        Assert.True(UserProfileUtils.Load<UserProgress>("user_progress").IntroSceneIsPlayed);
        Assert.Contains(Log, x => x.StartsWith("Firebase: show_page page=Islands"));
        Assert.Matches("Island1 \\[1\\] image:island-1\n", s_picture);
        Assert.Matches("Island2 \\[2\\] \\(grey\\)", s_picture);
        Assert.Contains("\"ver.1.0.1\"", s_picture);
        Click("Island1", 1f);

        Assert.Contains("== LevelScene ==", s_picture);
        Assert.Matches("\\[1\\] image:level-button-\\d\n  Text \"1\"\n", s_picture);
        Assert.Matches("\\[-\\] image:level-button-\\d\n  Text \"2\"\n", s_picture);
        Click("LevelButton(Clone)", 1f);

        Assert.Contains("== PlayScene ==", s_picture);
        // These two tile taps win level 1-1, after which the completion message "1 - 1" is in the
        // picture.
        Click("Tile3(Clone)_12");
        Click("Tile1(Clone)_17");
        Assert.Contains("TxtMessage \"1 - 1\"", s_picture);
        Click("BtnHome", 1f);
        Click("Island1", 1f);
        // Level 2 now has a number instead of "[-]", so the win opened it.
        Assert.Matches("\\[2\\] image:level-button-\\d\n  Text \"2\"\n", s_picture);

        // The saved progress outlives Engine.Reset, so the second start skips the intro and opens
        // the map.
        Engine.Reset();
        Program.Start();
        Assert.Contains("== SectionScene ==", Look());
    }
}
