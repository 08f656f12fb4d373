using System;

/// <summary>
/// One row of a pattern: a cell per lane, null where the lane has nothing.
/// </summary>
[Serializable]
public class PatternRowData
{
    public CellData[] cells;
}
