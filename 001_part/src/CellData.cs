using System;

/// <summary>
/// One lane of a pattern row. objectName and enemyId name map object groups; moveMark is
/// "start", "end" or null.
/// </summary>
[Serializable]
public class CellData
{
    /// <summary>The object group that leaves a lane open.</summary>
    public const string EMPTY = "empty";

    public string objectName;
    public string enemyId;
    public string moveMark;

    /// <summary>A cell is empty when it places no object (an enemy alone still counts as empty).</summary>
    public virtual bool IsEmpty()
    {
        return string.IsNullOrEmpty(objectName) || objectName == EMPTY;
    }
}
