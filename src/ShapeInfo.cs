/*
 * Holds one shape's cells, whether it is filled on the board, an index and a rotation angle, all
 * set together by SetShapeInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ShapeInfo
{
	public List<CellInfo> _cells ;
	public bool filledOnBoard ;
	public int index;
	public int rotationAngle;

	public void SetShapeInfo(List<CellInfo> cells,bool _filledOnBoard,int idx,int angle)
	{
		_cells = cells;
		filledOnBoard = _filledOnBoard;
		index = idx;
		rotationAngle = angle;
	}
}
