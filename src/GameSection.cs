/*
 * Serializable group of levels identified by a section ID.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameSection
{
    public int ID;
    public List<GameLevel> Levels;
}
