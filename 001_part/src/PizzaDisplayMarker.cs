using System;

/// <summary>
/// Marks the pizza count label of the HUD (PizzaManager writes its UILabel).
/// </summary>
[Serializable]
public class PizzaDisplayMarker : HudMarker<PizzaDisplayMarker>
{
}
