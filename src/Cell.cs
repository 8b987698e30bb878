/*
 * Cell is a board piece holding an int value and a grid position. CellInfo is a plain copy of
 * those two fields, read out through cellInfo and written back with SetCell, so a cell's state can
 * be stored and restored without the GameObject.
 */
using UnityEngine;

public struct CellInfo
{
    public Vector2 position;
    public int value;

    public CellInfo(Vector2 pos, int val)
    {
        position = pos;
        value = val;
    }
}

public class Cell : MonoBehaviour
{
    public int value;
    public Vector2 position;

    public CellInfo cellInfo
    {
        get
        {
            return new CellInfo(position, value);
        }
    }

    public void SetCell(CellInfo _cellInfo)
    {
        value = _cellInfo.value;
        position = _cellInfo.position;
    }

    public static Cell CreateCell(GameObject prefab, Transform parent, int value, SkinType skin)
    {
        // The scale is set on the prefab itself before Instantiate, so the new clone starts at 0.7
        // by 0.7 and the prefab object keeps that scale afterwards.
        prefab.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        GameObject cellObject = Instantiate(prefab, parent.position, Quaternion.identity, parent);
        Cell cell = cellObject.GetComponent<Cell>();
        return cell;
    }
}
