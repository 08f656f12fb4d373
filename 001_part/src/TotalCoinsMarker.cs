using System;

/// <summary>
/// Marks the total coins label of the rooftop target events (TargetEventManager reads its UILabel and ParticleSystem).
/// </summary>
[Serializable]
public class TotalCoinsMarker : HudMarker<TotalCoinsMarker>
{
}
