using System;

/// <summary>
/// Marks the combo label of the rooftop target events (TargetEventManager reads its UILabel).
/// </summary>
[Serializable]
public class ComboLabelMarker : HudMarker<ComboLabelMarker>
{
}
