using System;

/// <summary>
/// One weighted variant of a boss attack (BossSequences set); attackSequenceSpeed scales the
/// attack's waits and animations (1 is normal speed).
/// </summary>
[Serializable]
public class BossSequence
{
    public float weight;
    public float attackSequenceSpeed;
}
