using System;
using System.Collections.Generic;

/// <summary>
/// A street pattern (Patterns set) with its rows (PatternDetails set). area1..area3 say in which
/// of the three street areas (Level SHOPPING, CHINA, SLUM) it may appear; normalMode and ttMode in
/// which phases.
/// </summary>
[Serializable]
public class PatternData
{
    public string name;
    public string groupName;
    public bool area1;
    public bool area2;
    public bool area3;
    public bool isTwoLanePattern;
    public bool normalMode;
    public bool ttMode;
    public float weight;
    /// <summary>Number of rows.</summary>
    public int length;
    public List<PatternRowData> rows = new List<PatternRowData>();
}
