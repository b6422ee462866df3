/*
 * Serializable snapshot of a cell's level and logical position; its lookups scan
 * Grid.Instance.Cells for the Cell with an equal logical position.
 */
using UnityEngine;
using System;

[Serializable]
public class CellLight
{
    public int level;
    public float LogicPosX;
    public float LogicPosY;

    /// <summary>
    /// Writes the stored level to the matched cell's field without calling ChangeLevel, so its
    /// visuals are unchanged; returns null when no cell matches.
    /// </summary>
    public Cell getNewRealCell()
    {
        Cell curCell = new Cell();
        curCell = findByLogicPos(LogicPos());
        if (curCell != null)
        {
            curCell.level = level;
            return curCell;
        }
        return null;
    }

    public Cell getExistRealCell()
    {
       return findByLogicPos(LogicPos()) != null ? findByLogicPos(LogicPos()) : new Cell();
    }

    public Cell findByLogicPos(Vector2 pos)
    {
        foreach (var row in Grid.Instance.Cells)
        {
            foreach (var cell in row)
            {
                if (cell.LogicPos == pos)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Vector2 LogicPos()
    {
        return new Vector2(LogicPosX, LogicPosY);
    }
}
