using System;

/// <summary>
/// One weighted choice of how many hover enemies a run gets at a difficulty level.
/// </summary>
[Serializable]
public class HoverEnemyFrequency
{
    public int numberOfEnemeis;
    public float weight;
}
