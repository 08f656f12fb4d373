using System;

/// <summary>
/// Marks the pizza icon of the HUD (PizzaManager flies pizzas to it and fades it).
/// </summary>
[Serializable]
public class PizzaIconMarker : HudMarker<PizzaIconMarker>
{
}
