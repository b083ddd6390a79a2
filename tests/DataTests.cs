/*
 * Checks the CSV reader for tables with one column per language, and the round trip of saved user
 * progress. Parse runs CSVParser with a callback that captures the parsed table, keyed first by
 * column header and then by row key. A null result means the callback never ran, which is how a
 * rejected table shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    /// <summary>
    /// Returns null if the parser never calls back. Otherwise it returns the table the callback
    /// received.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> Parse(string text)
    {
        Dictionary<string, Dictionary<string, string>> result = null;
        new CSVParser().Parse(text, dict => result = dict);
        return result;
    }

    /// <summary>
    /// The cases are: a quoted field with a comma and doubled quotes that reads as a, "b"; CRLF
    /// line ends; no final newline; a repeated key where the first value wins; and an empty last
    /// field that gives an empty string rather than a missing entry.
    /// </summary>
    [Theory]
    [InlineData("key,English\nhi,\"a, \"\"b\"\"\"\n", "a, \"b\"")]
    [InlineData("key,English\r\nhi,Hello\r\n", "Hello")]
    [InlineData("key,English\nhi,Hello", "Hello")]
    [InlineData("key,English\nhi,Hello\nhi,Again\n", "Hello")]
    [InlineData("key,Russian,English\nhi,Privet,", "")]
    public void CsvParserReadsQuotesLineEndsAndKeepsTheFirstOfARepeatedKey(string text, string expected)
    {
        Assert.Equal(expected, Parse(text)["English"]["hi"]);
    }

    [Fact]
    public void CsvParserRejectsARowWithTheWrongFieldCount()
    {
        // The header has three fields but the row has two, and the whole table is rejected, not
        // just that row.
        Assert.Null(Parse("key,English,Russian\nhi,Hello\n"));
    }

    [Fact]
    public void UserProgressIsSavedAndLoadedBackAndAMissingKeyGivesANewOne()
    {
        // The base class clears PlayerPrefs before each test, so this first Load finds nothing
        // saved and gives a new progress whose current island is 1.
        Assert.Equal(1, UserProfileUtils.Load<UserProgress>("user_progress").SectionIDCurrent);
        UserProgress progress = new UserProgress { IntroSceneIsPlayed = true, SoundOn = false, GameWonCount = 7, SectionIDCurrent = 3 };
        progress.GameSections = new List<GameSection> { new GameSection { ID = 3, Levels = new List<GameLevel> { new GameLevel { ID = 2, State = true } } } };
        UserProfileUtils.Save(progress, "user_progress");

        UserProgress loaded = UserProfileUtils.Load<UserProgress>("user_progress");
        Assert.True(loaded.IntroSceneIsPlayed);
        Assert.False(loaded.SoundOn);
        Assert.Equal(7, loaded.GameWonCount);
        Assert.True(loaded.GetSection(3).Levels[0].State);
        Assert.Equal(2, loaded.GetSection(3).Levels[0].ID);
    }
}
