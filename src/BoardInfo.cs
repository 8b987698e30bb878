using System.Collections.Generic;

/// <summary>
/// The tutorial board's layout: one CellMoldInfo per slot, by column and row.
/// </summary>
public struct BoardInfo
{
    public List<List<CellMoldInfo>> _cellMoldInfo;
}
