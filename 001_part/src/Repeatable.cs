/*
 * Holds a position plus candidate start, middle and end objects for one repeatable segment.
 */
using UnityEngine;

[System.Serializable]
public class Repeatable
{
    public RepeatablePosition position;
    public System.Collections.Generic.List<GameObject> possibleStart;
    public System.Collections.Generic.List<GameObject> possibleMiddle;
    public System.Collections.Generic.List<GameObject> possibleEnd;

    /// <summary>
    /// The copy gets new lists, so adding or removing candidates leaves the original's lists
    /// untouched, though the GameObjects are shared.
    /// </summary>
    public Repeatable(Repeatable original)
    {
        this.position = original.position;
        this.possibleStart = new System.Collections.Generic.List<GameObject>(original.possibleStart);
        this.possibleMiddle = new System.Collections.Generic.List<GameObject>(original.possibleMiddle);
        this.possibleEnd = new System.Collections.Generic.List<GameObject>(original.possibleEnd);
    }
}
