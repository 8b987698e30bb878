/*
 * CellMold is a board slot that records whether a cell fills it, its position and an int value.
 * CellMoldInfo is the copyable form of those three fields, returned by _CellMoldInfo.
 */
using UnityEngine;

public struct CellMoldInfo
{
    public bool IsFilledByCell;
    public Vector2 position;
    public int value;

    /// <summary>
    /// The third argument, named skin, is stored in value.
    /// </summary>
    public CellMoldInfo(bool isFilledByCell, Vector2 pos, int skin)
    {
        IsFilledByCell = isFilledByCell;
        position = pos;
        value = skin;
    }
}

public class CellMold : MonoBehaviour
{
    public bool IsFilledByCell;
    public Vector2 position;
    public int value;

    CellMoldInfo cellMoldInfo;
    public CellMoldInfo _CellMoldInfo
    {
        get
        {
            // The cached field is rebuilt on every read, so the result reflects the public fields
            // as they are now.
            cellMoldInfo = new CellMoldInfo(IsFilledByCell, position, value);
            return cellMoldInfo;
        }
    }
}
