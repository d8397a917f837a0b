using System;
using System.Collections.Generic;

/// <summary>
/// The player's progress, one PackProgress per pack; BinaryFormatter writes it to Prog.bytes, so
/// the type and field names must stay as they are.
/// </summary>
[Serializable]
public class GameProgress
{
    public List<PackProgress> Progress = new List<PackProgress>();
}

/// <summary>
/// One state per level of the pack: 0 open, 1 locked, 2 done, 3 skipped.
/// </summary>
[Serializable]
public class PackProgress
{
    public List<int> Pack = new List<int>();
}
