using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A fresh world and fresh saved progress for each test; the scenes as the host builds them.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    private readonly List<string> m_errors = new List<string>();

    static GameTest()
    {
        Scenes.Register();
    }

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
        Assert.Empty(m_errors);
    }

    private void OnLog(string text, string stack, LogType type)
    {
        Log.Add(text);
        if (type == LogType.Exception)
            m_errors.Add(text);
    }

    protected static UserProgress Progress { get { return DataLoader.Instance.UserProgress; } }

    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>
    /// Starts as the host does; with the intro already played it goes on to the island map.
    /// </summary>
    protected static void Start(bool introPlayed = true)
    {
        if (introPlayed)
        {
            Progress.IntroSceneIsPlayed = true;
            DataLoader.Instance.SaveUserProgress();
            Engine.Reset();
        }
        Program.Start();
    }

    /// <summary>
    /// Opens a level in PlayScene, as the level list does, and runs its first frames; unless kept,
    /// the notice or tutorial that opens with the level is closed with its Play button.
    /// </summary>
    protected static void Play(int island, int level, bool keepNotice = false)
    {
        if (Scene == string.Empty)
            Start();
        Progress.SectionIDCurrent = island;
        Progress.LevelIDSelected = level;
        Progress.GetSection(island).Levels[level - 1].State = true;
        Engine.LoadScene(NAMES.SCENE_PLAY);
        Engine.RunSeconds(0.2f);
        foreach (string dialog in new[] { "GamePlay/DialogNewFunction", "GamePlay/DialogTutorial" })
        {
            if (!keepNotice && State(dialog) == "Show")
                Tap(dialog + "/BtnPlay", 0f);
        }
    }

    /// <summary>
    /// Finds "a/b/c": the active object a, then its children by name.
    /// </summary>
    protected static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        GameObject go = GameObject.Find(names[0]);
        foreach (string name in names.Skip(1))
            go = go.transform.Find(name).gameObject;
        return go;
    }

    protected static string State(string path)
    {
        return Find(path).GetComponent<Animator>().state;
    }

    protected static string TextOf(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Taps a button that a tap can reach, then lets the given time pass.
    /// </summary>
    protected static void Tap(string path, float seconds = 1f)
    {
        Button button = Find(path).GetComponent<Button>();
        Assert.True(Program.Reachable(button), path + " is not reachable");
        button.onClick.Invoke();
        Engine.RunSeconds(seconds);
    }

    protected static Transform Tile(int cell)
    {
        return Find("GamePlay/SoilRoot").transform.GetChild(cell);
    }

    protected static void TapTile(int cell)
    {
        Tap("GamePlay/SoilRoot/" + Tile(cell).name, 0.1f);
    }

    protected static Soil[] Soils()
    {
        return Find("GamePlay/SoilRoot").GetComponentsInChildren<Soil>(true);
    }

    /// <summary>
    /// The recorded taps that win a level.
    /// </summary>
    protected static int[] Solution(int island, int level)
    {
        string line = File.ReadAllLines("Data/solutions.txt").First(x => x.StartsWith(island + "_" + level + " "));
        return line.Split(' ').Skip(1).Select(int.Parse).ToArray();
    }

    protected static void Win(int island = 1, int level = 1)
    {
        Play(island, level);
        foreach (int cell in Solution(island, level))
            TapTile(cell);
        Engine.RunSeconds(1.5f);
    }
}
