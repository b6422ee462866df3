/*
 * Serializable group of lists of cell snapshots and nested integer levels, kept by kind of cell
 * change.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BackMovesLists
{
    public List<CellLight> NewCell = new List<CellLight>();
    public List<List<CellLight>> PreCells = new List<List<CellLight>>();
    public List<List<CellLight>> NextCells = new List<List<CellLight>>();
    public List<List<CellLight>> MergedCells = new List<List<CellLight>>();
    public List<List<List<int>>> LevelQueue = new List<List<List<int>>>();
}
