using System;

/// <summary>
/// One obstacle kind from the Obstacles set, keyed by the obstacle's sheet id.
/// </summary>
[Serializable]
public class ObstacleData
{
    /// <summary>What the van hears when it hits or shoots the obstacle.</summary>
    [Serializable]
    public enum ObstacleMaterial
    {
        WOOD,
        METAL
    }

    /// <summary>A blocking obstacle stops the van instead of only damaging it.</summary>
    public bool blocking;
    public bool isPit;
    public float damage;
    public float hitPoints;
    public bool isInvulnerable;
    public bool targetable;
    public bool showsTarget;
    /// <summary>Farthest distance at which the van may target it.</summary>
    public float targetRange;
    public ObstacleMaterial material;
}
