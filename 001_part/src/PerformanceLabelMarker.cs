using System;

/// <summary>
/// Marks the performance label of the rooftop target events (TargetEventManager reads its UILabel).
/// </summary>
[Serializable]
public class PerformanceLabelMarker : HudMarker<PerformanceLabelMarker>
{
}
