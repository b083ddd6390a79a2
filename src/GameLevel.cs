/// <summary>
/// Serializable per-level record holding an ID, a State flag, a turn count and a time.
/// </summary>
[System.Serializable]
public class GameLevel
{
    public int ID;
    public bool State;
    public int Turns;
    public int Time;
}
