using System;

/// <summary>
/// The "version" resource: shown as "Major.Minor.Build".
/// </summary>
[Serializable]
public class BuildVersion
{
    public int Major;
    public int Minor;
    public int Build;

    public override string ToString()
    {
        return string.Format("{0}.{1}.{2}", Major, Minor, Build);
    }
}
