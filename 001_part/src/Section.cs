/*
 * Plain serializable map data: a bridge description, a cell per lane, a row of three lanes, and a
 * row-lane position.
 */
using UnityEngine;

[System.Serializable]
public class Bridge
{
    public BridgeType type;
    public Side side;
    public int length;
    public int position;
}

[System.Serializable]
public class Cell
{
    public string fillType;
    public string airFillType;

    public int id;
    public int startPoint;
    public int endPoint;
    public string enemyType;

    public Cell()
    {
        // -1 marks unset id and points; fill type starts as NOTHING.
        id = -1;
        startPoint = -1;
        endPoint = -1;
        fillType = "NOTHING";
    }
}

[System.Serializable]
public class Row
{
    public Cell[] lanes;

    public Row()
    {
        // Array entries start null; cells must be assigned separately.
        lanes = new Cell[3];
    }
}

[System.Serializable]
public class MapPosition
{
    public int row;
    public int lane;

    public MapPosition(int newRow, int newLane)
    {
        row = newRow;
        lane = newLane;
    }
}
