/*
 * Builds, lays out and animates a puzzle piece of one to four cells, created either from weighted
 * random values or from saved CellInfo data. Each cell has a logical grid position on the unit
 * square in cellPositions, sometimes shifted by half a unit. The layout methods turn that position
 * into a centred local position scaled by 0.7 × TenxConst.cellDistanceOnBoard and record the
 * results in originalPos, in cells order. rotationAngle names the current arrangement and is read
 * by GetListCellNeighboor, the rotation coroutines and SetPositioOnDrag. Rotations lock touch
 * through GameController, tween with DOTween, then update the logical positions and call
 * SetOriginalPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Shape : MonoBehaviour
{
    /// <summary>
    /// Corners of the unit square in the order bottom-left, top-left, top-right, bottom-right (y
    /// up), so the entry at index−1 is the next corner counter-clockwise. RandomCells gives cell i
    /// corner i, the three-cell layouts pick corners that are consecutive in this order, and
    /// ChangePos steps a position back one index (wrapping 0 to 3) to rotate it.
    /// </summary>
    public static Vector2[] cellPositions = new Vector2[]{
        new Vector2(0, 0),
        new Vector2(0, 1),
        new Vector2(1, 1),
        new Vector2(1, 0)
    };
    /// <summary>
    /// The eight grid offsets around a cell, clockwise from top-left: index 1 is up, 3 is right, 5
    /// is down and 7 is left. GetListCellNeighboor picks entries by index, so this order must not
    /// change.
    /// </summary>
    public static List<Vector2> list8ElementsAround = new List<Vector2>()
    {
        new Vector2(-1, 1),
        new Vector2(0, 1),
        new Vector2(1, 1),
        new Vector2(1, 0),
        new Vector2(1, -1),
        new Vector2(0, -1),
        new Vector2(-1, -1),
        new Vector2(-1, 0) 
    };

    /// <summary>
    /// Prefab instantiated by Cell.CreateCell for every new cell in GetListCell and RandomCells.
    /// </summary>
    public GameObject cellPrefab;

    public GameObject lightHat;
    public GameObject lightHatTemp;
    public SkinManager skinManager;
    public Sprite spriteTransparentCell;

    public List<Cell> cells; //Danh sách cells trong shape
    public bool filledOnBoard; //Shape đã đền trên board ?
    public int index; //Respawn index

    /// <summary>
    /// Layouts set 0, 45, 90 or 135 for two cells and 0, 90, 180 or 270 for three; one- and
    /// four-cell shapes are reset to 0.
    /// </summary>
    public int rotationAngle; //Góc quay của Shape
    /// <summary>
    /// Backing object for _ShapeInfo. GetListCell reads its filledOnBoard flag, so it must be
    /// assigned before cells are built from it.
    /// </summary>
    private ShapeInfo shapeInfo;
    public float distanceOfCellWhenDrag; //Coordinate distance of cells when shape picked on left right mold
    public float distanceOfCellWhenOnMold; //Coordinate distance of cells when in mold
    /// <summary>
    /// Entries follow the order of cells, and the SetAllCellLocalPostion methods look them up by
    /// cells.IndexOf. Any reorder of cells needs a rebuild through SetOriginalPos or a layout
    /// method.
    /// </summary>
    public List<Vector3> originalPos; // Vi tri ban dau (neu la 1 cell thì list lưu 1 vị trí)

    /// <summary>
    /// True while the magic-hat shrink is applied, so the enter and exit methods each apply their
    /// offset once even if they are called repeatedly.
    /// </summary>
    private bool isScaleToSmall;

    /// <summary>
    /// Save/restore bridge. The getter refreshes the stored shapeInfo object from the live cells,
    /// flag, index and angle, then returns that same object. The setter stores the value first,
    /// because GetListCell reads shapeInfo.filledOnBoard, and then builds new cell objects from its
    /// cell list.
    /// </summary>
    public ShapeInfo _ShapeInfo
    {
        get
        {
            List<CellInfo> list = GetListCellInfo();
            shapeInfo.SetShapeInfo(list, filledOnBoard, index, rotationAngle);
            return shapeInfo;
        }
        set
        {
            shapeInfo = value;
            // Creates new child cells under this object; the cells list is replaced, not merged.
            cells = GetListCell(shapeInfo._cells);
            filledOnBoard = shapeInfo.filledOnBoard;
            index = shapeInfo.index;
            rotationAngle = shapeInfo.rotationAngle;    
        }
    }

    public void Awake()
    {
        // Awake runs when the object becomes active, so a _ShapeInfo assigned afterwards replaces
        // this default.
        filledOnBoard = false;
        skinManager = SkinManager.instance;
    }

    //Get list cells from list celInfos
    public List<Cell> GetListCell(List<CellInfo> listCellInfo)
    {
        // Builds one Cell per CellInfo, in list order. Sprites come from the current skin indexed
        // by cellInfo.value, or from skin1 in tutorial mode. A shape already filled on the board
        // gets the transparent sprite for each cell instead, and its BoxCollider2D is disabled.
        List<Cell> result = new List<Cell>();
        //Currrent skin sprites
        List < Sprite > skinCurrentSprites = SkinManager.instance.GetCurrentSkin();
        if (GameController.instance.tutorialMode)
        {
            skinCurrentSprites = SkinManager.instance.skin1;
        }
        foreach (CellInfo cellInfo in listCellInfo)
        {
            // Restored cells are created with SkinType.SkinA whatever the current skin is; only
            // the sprite set below follows the skin.
            Cell cell = Cell.CreateCell(cellPrefab, this.gameObject.transform, cellInfo.value, SkinType.SkinA);
            cell.SetCell(cellInfo);
            if (shapeInfo.filledOnBoard)
            {
                SpriteHelper.ChangeSprite(cell.gameObject, spriteTransparentCell);
            }
            else
            {
                SpriteHelper.ChangeSprite(cell.gameObject, skinCurrentSprites[cellInfo.value]);
            }
            result.Add(cell);
        }
        if (shapeInfo.filledOnBoard)
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }
        return result;
    }

    //Get list cellinfo from list cells
    public List<CellInfo> GetListCellInfo()
    {
        // Collects each cell's cellInfo into a new list, in cells order, so a saved list rebuilds
        // through GetListCell in the same order.
        List<CellInfo> list = new List<CellInfo>();
        foreach (Cell cell in cells)
        {
            list.Add(cell.cellInfo);
        }
        return list;
    }

    //Sinh ra cac cell con
    public void DrawCells(int cellsCount)
    {
        // A shape restored as filled on the board keeps its cells; only a free shape gets new
        // random ones.
        if (!filledOnBoard)
            RandomCells(cellsCount);
    }

    /// <summary>
    /// Restored cells already carry their positions and rotationAngle.
    /// SetPositionAllCellWithoutRandom only lays them out and does not re-randomise the layout the
    /// way SetPositionAllCell does.
    /// </summary>
    public void DrawSavedCells()
    {
        SetPositionAllCellWithoutRandom();
    }

    //Ham random cells tu 1-4 cells
    public void RandomCells(int cellsCount)
    {
        // Replaces cells with cellsCount new cells holding weighted random values. A cellsCount
        // above 4 would index past cellPositions.
        List<Sprite> sprites = SkinManager.instance.GetCurrentSkin();
        SkinType skinType = SkinManager.instance.GetCurrentSkinType();

        cells = new List<Cell>();
        for (int i = 0; i < cellsCount; i++)
        {
            int cellValue = RandomCellValue();
            Cell cell = Cell.CreateCell(cellPrefab, this.gameObject.transform, cellValue, skinType);
            // Cell i gets corner i, so the new cells start in cellPositions order;
            // SetPositionAllCell may rearrange them for two and three cells.
            CellInfo cellInfo = new CellInfo(cellPositions[i], cellValue);
            cell.SetCell(cellInfo);
            // The value doubles as the sprite index, so the skin list needs at least seven sprites
            // to cover RandomCellValue's range of 0 to 6.
            SpriteHelper.ChangeSprite(cell.gameObject, sprites[cellValue]);
            cells.Add(cell);
        }
        // Only a full 2x2 shape is checked against the pattern table, since ClearDeathBlocks works
        // on a four-slot array.
        if (cellsCount == 4)
            ClearDeathBlocks();
        SetPositionAllCell();
    }
    public void ClearDeathBlocks()
    {
        // Rerolls all four values until they match no row in CheckIsDeathBlock, then writes them
        // back and refreshes each sprite. Each cell's slot is its index in cells, so the check
        // depends on where each value sits; the method expects exactly four cells.
        List<Sprite> sprites = SkinManager.instance.GetCurrentSkin();
        int[] listCellValue = new int[] { -1, -1, -1, -1 };
        foreach (Cell c in this.cells)
        {
            listCellValue[cells.IndexOf(c)] = c.value;
        }

        // Each retry draws a fresh set of four values, so the loop ends only when a non-matching
        // set comes up; the number of retries is random.
        while (CheckIsDeathBlock(listCellValue))
        {
            listCellValue = GenerateCellsValue();
        }

        // Only values and sprites change here; cell objects and positions stay as they were.
        foreach (Cell c in this.cells)
        {
            c.value = listCellValue[cells.IndexOf(c)];
            SpriteHelper.ChangeSprite(c.gameObject, sprites[c.value]);
        }
    }
    //Get first cell of shape
    public Cell GetMainCell() { return cells[0]; }
    //Get list cell neighbour xung quanh shape
    public List<Vector2> GetListCellNeighboor()
    {
        // Returns the grid offsets from cells[0] to each other cell for the current layout, in
        // cells order. Example: a two-cell shape at angle 45 has cells at (-0.5,0) and (0.5,1), a
        // step of (1,1), which is list8ElementsAround[2]. One cell, or a count outside 2 to 4,
        // gives null; an angle not listed for its count gives an empty list.
        List<Vector2> list = new List<Vector2>();
        switch (cells.Count)
        {
            case 1:
                return null;
            case 2:
                switch (rotationAngle)
                {
                    case 0:
                        list.Add(list8ElementsAround[3]);
                        break;
                    case 45:
                        list.Add(list8ElementsAround[2]);
                        break;
                    case 90:
                        list.Add(list8ElementsAround[1]);
                        break;
                    case 135:
                        list.Add(list8ElementsAround[4]);
                        break;
                    default:
                        break;
                }
                break;
            case 3:
                switch (rotationAngle)
                {
                    // At angle 0 the three cells sit at (1,0), (0,0) and (0,1), so from cells[0]
                    // the others are left (-1,0) and up-left (-1,1).
                    case 0:
                        list.Add(list8ElementsAround[7]);
                        list.Add(list8ElementsAround[0]);
                        break;
                    case 90:
                        list.Add(list8ElementsAround[5]);
                        list.Add(list8ElementsAround[6]);
                        break;
                    case 180:
                        list.Add(list8ElementsAround[3]);
                        list.Add(list8ElementsAround[4]);
                        break;
                    case 270:
                        list.Add(list8ElementsAround[1]);
                        list.Add(list8ElementsAround[2]);
                        break;
                    default:
                        break;
                }
                break;
            case 4:
                // The square keeps cells[0] at (0,0), because RotateShape4Cells re-orders the list
                // after each turn, so the others are up, up-right and right.
                list.Add(list8ElementsAround[1]);
                list.Add(list8ElementsAround[2]);
                list.Add(list8ElementsAround[3]);
                break;
            default:
                return null;
        }
        return list;
    }

    public bool CheckIsDeathBlock(int[] list)
    {
        // Returns true when the first four entries of list equal any row below slot by slot. count
        // tallies the matching slots for one row and is reset before the next row. Example:
        // {6,5,6,5} scores four on its row and returns true, while {6,5,6,4} reaches only three
        // there. A list shorter than four throws.
        List<int[]> lists = new List<int[]>();
        #region All lists

        lists.Add(new int[] { 6, 6, 6, 6 });
        lists.Add(new int[] { 6, 6, 5, 6 });
        lists.Add(new int[] { 6, 6, 6, 5 });
        lists.Add(new int[] { 6, 5, 6, 6 });
        lists.Add(new int[] { 5, 6, 6, 6 });
        lists.Add(new int[] { 5, 6, 5, 6 });
        lists.Add(new int[] { 6, 5, 6, 5 });
        lists.Add(new int[] { 6, 5, 6, 5 });
        lists.Add(new int[] { 5, 5, 6, 6 });
        lists.Add(new int[] { 6, 5, 5, 6 });
        lists.Add(new int[] { 6, 6, 5, 5 });
        lists.Add(new int[] { 5, 6, 6, 5 });
        #endregion

        int count = 0;
        foreach (int[] x in lists)
        {
            for (int i = 0; i < 4; i++)
            {
                if (x[i] == list[i])
                {
                    count++;
                }
            }
            if (count == 4)
            {
                return true;
            }
            count = 0;
        }
        return false;
    }
    public int[] GenerateCellsValue()
    {
        // Draws four independent values with RandomCellValue's weighting; ClearDeathBlocks calls
        // it for each retry.
        int[] listCellValue = new int[] { -1, -1, -1, -1 };

        for (int i = 0; i < 4; i++)
        {
            int cellValue = RandomCellValue();
            listCellValue[i] = cellValue;
        }

        return listCellValue;
    }

    public void ShowLightHat()
    {
        // Shows the effect through the MagicHatEffectManager singleton, using its tutorial variant
        // while GameController is in tutorial mode.
        if (GameController.instance.tutorialMode)
        {
            MagicHatEffectManager.instance.ShowEffectTutorial();
        }
        else
        {
            MagicHatEffectManager.instance.ShowEffect();
        }
    }
    public void HideLightHat()
    {
        MagicHatEffectManager.instance.HideEffect();
    }

    //Tinh toán vị trí các ô
    public void CalculateOriginalPos()
    {
        // Computes the laid-out local positions without moving any cell, so CellsMoveToInitialPos
        // can tween toward them. beginX is the spacing between neighbouring cells. The per-count
        // offsets centre the layout's bounding box on the shape's origin, and each laid-out cell
        // gets z = -5.
        float beginX = TenxConst.cellDistanceOnBoard * 0.7f;
        float offsetY = 0f;
        int Z = 5;
        originalPos = new List<Vector3>();
        #region Count==4
        switch (cells.Count)
        {
            case 1:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX, c.position.y * beginX + offsetY, -Z);
                    originalPos.Add(pos);
                }
                break;
            case 2:
                foreach (Cell c in cells)
                {
                    // For two cells y is shifted down half a step. With beginX = 1.4 the
                    // horizontal pair (-0.5,0.5),(0.5,0.5) lands at (-0.7,0) and (0.7,0), and the
                    // vertical pair (0,0),(0,1) lands at (0,-0.7) and (0,0.7).
                    Vector3 pos = new Vector3(c.position.x * beginX, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    originalPos.Add(pos);
                }
                break;
            case 3:
                foreach (Cell c in cells)
                {
                    // Three cells use the 2x2 box's centring, so an L sits where the same cells of
                    // a full square would. With beginX = 1.4, corner (1,1) lands at (0.7,0.7).
                    Vector3 pos = new Vector3(c.position.x * beginX - beginX / 2f, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    originalPos.Add(pos);
                }
                break;
            case 4:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX - beginX / 2f, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    originalPos.Add(pos);
                }
                break;
            default:
                break;
        }
        #endregion
    }
    public void SetPositionAllCellWithoutRandom()
    {
        // Same arithmetic as CalculateOriginalPos, but it also writes each result into the cell's
        // localPosition at once, with no tween. rotationAngle is left untouched, so positions and
        // an angle already set by a restore or by ChangeShape are kept.
        float beginX = TenxConst.cellDistanceOnBoard * 0.7f ;
        float offsetY = 0f;
        int Z = 5;
        originalPos = new List<Vector3>();
        #region Count==4
        switch (cells.Count)
        {
            case 1:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX, c.position.y * beginX + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                break;
            case 2:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                break;
            case 3:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX - beginX / 2f, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                break;
            case 4:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX - beginX / 2f, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                break;
            default:
                break;
        }
        #endregion
    }
    //Tinh toán vị trí các ô
    public void SetPositionAllCell()
    {
        // Lays out freshly randomised cells. For two and three cells it first picks a random
        // arrangement, which also sets rotationAngle, then places the cells as
        // CalculateOriginalPos would. One- and four-cell shapes have a single arrangement, so
        // their angle is reset to 0.
        float beginX = TenxConst.cellDistanceOnBoard*0.7f;
        float offsetY = 0f;
        int Z = 5;
        originalPos = new List<Vector3>();
        #region Count==4
        switch (cells.Count)
        {
            case 1:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX, c.position.y * beginX + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                rotationAngle = 0;
                break;
            case 2:
                // Must run before the loop, because it overwrites the logical positions that the
                // loop converts into local positions.
                RandomShape2Cells();
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                break;
            case 3:
                RandomShape3Cells();
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX - beginX / 2f, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                break;
            case 4:
                foreach (Cell c in cells)
                {
                    Vector3 pos = new Vector3(c.position.x * beginX - beginX / 2f, c.position.y * beginX - beginX / 2f + offsetY, -Z);
                    c.transform.localPosition = pos;
                    originalPos.Add(pos);
                }
                rotationAngle = 0;
                break;
            default:
                break;
        }
        #endregion
    }
    //set original pos
    public void SetOriginalPos()
    {
        // Records the cells' current local positions as originalPos, in cells order; the rotation
        // coroutines call it once their tweens end. rotationAngle is zeroed for one and four
        // cells, whose neighbour offsets do not depend on the angle.
        originalPos = new List<Vector3>();
        switch (cells.Count)
        {
            case 1:
                foreach (Cell c in cells)
                {
                    Vector3 pos = c.transform.localPosition;
                    originalPos.Add(pos);
                }
                rotationAngle = 0;
                break;
            case 2:
                foreach (Cell c in cells)
                {
                    Vector3 pos = c.transform.localPosition;
                    originalPos.Add(pos);
                }
                break;
            case 3:
                foreach (Cell c in cells)
                {
                    Vector3 pos = c.transform.localPosition;
                    originalPos.Add(pos);
                }
                break;
            case 4:
                foreach (Cell c in cells)
                {
                    Vector3 pos = c.transform.localPosition;
                    originalPos.Add(pos);
                }
                rotationAngle = 0;
                break;
            default:
                break;
        }
    }
    //Ham sinh ngau nhien cach vi tri cac cell
    public void RandomShape2Cells()
    {
        // Range with int arguments excludes the upper bound, so shapeRandom is 1 to 4, each
        // equally likely. The half-unit shifts make each pair symmetric about the origin after
        // layout, and in every case cells[0] is the left cell, or the lower one when the pair is
        // vertical.
        int shapeRandom = UnityEngine.Random.Range(1, 5);
        switch (shapeRandom)
        {
            case 1:
                //((◕ᴗ◕✿)hinh nay la hinh tro)
                cells[0].position = cellPositions[0];
                cells[1].position = cellPositions[2];
                cells[0].position.x -= 0.5f;
                cells[1].position.x -= 0.5f;
                // Angle 45: a rising diagonal, with cells[1] one step right of and above cells[0].
                rotationAngle = 45;
                break;
            case 2:
                // (◕ᴗ◕✿)Hinh nay cung la hinh tro nhung nguoc lai voi hinh tren
                cells[0].position = cellPositions[1];
                cells[1].position = cellPositions[3];
                cells[0].position.x -= 0.5f;
                cells[1].position.x -= 0.5f;
                // Angle 135: a falling diagonal, with cells[1] one step right of and below
                // cells[0].
                rotationAngle = 135;
                break;
            case 3:
                //(๑◕ܫ◕)Hinh nay la hinh gach
                cells[0].position = cellPositions[0];
                cells[1].position = cellPositions[1];
                // Angle 90: a vertical pair at x = 0 that needs no shift.
                rotationAngle = 90;
                break;
            case 4:
                //Hinh con lai cung la 1 hinh gach
                cells[0].position = cellPositions[0];
                cells[1].position = cellPositions[3];
                cells[0].position.x -= 0.5f;
                cells[1].position.x -= 0.5f;
                cells[0].position.y += 0.5f;
                cells[1].position.y += 0.5f;
                // Angle 0: a horizontal pair. The +0.5 in y cancels the layout's -beginX/2, so the
                // row sits at y = 0.
                rotationAngle = 0;
                break;
            default:
                break;
        }
    }

    //Hinh 3 cell bao gom 2 hinh vuong va 2 hinh chu L
    public void RandomShape3Cells()
    {
        // Each case takes three corners that are consecutive in cellPositions order, wrapping past
        // index 3, starting from a different corner, so each case leaves a different corner empty.
        // RotateShape3Cells relies on that order to move each cell onto its predecessor's spot
        // along one axis, and GetListCellNeighboor's offsets assume these exact orderings.
        int shapeRandom = UnityEngine.Random.Range(1, 5);

        switch (shapeRandom)
        {
            case 1:
                //hinh 1 la chu L
                cells[0].position = cellPositions[0];
                cells[1].position = cellPositions[1];
                cells[2].position = cellPositions[2];
                // Empty corner (1,0).
                rotationAngle = 270;
                break;
            case 2:
                //hinh 2 cung la chu L
                cells[0].position = cellPositions[1];
                cells[1].position = cellPositions[2];
                cells[2].position = cellPositions[3];
                // Empty corner (0,0).
                rotationAngle = 180;
                break;
            case 3:
                //hinh 3 la hinh vuong
                cells[0].position = cellPositions[2];
                cells[1].position = cellPositions[3];
                cells[2].position = cellPositions[0];
                // Empty corner (0,1).
                rotationAngle = 90;
                break;
            case 4:
                //hinh con lai la hinh vuong
                cells[0].position = cellPositions[3];
                cells[1].position = cellPositions[0];
                cells[2].position = cellPositions[1];
                // Empty corner (1,1).
                rotationAngle = 0;
                break;
            default:
                break;
        }
    }
    //Ham random so luong cells 1/2/3/4 
    public int RandomCellCount()
    {
        // Weighted pick of a size from 1 to 4. The weights sum to 90 and pick is uniform over
        // 1..90, hence sum + 1 for the exclusive bound. The first bucket whose running total
        // reaches pick wins. Example: pick 50 falls in (20, 50] and returns 2, while pick 51
        // returns 3. The odds are about 22%, 33%, 33% and 11%.
        List<int> weights= new List<int>(new int[]{ 20, 30, 30, 10, });

        int sum = 0;
        foreach (int i in weights)
        {
            sum += i;
        }
        int result = 0;
        int pick = UnityEngine.Random.Range(1, sum + 1);
        sum = 0;
        for (int i = 0; i < weights.Count; i++)
        {
            int previous = sum;
            sum += weights[i];
            if (pick > previous && pick <= sum)
            {
                result = i + 1;
                break;
            }
        }
        return result;
    }
    //Random value for a cell
    public int RandomCellValue()
    {
        // Uses the same bucket method over seven weights summing to 640 and returns a value from 0
        // to 6. Values 0 and 6 each have a 70/640 ≈ 10.9% chance, and 1 to 5 each 100/640 ≈ 15.6%.
        // Example: pick 70 returns 0, pick 71 returns 1 and pick 640 returns 6.
        List<int> weights = new List<int>(new int[] { 70, 100, 100, 100, 100, 100, 70 });

        int sum = 0;
        foreach (int i in weights)
        {
            sum += i;
        }
        int result = 0;
        int pick = UnityEngine.Random.Range(1, sum + 1);
        sum = 0;
        for (int i = 0; i < weights.Count; i++)
        {
            int previous = sum;
            sum += weights[i];
            if (pick > previous && pick <= sum)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    //Ham cho cac ham cell di chuyen ve vi tri ban dau
    public void CellsMoveToInitialPos()
    {
        // This sets DOTween's global default ease, so it also applies to any later tween elsewhere
        // that does not set its own ease.
        DOTween.defaultEaseType = Ease.Linear;
        int i = 0;
        // Recomputes originalPos from the logical positions without moving anything. The loop then
        // tweens each cell back over 0.3 s, with index i pairing cells and originalPos in the same
        // order.
        CalculateOriginalPos();
        foreach (Cell cell in cells)
        {
            cell.transform.DOLocalMove(originalPos[i], 0.3f);
            i++;
        }
    }
    //Ham xoay shape
    public void RotateShape()
    {
        // Dispatches on cell count; a single cell has nothing to rotate. The coroutines run over
        // several frames, so this returns before the rotation finishes.
        switch (cells.Count)
        {
            case 1:
                break;
            case 2:
                StartCoroutine(RotateShape2Cells());
                break;
            case 3:
                StartCoroutine(RotateShape3Cells());
                break;
            case 4:
                StartCoroutine(RotateShape4Cells());
                break;
            default:
                break;
        }
    }

    //xoay shape 4 cell (hinh vuong)
    private IEnumerator RotateShape4Cells()
    {
        // Rotates the square a quarter-turn counter-clockwise. With cells ordered by corner
        // (bottom-left, top-left, top-right, bottom-right), cell 0 tweens to the last cell's spot
        // and each other cell to its predecessor's spot. So bottom-left goes to bottom-right,
        // top-left to bottom-left, and so on.
        Vector2 tempPos;
        float duration = 0.1f;
        // Touch stays off until the end of the coroutine, so no drag or second rotation can start
        // mid-animation.
        GameController.instance.DisableTouch();

        List<Vector3> listPos = new List<Vector3>();
        foreach (Cell c in cells)
        {
            listPos.Add(c.transform.localPosition);
        }
        // anim ends up as the last tween started. All four tweens share one duration, so its
        // completion marks the end of the move.
        Tweener anim = null;
        tempPos = new Vector2();
        for (int i = 0; i < cells.Count; i++)
        {
            if (i == 0)
            {
                anim = cells[i].transform.DOLocalMove(listPos[cells.Count - 1 - i], duration);

            }
            else
            {
                anim = cells[i].transform.DOLocalMove(listPos[i - 1], duration);
            }
        }
        // When the move ends, each cell's logical position takes its predecessor's (cell 0 takes
        // the last cell's), matching where it was moved. The list is then rotated left by one, so
        // cells[k] again sits at cellPositions[k]. The fixed cells[3] means exactly four cells are
        // needed.
        anim.OnComplete(() =>
        {
            for (int i = cells.Count - 1; i >= 1; i--)
            {
                if (i == cells.Count - 1)
                {
                    tempPos = cells[i].position;
                    cells[i].position = cells[i - 1].position;
                }
                else
                {
                    cells[i].position = cells[i - 1].position;
                }
            }
            cells[0].position = tempPos;

            Cell tempCell = cells[0];
            for (int i = 1; i < cells.Count; i++)
            {
                cells[i - 1] = cells[i];
            }
            cells[3] = tempCell;
        });

        // Waits out the tween time, then re-reads the local positions into originalPos and
        // re-enables touch.
        yield return new WaitForSeconds(duration);
        SetOriginalPos();
        GameController.instance.EnableTouch();

    }

    //Ham xoay hinh 3 cell 
    private IEnumerator RotateShape3Cells()
    {
        // Rotates an L a quarter-turn counter-clockwise. Because its cells are consecutive
        // corners, each target differs from its start on one axis only, so single-axis tweens
        // suffice. cells[0] takes one coordinate of the last cell's spot, which lands it on the
        // empty corner, and each other cell moves onto its predecessor's spot.
        float duration = 0.1f;
        GameController.instance.DisableTouch();

        List<Vector3> listPos = new List<Vector3>();
        foreach (Cell c in cells)
        {
            listPos.Add(c.transform.localPosition);
        }
        // Odd and even indices move along different axes, and which axis depends on whether the L
        // is at 0/180 or at 90/270. Example at angle 0, with cells at (1,0), (0,0) and (0,1): cell
        // 0 rises to (1,1), cell 1 slides right to (1,0) and cell 2 drops to (0,0).
        switch (rotationAngle)
        {
            case 0:
            case 180:
                for (int i = 0; i < cells.Count; i++)
                {
                    if (i == 0)
                    {
                        cells[i].transform.DOLocalMoveY(listPos[cells.Count - 1 - i].y, duration);
                    }
                    else
                    {
                        if (i % 2 == 1)
                        {
                            cells[i].transform.DOLocalMoveX(listPos[i - 1].x, duration);
                        }
                        if (i % 2 == 0)
                        {
                            cells[i].transform.DOLocalMoveY(listPos[i - 1].y, duration);
                        }
                    }
                    // ChangePos steps the logical position back one corner to agree with the
                    // tween, so (1,0) becomes (1,1), (0,0) becomes (1,0) and (0,1) becomes (0,0).
                    // The list order itself does not change.
                    cells[i].position = ChangePos(cells[i].position);
                }
                break;
            case 90:
            case 270:
                for (int i = 0; i < cells.Count; i++)
                {
                    if (i == 0)
                    {
                        cells[i].transform.DOLocalMoveX(listPos[cells.Count - 1 - i].x, duration);
                    }
                    else
                    {
                        if (i % 2 == 1)
                        {
                            cells[i].transform.DOLocalMoveY(listPos[i - 1].y, duration);
                        }
                        if (i % 2 == 0)
                        {
                            cells[i].transform.DOLocalMoveX(listPos[i - 1].x, duration);
                        }
                        cells[i].transform.DOLocalMove(listPos[i - 1], duration);
                    }
                    cells[i].position = ChangePos(cells[i].position);
                }
                break;
            default:
                break;
        }

        yield return new WaitForSeconds(duration);
        // The new arrangement is the next case in RandomShape3Cells' set, so the angle advances by
        // 90 and wraps from 360 to 0, which keeps GetListCellNeighboor in step.
        rotationAngle += 90;
        if (rotationAngle == 360)
        {
            rotationAngle = 0;
        }
        SetOriginalPos();
        GameController.instance.EnableTouch();
    }
    //Ham tra ve position khi swap cell cho cac hinh 2 vuong 3 vuong , 4 vuong
    public Vector2 ChangePos(Vector2 pos)
    {
        // Maps a corner to the previous one in cellPositions, wrapping (0,0) to (1,0); for
        // example, (1,1) becomes (0,1). Unity's Vector2 equality matches only near-exact corners.
        // Any other position, such as a half-shifted two-cell one, falls through and returns new
        // Vector2(), which is (0,0).
        Vector2 newPos;
        newPos = new Vector2();
        for (int i = 0; i < cellPositions.Length; i++)
        {
            if (pos == cellPositions[i])
            {
                if (i == 0)
                {
                    newPos = cellPositions[cellPositions.Length - 1];
                }
                else
                {
                    newPos = cellPositions[i - 1];
                }
            }
        }
        return newPos;
    }

    private IEnumerator RotateShape2Cells()
    {
        // Rotates the pair a quarter-turn counter-clockwise about its midpoint. distance equals
        // the layout spacing beginX, and averagePos is the midpoint of the two current local
        // positions.
        float distance = 0.7f * TenxConst.cellDistanceOnBoard;
        Vector2 averagePos = GetAverage2Coordinates((Vector2)cells[0].transform.localPosition, (Vector2)cells[1].transform.localPosition);

        float duration = 0.1f;
        GameController.instance.DisableTouch();
        Tweener anim = null;
        #region switch
        // Each case switches to the other orientation in the same family: 0 and 90 swap horizontal
        // and vertical, while 45 and 135 swap the two diagonals.
        switch (rotationAngle)
        {
            case 0:
                // Horizontal to vertical: both cells move to the midpoint's x, the first dropping
                // and the second rising by half a step. From (-0.7,0) and (0.7,0) they end at
                // (0,-0.7) and (0,0.7).
                anim = cells[0].transform.DOLocalMove(new Vector3(averagePos.x, cells[0].transform.localPosition.y - distance / 2f, -5), duration);
                cells[1].transform.DOLocalMove(new Vector3(averagePos.x, cells[1].transform.localPosition.y + distance / 2f, -5), duration);
                anim.OnComplete(() =>
                {
                    // If the move left cells[0] above cells[1], the list is reversed so that
                    // cells[0] stays the lower cell, matching RandomShape2Cells' vertical layout.
                    if (cells[0].transform.localPosition.y > cells[1].transform.localPosition.y)
                    {
                        cells.Reverse();
                        cells[1].position = new Vector2(0, 0);
                        cells[0].position = new Vector2(0, 1);
                    }
                    else
                    {
                        cells[0].position = new Vector2(0, 0);
                        cells[1].position = new Vector2(0, 1);
                    }
                });
                break;
            case 90:
                // Vertical to horizontal: the second cell's x comes from cells[0], which equals
                // its own because a vertical pair shares x. From (0,-0.7) and (0,0.7) the first
                // cell goes right to (0.7,0) and the second left to (-0.7,0).
                anim = cells[0].transform.DOLocalMove(new Vector3(cells[0].transform.localPosition.x + distance / 2f, averagePos.y, -5), duration);
                cells[1].transform.DOLocalMove(new Vector3(cells[0].transform.localPosition.x - distance / 2f, averagePos.y, -5), duration);
                anim.OnComplete(() =>
                {
                    // Reversing here puts the now-left cell first, so the positions match the
                    // angle-0 layout.
                    if (cells[0].transform.localPosition.x > cells[1].transform.localPosition.x)
                    {
                        cells.Reverse();
                        cells[1].position = new Vector2(-0.5f, 0.5f);
                        cells[0].position = new Vector2(0.5f, 0.5f);
                    }
                    else
                    {
                        cells[0].position = new Vector2(-0.5f, 0.5f);
                        cells[1].position = new Vector2(0.5f, 0.5f);
                    }
                });
                break;
            case 45:
                // Rising to falling diagonal: each cell slides one full step along x. From
                // (-0.7,-0.7) and (0.7,0.7) they end at (0.7,-0.7) and (-0.7,0.7).
                anim = cells[0].transform.DOLocalMoveX(cells[0].transform.localPosition.x + distance, duration);
                cells[1].transform.DOLocalMoveX(cells[1].transform.localPosition.x - distance, duration);
                anim.OnComplete(() =>
                {
                    // cells[0] has become the right cell, so the list is reversed; both branches
                    // then write the angle-135 layout onto the reordered list.
                    if (cells[0].transform.localPosition.x > cells[1].transform.localPosition.x)
                    {
                        //swap cells
                        cells.Reverse();
                        cells[0].position = new Vector2(-0.5f, 1f);
                        cells[1].position = new Vector2(0.5f, 0f);
                    }
                    else
                    {
                        //not swap, just change pos
                        cells[0].position = new Vector2(-0.5f, 1f);
                        cells[1].position = new Vector2(0.5f, 0f);
                    }
                });
                break;
            case 135:
                // Falling to rising diagonal: each cell slides one step along y, from (-0.7,0.7)
                // and (0.7,-0.7) to (-0.7,-0.7) and (0.7,0.7). cells[0] stays on the left.
                anim = cells[0].transform.DOLocalMoveY(cells[0].transform.localPosition.y - distance, duration);
                cells[1].transform.DOLocalMoveY(cells[1].transform.localPosition.y + distance, duration);
                anim.OnComplete(() =>
                {
                    if (cells[0].transform.localPosition.y > cells[1].transform.localPosition.y)
                    {
                        cells.Reverse();
                        cells[0].position = new Vector2(-0.5f, 0f);
                        cells[1].position = new Vector2(0.5f, 1f);
                    }
                    else
                    {
                        cells[0].position = new Vector2(-0.5f, 0f);
                        cells[1].position = new Vector2(0.5f, 1f);
                    }
                });
                break;
        }
        #endregion

        yield return new WaitForSeconds(duration);
        rotationAngle += 90;
        // Angles cycle 45 → 135 → 45 and 0 → 90 → 0. Adding 90 gives 225 or 180, which are folded
        // back here.
        if (rotationAngle == 225)
        {
            rotationAngle = 45;
        }
        if (rotationAngle == 180)
        {
            rotationAngle = 0;
        }
        SetOriginalPos();
        GameController.instance.EnableTouch();

    }

    //Tram tra mot toa do trung tam giua hai toa do
    public Vector2 GetAverage2Coordinates(Vector2 A, Vector2 B)
    {
        // Component-wise midpoint; for example, (-0.7,0.7) and (0.7,-0.7) give (0,0).
        float x = (A.x + B.x) / 2.0f;
        float y = (A.y + B.y) / 2.0f;
        return new Vector2(x, y);
    }
    /// <summary>
    /// Ham tra. về toa. do trung ta'm cu^a shape noi. dung tren game(khong phai vi. tri cu^a cell);
    /// e.g: o hinh 2 cell, cell o goc toa do 0,0 va cell ben phai 1.7,0 => shape posion is 0.85,0
    /// </summary>
    /// <returns></returns>
    public Vector3 GetAverageCoordinates()
    {
        // Uses world positions and fixes z at -4. For three or four cells, the midpoint of
        // cells[0] and cells[2] is the centre of the 2x2 box, because in those layouts the two
        // cells sit on opposite corners; an L at (0,0),(0,1),(1,1) uses (0,0) and (1,1). An empty
        // cells list throws on cells[0].
        Vector3 result = new Vector3(0f, 0f, 0f);
        if (cells.Count() < 2)
        {
            result = new Vector3(this.cells[0].transform.position.x, this.cells[0].transform.position.y, -4);
        }
        else if (cells.Count() == 2)
        {
            Vector2 midpoint = GetAverage2Coordinates((Vector2)this.cells[0].transform.position, (Vector2)this.cells[1].transform.position);
            result = new Vector3(midpoint.x, midpoint.y, -4);
        }
        else
        {
            Vector2 midpoint = GetAverage2Coordinates((Vector2)this.cells[0].transform.position, (Vector2)this.cells[2].transform.position);
            result = new Vector3(midpoint.x, midpoint.y, -4);
        }
        return result;
    }
    /// <summary>
    /// chuyển đổi hình có nhiều cell thành hình 1 cell
    /// </summary>
    /// <param name="cell"></param>
    public void ChangeShape(Cell cell)
    {
        // The kept cell moves to corner (0,0) and every other cell's GameObject is destroyed;
        // Unity finishes Destroy at the end of the frame. The single cell is then placed at the
        // origin, and rotationAngle is left as it was.
        cell.position = cellPositions[0];
        List<Cell> cellDeletes = cells.Where(c => c != cell).ToList();
        cells.Clear();
        cells.Add(cell);
        cellDeletes.ForEach(c => Destroy(c.gameObject));

        SetPositionAllCellWithoutRandom();
    }
    /// <summary>
    /// chuyển đổi hình có nhiều cell thành hình 1 cell
    /// </summary>
    public void ChangeShapeWithMaxCellValue()
    {
        // Keeps the first cell, in list order, whose value equals the highest value; Max is
        // recomputed for each candidate. An empty list makes FirstOrDefault return null, and the
        // next line then throws.
        Cell _cell = cells.Where(c => c.value == cells.Max(_c => _c.value)).FirstOrDefault();
        _cell.position = cellPositions[0];
        List<Cell> cellDeletes = cells.Where(c => c != _cell).ToList();
        cells.Clear();
        cells.Add(_cell);
        cellDeletes.ForEach(c => Destroy(c.gameObject));

        SetPositionAllCellWithoutRandom();
    }

    public void ChangeShapeWithCustomCellValue(int value)
    {
        // Keeps cells[0] whatever its value, overwrites that value with the argument and re-skins
        // the cell from skinManager's current skin, so value must be a valid sprite index. The
        // rest works as in ChangeShape.
        Cell _cell = cells[0];
        _cell.value = value;
        SpriteHelper.ChangeSprite(_cell.gameObject, skinManager.GetCurrentSkin()[value]);
        _cell.position = cellPositions[0];
        List<Cell> cellDeletes = cells.Where(c => c != _cell).ToList();
        cells.Clear();
        cells.Add(_cell);
        cellDeletes.ForEach(c => Destroy(c.gameObject));

        SetPositionAllCellWithoutRandom();

    }
    //Ham khi shape duoc keo ra se nho di
    public void SetScaleCell()
    {
        // Tweens each cell to 0.92 scale over 0.15 s. SetScaleCellToDefault goes back to 0.7 over
        // 0.3 s, and SetScaleCellWhenExitMagicHat also restores 0.92.
        foreach (Cell cell in cells)
        {
            cell.transform.DOScale(new Vector3(0.92f, 0.92f, 1), 0.15f);
        }
    }
    public void SetScaleCellToDefault()
    {
        foreach (Cell cell in cells)
        {
            cell.transform.DOScale(new Vector3(0.7f, 0.7f, 1), 0.3f);
        }
    }

    public void SetScaleCellWhenOverMagicHat()
    {
        // Lifts the cells two units, divides their offsets from the shape origin by 1.5 and sets
        // scale 0.6 at once, with no tween. The exit method applies the exact inverse, so a cell
        // at x = 0.6, y = 0.5 goes to (0.4, 1.667) and back. The division also scales z.
        if (isScaleToSmall) return;
        isScaleToSmall = true;
        foreach (Cell cell in cells)
        {
            Vector3 pos = cell.transform.localPosition;
            pos.y += 2;
            cell.transform.localPosition = pos;
            cell.transform.localPosition /= 1.5f;
            cell.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }
    }

    public void SetScaleCellWhenExitMagicHat()
    {
        // The order is reversed from the enter method: scaling back before subtracting undoes
        // divide-after-add. Scale is set to the dragged size 0.92, not to whatever it was before
        // entering.
        if (!isScaleToSmall) return;
        isScaleToSmall = false;
        foreach (Cell cell in cells)
        {
            cell.transform.localPosition *= 1.5f;
            Vector3 pos = cell.transform.localPosition;
            pos.y -= 2;
            cell.transform.localPosition = pos;
            cell.transform.localScale = new Vector3(0.92f, 0.92f, 1);
        }
    }

    public void SetPositioOnDrag()
    {
        // Lays out the dragged shape. For two or more cells it measures the spacing between
        // cells[0] and cells[1], snaps those two cells onto the first two mold cells of the board,
        // and measures the spacing again. Half the difference between the two spacings then shifts
        // each cell on every axis where it is off-centre.
        float animationDuration = 0.2f;
        float offSet = 4;
        DOTween.defaultEaseType = Ease.Linear;
        float distance = 0f;
        // The board is found by GameObject name on every call. Without an object named Board, Find
        // returns null and GetComponent throws.
        Board board = GameObject.Find("Board").GetComponent<Board>();
        if (cells.Count() >= 2)
        {
            // Spacing before the snap, stored on the shape.
            distanceOfCellWhenOnMold = Vector2Distance((Vector2)cells[0].transform.localPosition, (Vector2)cells[1].transform.localPosition);
            cells[0].transform.position = board.cellsMold[0][0].transform.position;
            cells[1].transform.position = board.cellsMold[0][1].transform.position;
            // Spacing after the snap, in the shape's local space.
            distanceOfCellWhenDrag = Vector2Distance((Vector2)cells[0].transform.localPosition, (Vector2)cells[1].transform.localPosition);
            distance = distanceOfCellWhenDrag;
        }
        // A single cell matches no case, and distance stays 0, so nothing moves.
        switch (cells.Count())
        {
            case 2:
                switch (rotationAngle)
                {
                    case 0:
                        // Each coordinate gets ±(distance − distanceOfCellWhenOnMold)/2, signed
                        // away from the centre, plus offSet on y and z = -6. Example: spacings of
                        // 1.4 before and 2.0 after give a shift of 0.3, so cells[0] moves 0.3 left
                        // and cells[1] 0.3 right.
                        Vector3 localPos1 = new Vector3(cells[0].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet, -6);
                        cells[0].transform.DOLocalMove(localPos1, animationDuration);
                        Vector3 localPos2 = new Vector3(cells[1].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet, -6);
                        cells[1].transform.DOLocalMove(localPos2, animationDuration);
                        break;
                    case 45:
                        localPos1 = new Vector3(cells[0].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[0].transform.DOLocalMove(localPos1, animationDuration);
                        localPos2 = new Vector3(cells[1].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[1].transform.DOLocalMove(localPos2, animationDuration);
                        break;
                    case 90:
                        localPos1 = new Vector3(cells[0].transform.position.x, cells[0].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[0].transform.DOLocalMove(localPos1, animationDuration);
                        localPos2 = new Vector3(cells[1].transform.position.x, cells[1].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[1].transform.DOLocalMove(localPos2, animationDuration);
                        break;
                    case 135:
                        localPos1 = new Vector3(cells[0].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[0].transform.DOLocalMove(localPos1, animationDuration);
                        localPos2 = new Vector3(cells[1].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[1].transform.DOLocalMove(localPos2, animationDuration);
                        break;
                    default:
                        break;
                }
                break;
            case 3:
                switch (rotationAngle)
                {
                    case 0:
                        // For the three- and four-cell cases the signs follow each cell's corner.
                        // At angle 0 the cell at (1,0) shifts right and down, the one at (0,0)
                        // left and down, and the one at (0,1) left and up.
                        Vector3 centerPos = new Vector3(cells[0].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[0].transform.DOLocalMove(centerPos, animationDuration);
                        Vector3 rightPos = new Vector3(cells[1].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[1].transform.DOLocalMove(rightPos, animationDuration);
                        Vector3 topRightPos = new Vector3(cells[2].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[2].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[2].transform.DOLocalMove(topRightPos, animationDuration);
                        break;
                    case 90:
                        centerPos = new Vector3(cells[0].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[0].transform.DOLocalMove(centerPos, animationDuration);
                        rightPos = new Vector3(cells[1].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[1].transform.DOLocalMove(rightPos, animationDuration);
                        topRightPos = new Vector3(cells[2].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[2].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[2].transform.DOLocalMove(topRightPos, animationDuration);
                        break;
                    case 180:
                        centerPos = new Vector3(cells[0].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[0].transform.DOLocalMove(centerPos, animationDuration);
                        rightPos = new Vector3(cells[1].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[1].transform.DOLocalMove(rightPos, animationDuration);
                        topRightPos = new Vector3(cells[2].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[2].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[2].transform.DOLocalMove(topRightPos, animationDuration);
                        break;
                    case 270:
                        centerPos = new Vector3(cells[0].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                        cells[0].transform.DOLocalMove(centerPos, animationDuration);
                        rightPos = new Vector3(cells[1].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[1].transform.DOLocalMove(rightPos, animationDuration);
                        topRightPos = new Vector3(cells[2].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[2].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                        cells[2].transform.DOLocalMove(topRightPos, animationDuration);
                        break;
                    default:
                        break;
                }
                break;
            case 4:
                Vector3 topLeftPos = new Vector3(cells[0].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[0].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                cells[0].transform.DOLocalMove(topLeftPos, animationDuration);
                Vector3 bottomLeftPos = new Vector3(cells[1].transform.position.x - distance / 2 + distanceOfCellWhenOnMold / 2, cells[1].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                cells[1].transform.DOLocalMove(bottomLeftPos, animationDuration);
                Vector3 topRightCornerPos = new Vector3(cells[2].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[2].transform.position.y + offSet + distance / 2 - distanceOfCellWhenOnMold / 2, -6);
                cells[2].transform.DOLocalMove(topRightCornerPos, animationDuration);
                Vector3 bottomRightPos = new Vector3(cells[3].transform.position.x + distance / 2 - distanceOfCellWhenOnMold / 2, cells[3].transform.position.y + offSet - distance / 2 + distanceOfCellWhenOnMold / 2, -6);
                cells[3].transform.DOLocalMove(bottomRightPos, animationDuration);
                break;
            default:
                break;
        }
    }
    public float Vector2Distance(Vector2 a, Vector2 b)
    {
        return Vector2.Distance(a, b);
    }
    public void SetShapeScaleWhen(ShapeScale state)
    {
        // Places the cells, then scales the whole shape over 0.2 s. Initial restores originalPos
        // with the shape at 0.93, Drag spreads the cells to 1.2 × originalPos with the shape at
        // 1.2, and MagicHat uses the same spread with the shape at 0.85.
        switch (state)
        {
            case ShapeScale.Initial:
                SetAllCellLocalPostionWhenMoveBackToMove();
                this.transform.DOScale(Vector3.one * 0.93f, 0.2f);
                break;
            case ShapeScale.Drag:
                SetAllCellLocalPostionWhenPopUp();
                this.transform.DOScale(Vector3.one * 1.2f, 0.2f);
                break;
            case ShapeScale.MagicHat:
                SetAllCellLocalPostionWhenPopUp();
                this.transform.DOScale(Vector3.one * 0.85f, 0.2f);
                break;
            default:
                break;
        }
    }
    public void SetPositionToDefault()
    {
        // Tweens the shape object back to its parent's origin over 0.3 s.
        gameObject.transform.DOLocalMove(new Vector3(0, 0, 0), 0.3f);
    }
    public void HideRedBGOfAllCounter()
    {
    }
    public void SetAllCellLocalPostionWhenPopUp()
    {
        // Spreads multi-cell shapes to 1.2 × originalPos at once, and z scales too, so -5 becomes
        // -6. originalPos needs one entry per cell in cells order; a single cell is left where it
        // is.
        if (cells.Count > 1)
        {
            foreach (Cell cell in cells)
            {
                Vector3 pos = originalPos[cells.IndexOf(cell)];
                cell.gameObject.transform.localPosition = pos * 1.2f;
            }
        }
    }
    public void SetAllCellLocalPostionWhenMoveBackToMove()
    {
        // Multiplying and then dividing by 1.2 puts each cell back at its originalPos, up to float
        // rounding, which undoes SetAllCellLocalPostionWhenPopUp. Single cells are skipped, as
        // there.
        if (cells.Count > 1)
        {
            foreach (Cell cell in cells)
            {
                Vector3 pos = originalPos[cells.IndexOf(cell)];
                pos = pos * 1.2f;
                cell.gameObject.transform.localPosition = pos / 1.2f;
            }
        }
    }
}
