using System;

/// <summary>
/// One weighted choice of a map object group (ObjectGroups and EnemyGroups sets): the prefab a
/// pattern cell or an enemy slot turns into.
/// </summary>
[Serializable]
public class MapObjectData
{
    public string prefabName;
    public float weight;
}
