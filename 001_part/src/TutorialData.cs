using System;

/// <summary>
/// One driving tutorial step (Tutorials set), in order.
/// </summary>
[Serializable]
public class TutorialData
{
    public TutorialType pointerType;
    /// <summary>1-based lane the van is moved to; 0 leaves it where it is.</summary>
    public int forceLane;
    /// <summary>Seconds steering stays locked after the prompt shows.</summary>
    public float lockControlsTime;
    public bool pauseToPreventFailure;
}
