/*
 * Replays every line of Data/solutions.txt, each an "island_level" tag followed by the tile cells
 * to tap. For each level it checks that the game is not over before the taps, that the completion
 * dialog shows after them, and that the next level is open.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Every level the map offers loads, starts unsolved and is won by its recorded taps.
    /// </summary>
    [Fact]
    public void EveryLevelIsWonByItsRecordedTaps()
    {
        Start();
        foreach (string line in File.ReadAllLines("Data/solutions.txt"))
        {
            string[] words = line.Split(' ');
            int island = int.Parse(words[0].Split('_')[0]), level = int.Parse(words[0].Split('_')[1]);
            Play(island, level);
            Engine.RunSeconds(0.5f);
            Assert.False(GameScript.Instance.isGameOver, line + " is over before a tap");
            foreach (string cell in words.Skip(1))
                TapTile(int.Parse(cell));
            Engine.RunSeconds(1.5f);
            Assert.True(State("GamePlay/DialogLevelComplete") == "Show", line + " is not won");
            // Levels is zero-based and level numbers start at 1, so Levels[level] is the next
            // level. Level 30, the last of an island, has none.
            Assert.True(level == 30 || Progress.GetSection(island).Levels[level].State, line + " opens no next level");
        }
    }
}
