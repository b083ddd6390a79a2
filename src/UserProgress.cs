/*
 * Serializable player save state: intro and rating flags, the sound setting, play and win
 * counters, the current section and level choices, and per-section level progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class UserProgress
{
    public bool IntroSceneIsPlayed;
    public bool SoundOn = true;
    public int GamePlayedCount;
    public int GameWonCount;
    public int SectionIDCurrent = 1;
    public int LevelIDSelected = 1;
    public int LevelIDLastFinished = 1;
    public bool RateMeDone = false;
    public List<GameSection> GameSections;

    public GameSection GetSection(int id)
    {
        // Returns null when no section has the ID; GameSections must be non-null.
        return GameSections.Where(x => x.ID.Equals(id)).FirstOrDefault();
    }
}
