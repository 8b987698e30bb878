/*
 * Runs a grid puzzle in which placed numbered cells are cleared when a column's or row's placed
 * values sum to exactly 10. cellsMold, indexed [x][y], holds the CellMold objects; builders fill
 * it from saved info or as an empty grid, then DrawBoard adds a backdrop and row and column
 * counters. A dragged shape is previewed as tinted shadow molds tracked in listCellShadow and
 * listCellShadow2, and FillValueToCellMold commits it. CanClearRowCol and AnimateClearRowCol call
 * each other once per clearing pass, counting comboStreak and comboStreakBonus until a pass finds
 * nothing and bonuses are scored. Fit tests, magic-hat value picks and GameOverEffect's panel
 * choice all read the same grid and its sums.
 */
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour
{
    /// <summary>
    /// Set to this component in both Awake and Start, so when several Boards exist it refers to
    /// whichever ran either callback last.
    /// </summary>
    public static Board instance;
    public NotificationBoardManager notiManager;
    /// <summary>
    /// Eight neighbour offsets in grid units, going clockwise from lower-left (grid y grows upward
    /// because molds are placed at j times the cell distance); GetCellMoldAround adds each one to a
    /// position to gather the empty cells around it.
    /// </summary>
    private static List<Vector2> directions = new List<Vector2>()
    {
        new Vector2(-1, -1),
        new Vector2(-1, 0),
        new Vector2(-1, 1),
        new Vector2(0, 1),
        new Vector2(1, 1),
        new Vector2(1, 0),
        new Vector2(1, -1),
        new Vector2(0, -1)
    };
    public GameObject CellMoldPrefab;
    public GameObject CounterPrefab;
    public int sumOfRowColCleared = 0;

    /// <summary>
    /// Tint for shadow previews drawn by HighlightSelectedBlock and PutCellShadow: mid grey at 0.6
    /// alpha over the value's shadow sprite. ClearCellMoldShadow and FillValueToCellMold set molds
    /// back to white.
    /// </summary>
    private Color colorShadow = new Color(0.5f, 0.5f, 0.5f, 0.6f);
    public GameObject FlyingScorePrefab;
    public GameObject LightLinePrefab;
    public GameObject ParticleClearBoard;
    public GameObject ParticalSquarePrefab;
    public GameObject boardShadow;
    public Sprite _sprite;
    public Sprite _spriteFilled;
    public Sprite _spriteInnerShadow;
    public Sprite _spriteInnerShadow1;
    public Sprite _spriteBoard;
    public Sprite _spriteBoard1;

    /// <summary>
    /// Molds that currently show a shadow preview, or null when there is none. ClearCellMoldShadow
    /// blanks exactly these (skipping filled ones), so a preview only disappears if its molds are
    /// still listed here.
    /// </summary>
    public List<CellMold> listCellShadow;
    public List<RowColCounter> listTextColumnCounter;
    public List<RowColCounter> listTextRowCounter;


    /// <summary>
    /// Grid width (x, columns) and height (y, rows) in cells; read as floats and cast to int for
    /// loop bounds and last-index lookups, so it has to hold whole numbers matching the size of
    /// cellsMold.
    /// </summary>
    public Vector2 boardSize;

    /// <summary>
    /// The grid as [x][y]: the outer list holds one list per column (boardSize.x of them) and each
    /// inner list runs bottom to top over boardSize.y rows. Every lookup in this class assumes that
    /// order.
    /// </summary>
    public List<List<CellMold>> cellsMold;
    public int numOfMultipleLineDestroy = 0;
    /// <summary>
    /// Number of clearing passes: AnimateClearRowCol adds one after each pass that removed lines.
    /// This class only increments and reads it; CanClearRowCol uses it for the length of its pause
    /// and for the streak reward SumTo(comboStreak) times TenxConst.bonusScore.
    /// </summary>
    public int comboStreak;
    private float delayTime = 0.05f;
    /// <summary>
    /// World-space gap between two adjacent molds, measured by SetUpDistance.
    /// FindCellMoldOnBoardByPosition derives its snap radius from it, so it stays 0 until
    /// SetUpDistance runs.
    /// </summary>
    public float distanceOf2CellsOnBoard;
    private BoardInfo boardInfo;

    private bool checkCoroutinerunning = false;
    /// <summary>
    /// Same molds as listCellShadow, in the order that pairs them with shape.cells;
    /// FillValueToCellMold commits them in that order and then sets this list to null.
    /// </summary>
    public List<CellMold> listCellShadow2;

    /// <summary>
    /// Lines cleared over the passes of one cascade: a pass clearing n lines adds n, and a
    /// single-line pass adds 1. Compared with comboStreak to detect multi-line passes, and reset to
    /// 0 once the cascade's bonuses are scored.
    /// </summary>
    private int comboStreakBonus = 0;
    private int scoreAddedPerStreak = 0;

    /// <summary>
    /// Assigning new board info rebuilds the grid through the parameterless
    /// ConvertCellsMoldInfoToCellMold, which loops over boardSize, so boardSize has to be set and
    /// the info grid at least that large before assignment; DrawBoard then adds backdrop and
    /// counters.
    /// </summary>
    public BoardInfo _BoardInfo
    {
        get { return boardInfo; }
        set
        {
            boardInfo = value;
            cellsMold = ConvertCellsMoldInfoToCellMold();
            DrawBoard();
        }
    }

    /// <summary>
    /// Like _BoardInfo, but the grid is sized from the info lists themselves and each mold is laid
    /// out from its own saved grid position.
    /// </summary>
    public BoardInfo _BoardInfo1
    {
        get { return boardInfo; }
        set
        {
            boardInfo = value;
            cellsMold = ConvertCellsMoldInfoToCellMold(value._cellMoldInfo);
            DrawBoard();
        }
    }

    public void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    public void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Creates one mold per boardSize cell from boardInfo._cellMoldInfo, copying grid position,
    /// filled flag and value, and lays it out in local space. With spacing d on a 5 by 5 board, x =
    /// i*d - 2d spans -2d to 2d, while y = j*d - 1.5d (float division of 3 by 2) spans -1.5d to
    /// 2.5d. Every mold gets z -3.
    /// </summary>
    public List<List<CellMold>> ConvertCellsMoldInfoToCellMold()
    {
        var cellMoldInfoList = boardInfo._cellMoldInfo;
        var cellMolds = new List<List<CellMold>>();
        var distance = TenxConst.cellDistanceOnBoard;
        for (var i = 0; i < (int) boardSize.x; i++)
        {
            var temp = new List<CellMold>();
            for (var j = 0; j < (int) boardSize.y; j++)
            {
                var cell = Instantiate(CellMoldPrefab, new Vector3(0, 0, 0), Quaternion.identity, transform)
                    .GetComponent<CellMold>();
                cell.position = cellMoldInfoList[i][j].position;
                cell.IsFilledByCell = cellMoldInfoList[i][j].IsFilledByCell;
                cell.value = cellMoldInfoList[i][j].value;
                var newPos = new Vector3(i * distance - distance * ((boardSize.x - 1) / 2),
                    j * distance - distance * ((boardSize.y - 2) / 2), -3);
                cell.transform.localPosition = newPos;
                // Filled molds show the skin sprite indexed directly by their value: skin1 in the
                // tutorial, the current skin otherwise. Empty molds show the plain _sprite.
                if (cell.IsFilledByCell)
                {
                    if (GameController.instance.tutorialMode)
                        SpriteHelper.ChangeSprite(cell.gameObject,
                            SkinManager.instance.skin1[cellMoldInfoList[i][j].value]);
                    else
                        SpriteHelper.ChangeSprite(cell.gameObject,
                            SkinManager.instance.GetCurrentSkin()[cellMoldInfoList[i][j].value]);
                }
                else
                {
                    SpriteHelper.ChangeSprite(cell.gameObject, _sprite);
                }

                temp.Add(cell);
            }

            cellMolds.Add(temp);
        }

        return cellMolds;
    }

    /// <summary>
    /// Builds the grid from a given info list, one output column per outer list, keeping the saved
    /// order. Layout uses integer division: with spacing d and 5 lists of 5, x = pos.x*d - 2d and y
    /// = pos.y*d - d - d, both spanning -2d to 2d; with 4 lists the x offset becomes (4-1)/2 = 1,
    /// so x spans -d to 2d.
    /// </summary>
    public List<List<CellMold>> ConvertCellsMoldInfoToCellMold(List<List<CellMoldInfo>> list)
    {
        var cellMolds = new List<List<CellMold>>();
        foreach (var rowList in list)
        {
            var temp = new List<CellMold>();
            foreach (var cellMoldInfo in rowList)
            {
                var cell = Instantiate(CellMoldPrefab, new Vector3(0, 0, 0), Quaternion.identity, transform)
                    .GetComponent<CellMold>();
                var distance = TenxConst.cellDistanceOnBoard;
                cell.position = cellMoldInfo.position;
                cell.IsFilledByCell = cellMoldInfo.IsFilledByCell;
                cell.value = cellMoldInfo.value;
                var newPos = new Vector3(cell.position.x * distance - distance * ((list.Count() - 1) / 2),
                    cell.position.y * distance - distance * ((rowList.Count() - 2) / 2) - distance, -3);
                cell.transform.localPosition = newPos;
                // Unlike the parameterless overload, filled molds take the current skin even in
                // tutorial mode.
                if (cell.IsFilledByCell)
                    SpriteHelper.ChangeSprite(cell.gameObject, SkinManager.instance.GetCurrentSkin()[cellMoldInfo.value]);
                else
                    SpriteHelper.ChangeSprite(cell.gameObject, _sprite);

                temp.Add(cell);
            }

            cellMolds.Add(temp);
        }

        return cellMolds;
    }

    /// <summary>
    /// Snapshot of the grid as CellMoldInfo lists in the same [x][y] order, read from each mold's
    /// _CellMoldInfo; the overload above can turn it back into molds.
    /// </summary>
    public List<List<CellMoldInfo>> ConvertCellsMoldToCellsMoldInfo()
    {
        var list = new List<List<CellMoldInfo>>();
        foreach (var rowCellMolds in cellsMold)
        {
            var temp = new List<CellMoldInfo>();
            foreach (var cellMold in rowCellMolds)
                temp.Add(cellMold._CellMoldInfo);
            list.Add(temp);
        }

        return list;
    }

    /// <summary>
    /// Replaces cellsMold with a fresh all-empty grid of boardSize, each mold recording its (i, j)
    /// grid position, then draws backdrop and counters. The y offset casts before dividing: for 5
    /// rows (int)3 / 2 = 1, so with spacing d, y = j*d - d - d runs from -2d to 2d.
    /// </summary>
    public void DrawCellMold()
    {
        //list CellMold
        //duyet list CellMold. dat pos cho cell mold, tao cell
        cellsMold = new List<List<CellMold>>();
        for (var i = 0; i < (int) boardSize.x; i++)
        {
            var temp = new List<CellMold>();
            for (var j = 0; j < (int) boardSize.y; j++)
            {
                var cell = Instantiate(CellMoldPrefab, new Vector3(0, 0, 0), Quaternion.identity, transform)
                    .GetComponent<CellMold>();
                var distance = TenxConst.cellDistanceOnBoard;
                cell.position = new Vector2(i, j);
                cell.IsFilledByCell = false;
                var newPos = new Vector3(i * distance - distance * ((boardSize.x - 1) / 2),
                    j * distance - distance * ((int) (boardSize.y - 2) / 2) - distance, -3);
                cell.transform.localPosition = newPos;
                SpriteHelper.ChangeSprite(cell.gameObject, _sprite);
                temp.Add(cell);
            }

            cellsMold.Add(temp);
        }


        DrawBoard();
    }

    /// <summary>
    /// Adds a backdrop sprite behind the grid, then the counters. Outside the tutorial one backdrop
    /// uses the inner-shadow sprites; in the tutorial one plain board backdrop is added for each of
    /// CanvasTutorial1, CanvasTutorial2 and CanvasTutorialRotate that exists. Each backdrop is a
    /// CellMoldPrefab copy with its CellMold component removed, parented to boardShadow, and the
    /// grid must already hold at least one mold.
    /// </summary>
    public void DrawBoard()
    {
        if (!GameController.instance.tutorialMode)
        {
            var BoardShadow = Instantiate(CellMoldPrefab, new Vector3(0, 0, 0), Quaternion.identity,
                boardShadow.transform);
            // Centred on the midpoint of the bottom-left and top-right molds, then nudged 0.05
            // left and 0.06 up. GetAverage2Coordinates works on Vector2, so z comes back as 0 and
            // is set to -2 below.
            Vector3 pos = GetAverage2Coordinates(cellsMold[0][0].transform.localPosition,
                cellsMold[(int) boardSize.x - 1][(int) boardSize.y - 1].transform.localPosition);
            pos.x -= 0.05f;
            pos.y += 0.06f;
            pos.z = -2;
            BoardShadow.transform.localPosition = pos;
            Destroy(BoardShadow.GetComponent<CellMold>());
            // Only the normal-mode backdrop is enlarged to 2.8; the tutorial backdrops below stay
            // at scale 1.
            BoardShadow.transform.localScale = 2.8f * Vector3.one;
            SpriteHelper.ChangeSprite(BoardShadow.gameObject, _spriteInnerShadow);
            // isCustomRangeActive limits the mask to renderers between its back sorting order and
            // the front order of 1 set here.
            var spriteMask = BoardShadow.AddComponent(typeof(SpriteMask)) as SpriteMask;
            spriteMask.sprite = _spriteInnerShadow1;
            spriteMask.isCustomRangeActive = true;
            spriteMask.frontSortingOrder = 1;
        }
        else
        {
            if (CanvasTutorial1.instance)
            {
                var BoardShadow = Instantiate(CellMoldPrefab, new Vector3(0, 0, 0), Quaternion.identity,
                    boardShadow.transform);
                Vector3 pos = GetAverage2Coordinates(cellsMold[0][0].transform.localPosition,
                    cellsMold[(int) boardSize.x - 1][(int) boardSize.y - 1].transform.localPosition);
                pos.x -= 0.05f;
                pos.y += 0.06f;
                pos.z = -2;
                BoardShadow.transform.localPosition = pos;
                Destroy(BoardShadow.GetComponent<CellMold>());
                BoardShadow.transform.localScale = Vector3.one;
                SpriteHelper.ChangeSprite(BoardShadow.gameObject, _spriteBoard);
                var spriteMask = BoardShadow.AddComponent(typeof(SpriteMask)) as SpriteMask;
                spriteMask.sprite = _spriteBoard1;
                spriteMask.isCustomRangeActive = true;
                spriteMask.frontSortingOrder = 1;
            }

            if (CanvasTutorial2.instance)
            {
                var BoardShadow = Instantiate(CellMoldPrefab, new Vector3(0, 0, 0), Quaternion.identity,
                    boardShadow.transform);
                Vector3 pos = GetAverage2Coordinates(cellsMold[0][0].transform.localPosition,
                    cellsMold[(int) boardSize.x - 1][(int) boardSize.y - 1].transform.localPosition);
                pos.x -= 0.05f;
                pos.y += 0.06f;
                pos.z = -2;
                BoardShadow.transform.localPosition = pos;
                Destroy(BoardShadow.GetComponent<CellMold>());
                BoardShadow.transform.localScale = Vector3.one;
                SpriteHelper.ChangeSprite(BoardShadow.gameObject, _spriteBoard);
                var spriteMask = BoardShadow.AddComponent(typeof(SpriteMask)) as SpriteMask;
                spriteMask.sprite = _spriteBoard1;
                spriteMask.isCustomRangeActive = true;
                spriteMask.frontSortingOrder = 1;
            }

            if (CanvasTutorialRotate.instance)
            {
                var BoardShadow = Instantiate(CellMoldPrefab, new Vector3(0, 0, 0), Quaternion.identity,
                    boardShadow.transform);
                Vector3 pos = GetAverage2Coordinates(cellsMold[0][0].transform.localPosition,
                    cellsMold[(int) boardSize.x - 1][(int) boardSize.y - 1].transform.localPosition);
                pos.x -= 0.05f;
                pos.y += 0.06f;
                pos.z = -2;
                BoardShadow.transform.localPosition = pos;
                Destroy(BoardShadow.GetComponent<CellMold>());
                BoardShadow.transform.localScale = Vector3.one;
                SpriteHelper.ChangeSprite(BoardShadow.gameObject, _spriteBoard);
                var spriteMask = BoardShadow.AddComponent(typeof(SpriteMask)) as SpriteMask;
                spriteMask.sprite = _spriteBoard1;
                spriteMask.isCustomRangeActive = true;
                spriteMask.frontSortingOrder = 1;
            }
        }

        // Counters are drawn last because they are positioned from the molds' world positions.
        DrawCounter();
    }



    public void DrawCounter()
    {
        DrawRowCounter();
        DrawColumnCounter();
    }

    /// <summary>
    /// Only drops the list references; the counter objects stay under boardShadow until
    /// ClearCellBoard destroys its children.
    /// </summary>
    public void ClearCounter()
    {
        listTextRowCounter = new List<RowColCounter>();
        listTextColumnCounter = new List<RowColCounter>();
    }

    /// <summary>
    /// One counter per column, created at the world position of the column's top mold (index
    /// boardSize.y - 1), then raised 2.4 in boardShadow's local space at z -0.5. List index equals
    /// column index, which UpdateColumnCounter and TextAnimation rely on.
    /// </summary>
    public void DrawColumnCounter()
    {
        listTextColumnCounter = new List<RowColCounter>();
        for (var i = 0; i < (int) boardSize.x; i++)
        {
            var pos = cellsMold[i][(int)boardSize.y - 1].transform.position;
            var newCounter = Instantiate(CounterPrefab, pos, Quaternion.identity,
                    boardShadow.transform)
                .GetComponent<RowColCounter>();
            newCounter.SetText(0);
            var newPos = newCounter.transform.localPosition;
            newPos.y += 2.4f;
            newPos.z = -0.5f;
            newCounter.transform.localPosition = newPos;
            newCounter.transform.localScale = new Vector3(1f, 1f, 1f);
            listTextColumnCounter.Add(newCounter);
        }
    }

    /// <summary>
    /// One counter per mold of the rightmost column, pushed 2.3 right in boardShadow's local space.
    /// Because inner lists run bottom to top, list index equals row index for UpdateRowCounter.
    /// </summary>
    public void DrawRowCounter()
    {
        listTextRowCounter = new List<RowColCounter>();
        foreach (var item in cellsMold[(int) boardSize.x - 1])
        {
            var pos = item.transform.position;
            var newCounter = Instantiate(CounterPrefab, pos, Quaternion.identity, boardShadow.transform)
                .GetComponent<RowColCounter>();
            newCounter.SetText(0);
            var newPos = newCounter.transform.localPosition;
            newPos.x += 2.3f;
            newPos.z = -0.5f;
            newCounter.transform.localPosition = newPos;
            newCounter.transform.localScale = new Vector3(1f, 1f, 1f);
            listTextRowCounter.Add(newCounter);
        }
    }

    // vị trí khả dỉ có thể đặt một khối
    public List<Vector3> GetListPosition()
    {
        // Centres of every 2x2 block of neighbouring molds, each coordinate rounded to one
        // decimal: a 5 by 5 board yields 4 * 4 = 16 points, and a board one cell wide or tall
        // yields none.
        var result = new List<Vector3>();

        for (var i = 0; i < (int) boardSize.x - 1; i++)
        for (var j = 0; j < (int) boardSize.y - 1; j++)
        {
            var leftX = (float) System.Math.Round(cellsMold[i][j].transform.position.x, 1);
            var rightX = (float) System.Math.Round(cellsMold[i + 1][j].transform.position.x, 1);
            var bottomY = (float) System.Math.Round(cellsMold[i][j].transform.position.y, 1);
            var topY = (float) System.Math.Round(cellsMold[i][j + 1].transform.position.y, 1);

            var midPos = new Vector3((leftX + rightX) / 2, (bottomY + topY) / 2, 0);
            result.Add(midPos);
        }

        return result;
    }

    /// <summary>
    /// A shape counts as over the board when its 2D position is within 0.8 world units of any 2x2
    /// block centre; with no centres the result is false.
    /// </summary>
    public bool IsShapeOnBoard(Vector3 shapePos)
    {
        var isOnBoard = false;
        foreach (var pos in GetListPosition())
            if (Vector2.Distance(shapePos, pos) <= 0.8f)
            {
                isOnBoard = true;
                break;
            }

        return isOnBoard;
    }


    /// <summary>
    /// Snaps every cell of a dragged shape to a nearby empty mold and, only if each cell found its
    /// own mold, previews the shape there using the shape's own sprites. Otherwise no preview is
    /// left and listCellShadow ends null.
    /// </summary>
    public void PutCellOnBoard(Shape shape)
    {
        listCellShadow = new List<CellMold>();
        foreach (var cell in shape.cells)
        {
            // Null when the cell is not within half a diagonal of any empty mold; such cells are
            // simply not added, which makes the count check below fail.
            var cellMold = FindCellMoldOnBoardByPosition(cell.transform.position);
            // chỉ xét vị trí cell dưới bằng 1/2 độ dài pixcel cell bị chệch vị trí so với cellmold
            var pos = cell.transform.position;
            pos.y -= 0.5f;
            // A cell more than 2.5 units from boardShadow's centre, measured after the 0.5 drop,
            // cancels the whole preview. ClearCellMoldShadow sets listCellShadow to null, which is
            // why the check below tests for null before Count.
            if (Vector2.Distance(pos, boardShadow.transform.position) >= 2.5f)
            {
                ClearCellMoldShadow();
                break;
            }

            // Duplicates are skipped, so two shape cells snapping to the same mold leave the list
            // shorter than shape.cells and fail the equality test below.
            if (cellMold != null && !listCellShadow.Contains(cellMold))
                listCellShadow.Add(cellMold);
        }

        if (listCellShadow == null || listCellShadow.Count == 0)
        {
            listCellShadow = null;
            UpdateCounter();
            return;
        }

        // Equal counts mean a one-to-one match, so list entry i pairs with shape.cells[i].
        if (listCellShadow.Count == shape.cells.Count)
        {
            // ClearCellMoldShadow blanks the matched molds and nulls both lists, so the list is
            // kept in a local and restored before the molds are repainted.
            var molds = listCellShadow;
            ClearCellMoldShadow();
            listCellShadow = molds;
            var i = 0;
            listCellShadow2 = new List<CellMold>();
            foreach (var cell in listCellShadow)
            {
                // The preview copies the shape cell's sprite and value and tints it 150/255 grey
                // at 0.4 alpha; the copied value lets column and row sums include the preview.
                SpriteHelper.ChangeSprite(cell.gameObject, SpriteHelper.GetSprite(shape.cells[i].gameObject));
                cell.value = shape.cells[i].value;
                var col = new Color(150 / 255f, 150 / 255f, 150 / 255f, 0.4f);
                SpriteHelper.SetColor(cell.gameObject, col);
                listCellShadow2.Add(cell);
                i++;
            }
        }
        else
        {
            // Partial match: nothing is previewed.
            ClearCellMoldShadow();
            listCellShadow = null;
        }

        UpdateCounter();
    }

    // đặt cell bóng đổ lên board
    public void PutCellShadowOnBoard(Shape shape)
    {
        // True when CheckShapeCanFillInBoard finds room for the shape somewhere; the old preview
        // is cleared either way and a new one is drawn only in that case.
        var noCellWasPlaced = CheckShapeCanFillInBoard(shape);
        ClearCellMoldShadow();
        if (noCellWasPlaced) HighlightSelectedBlock(shape);

        UpdateCounter();
    }

    /// <summary>
    /// Previews a shape by anchoring its main cell to the nearest empty mold and placing the other
    /// cells by grid offsets from it rather than by their screen positions. Both shadow lists
    /// restart empty; if the anchor or any neighbour target is missing, the preview is cleared.
    /// </summary>
    public void HighlightSelectedBlock(Shape shape)
    {
        listCellShadow2 = new List<CellMold>();
        listCellShadow = new List<CellMold>();
        var cellMold = FindCellMoldOnBoardByPosition(shape.GetMainCell().transform.position);
        if (cellMold == null)
        {
            ClearCellMoldShadow();
            return;
        }

        if (!listCellShadow.Contains(cellMold))
        {
            // The main mold gets the shadow sprite for the main cell's value with colorShadow, and
            // the value is copied so grid sums count it.
            SpriteHelper.ChangeSprite(cellMold.gameObject, SkinManager.instance.shadowImages[shape.GetMainCell().value]);
            cellMold.value = shape.GetMainCell().value;
            SpriteHelper.SetColor(cellMold.gameObject, colorShadow);

            listCellShadow.Add(cellMold);
            listCellShadow2.Add(cellMold);
        }

        // Offsets in grid units from the main cell to its partner cells.
        var MainNeighBoors = shape.GetListCellNeighboor();
        var flag = true;
        if (MainNeighBoors == null || MainNeighBoors.Count == 0)
            return;
        // Offset k is added to the main mold's grid position and painted with shape.cells[k + 1],
        // so partners must come in the same order as GetListCellNeighboor. An off-board or filled
        // target stops the case; with more than three offsets no case matches and only the main
        // cell is shown.
        switch (MainNeighBoors.Count)
        {
            case 1:
                var neighboor1 = GetValidCellMold(cellMold.position + MainNeighBoors[0]);
                if (neighboor1 != null)
                    PutCellShadow(neighboor1, shape.cells[1]);
                else
                    flag = false;

                break;
            case 2:
                var neighboor2 = GetValidCellMold(cellMold.position + MainNeighBoors[0]);
                if (neighboor2 != null)
                    PutCellShadow(neighboor2, shape.cells[1]);
                else
                {
                    flag = false;
                    break;
                }

                var neighboor3 = GetValidCellMold(cellMold.position + MainNeighBoors[1]);
                if (neighboor3 != null)
                    PutCellShadow(neighboor3, shape.cells[2]);
                else
                    flag = false;

                break;
            case 3:
                var neighboor4 = GetValidCellMold(cellMold.position + MainNeighBoors[0]);
                if (neighboor4 != null)
                    PutCellShadow(neighboor4, shape.cells[1]);
                else
                {
                    flag = false;
                    break;
                }

                var neighboor5 = GetValidCellMold(cellMold.position + MainNeighBoors[1]);
                if (neighboor5 != null)
                    PutCellShadow(neighboor5, shape.cells[2]);
                else
                {
                    flag = false;
                    break;
                }

                var neighboor6 = GetValidCellMold(cellMold.position + MainNeighBoors[2]);
                if (neighboor6 != null)
                    PutCellShadow(neighboor6, shape.cells[3]);
                else
                    flag = false;

                break;
        }

        // Any missing target clears the whole preview, including the main mold and partners
        // already painted.
        if (!flag) ClearCellMoldShadow();
    }



    /// <summary>
    /// Paints one mold as a shadow of cell: shadow sprite and value copied, colorShadow tint, and
    /// added to both lists so ClearCellMoldShadow and FillValueToCellMold see it. Both lists have
    /// to exist before the call.
    /// </summary>
    public void PutCellShadow(CellMold _cellMold, Cell cell)
    {
        SpriteHelper.ChangeSprite(_cellMold.gameObject, SkinManager.instance.shadowImages[cell.value]);
        _cellMold.value = cell.value;
        SpriteHelper.SetColor(_cellMold.gameObject, colorShadow);

        listCellShadow.Add(_cellMold);
        listCellShadow2.Add(_cellMold);
    }

    /// <summary>
    /// Returns the mold at a grid position only when it lies inside the board and is empty;
    /// otherwise null.
    /// </summary>
    public CellMold GetValidCellMold(Vector2 pos)
    {
        if (!CheckPosIsInSideBoard(pos))
            return null;
        var cellMold = cellsMold[(int) pos.x][(int) pos.y];
        if (!cellMold.IsFilledByCell)
            return cellMold;

        return null;
    }

    // tìm cell mold trên board nếu ko có trả null
    public CellMold FindCellMoldOnBoardByPosition(Vector3 pos)
    {
        // The snap radius is half a cell diagonal, d * sqrt(2) / 2, about 0.707 when adjacent
        // molds are 1 unit apart. The search returns the first empty mold within it in
        // column-major order, comparing in 2D; filled molds never match. If SetUpDistance has not
        // run, d is 0 and only an exact hit matches.
        var distanceToDetectSingleCellMold = Mathf.Sqrt(2 * Mathf.Pow(distanceOf2CellsOnBoard, 2));
        // Cách vị trí đối xứng 1 khoảng nhỏ hơn 1 ó của cells mold trên board. độ dài đường chéo board => distanceToDetectSingleCellMold = 1 căn2
        foreach (var items in cellsMold)
        foreach (var item in items)
            if (Vector2.Distance(item.transform.position, pos) <= distanceToDetectSingleCellMold * 0.5f &&
                !item.IsFilledByCell)
                return item;

        return null;
    }

    public void UpdateCounter()
    {
    }

    public void UpdateColumnCounter()
    {
        // Starts a counter animation for each column whose displayed number differs from the live
        // column sum, shadow previews included; the counter's list index is taken as the column
        // index.
        foreach (var counter in listTextColumnCounter)
            if (counter.textNumber.text !=
                GetColumnValue(listTextColumnCounter.IndexOf(counter)).ToString())
                StartCoroutine(TextAnimation(counter, true));
    }

    public void UpdateRowCounter()
    {
        foreach (var counter in listTextRowCounter)
            if (counter.textNumber.text !=
                GetRowValue(listTextRowCounter.IndexOf(counter)).ToString())
                StartCoroutine(TextAnimation(counter, false));
    }

    /// <summary>
    /// Parses the counter's text, so it has to be an integer, and plays the move-up clip when the
    /// real sum is larger and the move-down clip when it is smaller; column and row counters use
    /// separately named clips, and an equal value plays nothing. The new number is not written
    /// here.
    /// </summary>
    private IEnumerator TextAnimation(RowColCounter counter, bool isCol)
    {
        var counterText = int.Parse(counter.textNumber.text);
        var anim = counter.GetComponent<Animation>();
        if (isCol)
        {
            var realValue = GetColumnValue(listTextColumnCounter.IndexOf(counter));
            if (counterText < realValue)
                anim.Play("RowCounterAnimationMoveToFromMidToTop", PlayMode.StopAll);
            else if (counterText > realValue)
                anim.Play("RowCounterAnimationMoveFromMidToBottm", PlayMode.StopAll);
        }
        else
        {
            var realValue = GetRowValue(listTextRowCounter.IndexOf(counter));
            if (counterText < realValue)
                anim.Play("RowCounterAnimationMoveToFromMidToTop1", PlayMode.StopAll);
            else if (counterText > realValue)
                anim.Play("RowCounterAnimationMoveFromMidToBottm1", PlayMode.StopAll);
        }

        yield return new WaitUntil(() =>
        {
            return !anim.IsPlaying("RowCounterAnimationMoveToFromMidToTop") ||
                   !anim.IsPlaying("RowCounterAnimationMoveFromMidToBottm") ||
                   !anim.IsPlaying("RowCounterAnimationMoveToFromMidToTop1") ||
                   !anim.IsPlaying("RowCounterAnimationMoveFromMidToBottm1");
        });
    }


    /// <summary>
    /// Calls SetDefault on every row and column counter.
    /// </summary>
    public void HideRed()
    {
        foreach (var counter in listTextRowCounter) counter.SetDefault();

        foreach (var counter in listTextColumnCounter) counter.SetDefault();
    }

    public void HideRedBGOfAllCounter1()
    {
    }

    /// <summary>
    /// Removes the current preview: each listed empty mold gets the plain sprite, white colour and
    /// value 0. With no preview (null list) it does nothing.
    /// </summary>
    public void ClearCellMoldShadow()
    {
        if (listCellShadow == null)
            return;
        foreach (var item in listCellShadow)
        {
            // Filled molds are skipped, so a list that still holds committed molds does not blank
            // placed cells.
            if (item.IsFilledByCell) continue;
            SpriteHelper.ChangeSprite(item.gameObject, _sprite);
            SpriteHelper.SetColor(item.gameObject, Color.white);
            // Zeroing the value removes the preview from column and row sums.
            item.value = 0;
        }

        listCellShadow = null;
        listCellShadow2 = null;
    }

    /// <summary>
    /// Empties every filled mold and, for each one, spawns a spinning, shrinking copy at z -7 with
    /// square particles, leaving the grid itself blank.
    /// </summary>
    public void ClearBoard()
    {
        foreach (var items in cellsMold)
        foreach (var item in items)
        {
            // Every mold, filled or not, is faded back to white, undoing the grey of
            // GameOverEffect.
            item.GetComponent<SpriteRenderer>().material.DOBlendableColor(Color.white, 0.01f);
            if (!item.IsFilledByCell) continue;
            item.value = 0;
            item.IsFilledByCell = false;

            var pos = item.transform.position;
            pos.z = -7;
            // The copy is made before the mold's sprite is reset below, so it carries the filled
            // sprite.
            var tempObj = Instantiate(item.gameObject, pos, Quaternion.identity, transform);
            var rb = tempObj.AddComponent<Rigidbody2D>();
            // With simulated off the body does not move under gravity; only the DOTween sequence
            // in DestroyCellWhenRestart animates and destroys the copy.
            rb.simulated = false;
            rb.mass = 7;
            rb.angularDrag = 0.05f;
            rb.gravityScale = 5;
            SpriteHelper.ChangeSprite(item.gameObject, _sprite);
            tempObj.GetComponent<SpriteRenderer>().sortingLayerName = "GamePlay";
            tempObj.GetComponent<SpriteRenderer>().sortingOrder = 2;
            var partical = CreatePartical(item, ParticalSquarePrefab);
            DestroyPartical(partical);
            DestroyCellWhenRestart(tempObj);
        }
    }

    /// <summary>
    /// Waits 0.3 s of real time, unaffected by Time.timeScale, then resets the mold's scale, sprite
    /// and colour; IsFilledByCell and value are left as they are.
    /// </summary>
    public IEnumerator CellAnimteBackToDefault(CellMold cellMold)
    {
        yield return new WaitForSecondsRealtime(0.3f);
        cellMold.transform.localScale = new Vector3(1, 1, 1);
        SpriteHelper.ChangeSprite(cellMold.gameObject, _sprite);
        cellMold.GetComponent<SpriteRenderer>()
            .material.DOBlendableColor(Color.white, 0.01f);
    }

    /// <summary>
    /// Disables touch and buttons, greys the grid in shrinking L shapes, and at the last step picks
    /// and shows a game-over panel. After the bounds check only root.position.x is read, and it is
    /// used as both indices.
    /// </summary>
    public IEnumerator GameOverEffect(CellMold root, bool isFullOfBoard)
    {
        GameController.instance.DisableTouch();
        CanvasMainGame.instance.DisableButtonInteraction();
        var duration = 0.16f;
        if (CheckPosIsInSideBoard(root.position))
        {
            // Greys the diagonal mold [x][x], where x is root.position.x; the tween's start
            // callback disables touch again.
            var anim = cellsMold[(int) root.position.x][(int) root.position.x].GetComponent<SpriteRenderer>()
                .material.DOBlendableColor(Color.gray, duration).OnPlay(() => { GameController.instance.DisableTouch(); });

            // Walks j from x-1 down to 0, greying [x][j] and [j][x] together every 0.04 s, an L
            // from the diagonal toward both axes. With x = 2: [2][2], then [2][1] and [1][2], then
            // [2][0] and [0][2].
            for (var j = (int) root.position.x - 1; j >= 0; j--)
            {
                cellsMold[(int) root.position.x][j].GetComponent<SpriteRenderer>()
                    .material
                    .DOBlendableColor(Color.grey, duration);

                cellsMold[j][(int) root.position.x].GetComponent<SpriteRenderer>()
                    .material.DOBlendableColor(Color.gray, duration);
                yield return new WaitForSeconds(0.04f);
            }

            yield return new WaitForSeconds(0.005f);
            // The next smaller L starts as a separate coroutine and is not awaited, so several run
            // at once; only the run with x = 0 reaches the panel choice below.
            if ((int) root.position.x > 0)
                StartCoroutine(GameOverEffect(cellsMold[(int) root.position.x - 1][(int) root.position.x - 1],
                    isFullOfBoard));

            if ((int) root.position.x == 0)
            {
                // A full board skips the continue offers and goes straight to panel 3, recording
                // state 3 and saving 0.
                if (isFullOfBoard)
                {
                    CanvasMainGame.instance.ShowPanelGameover3();
                    GameController.instance.gameover = 3;
                    GameController.instance.SaveNumOfGameover(0);
                    GameController.instance.DisableTouch();
                    ShowInterstitialAds();
                }
                else
                {
                    // State 1 shows panel 1 if a magic hat is available (keeping state 1), else
                    // panel 2 if a reward ad is loaded, else panel 3. State 2 shows panel 2 when a
                    // reward ad is loaded, else panel 3. State 3 shows panel 3. Panel 3 records
                    // state 3, saves 0 and may show an interstitial; a state outside 1 to 3 shows
                    // no panel.
                    switch (GameController.instance.gameover)
                    {
                        case 1:
                            if (MagicHatManager.instance.GetNumOfMagicHat() > 0)
                            {
                                CanvasMainGame.instance.ShowPanelGameover1();
                                GameController.instance.SaveNumOfGameover(1);
                            }
                            else if (AdsManager.instance.GetRewardAds() != null)
                            {
                                var isLoaded = AdsManager.instance.GetRewardAds().IsLoaded();
                                if (isLoaded)
                                {
                                    CanvasMainGame.instance.ShowPanelGameover2();
                                    GameController.instance.gameover = 2;
                                    GameController.instance.SaveNumOfGameover(2);
                                }
                                else
                                {
                                    GameController.instance.gameover = 3;
                                    GameController.instance.SaveNumOfGameover(0);
                                    ShowInterstitialAds();
                                    CanvasMainGame.instance.ShowPanelGameover3();
                                }
                            }
                            else
                            {
                                GameController.instance.gameover = 3;
                                GameController.instance.SaveNumOfGameover(0);
                                ShowInterstitialAds();
                                CanvasMainGame.instance.ShowPanelGameover3();
                            }

                            break;
                        case 2:
                            if (AdsManager.instance.GetRewardAds() != null)
                            {
                                var isLoaded = AdsManager.instance.GetRewardAds().IsLoaded();
                                if (isLoaded)
                                {
                                    GameController.instance.gameover = 2;
                                    GameController.instance.SaveNumOfGameover(2);
                                    CanvasMainGame.instance.ShowPanelGameover2();
                                }
                                else
                                {
                                    GameController.instance.gameover = 3;
                                    GameController.instance.SaveNumOfGameover(0);
                                    ShowInterstitialAds();
                                    CanvasMainGame.instance.ShowPanelGameover3();
                                }
                            }
                            else
                            {
                                GameController.instance.gameover = 3;
                                GameController.instance.SaveNumOfGameover(0);
                                ShowInterstitialAds();
                                CanvasMainGame.instance.ShowPanelGameover3();
                            }

                            break;
                        case 3:
                            GameController.instance.gameover = 3;
                            GameController.instance.SaveNumOfGameover(0);
                            ShowInterstitialAds();
                            CanvasMainGame.instance.ShowPanelGameover3();
                            break;
                    }

                    GameController.instance.DisableTouch();
                }

                // Sound and button re-enabling follow any outcome of the x = 0 step.
                AudioManager.instance.PlayAudio(AudioManager.instance.audioGameOver);
                CanvasMainGame.instance.EnableButtonInteraction();
            }
        }
    }

    private IEnumerator WaitForSoundEnd()
    {
        CanvasMainGame.instance.DisableButtonInteraction();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioGameOver);
        yield return new WaitUntil(() => { return !AudioManager.instance.audioGameOver.isPlaying; });
    }

    /// <summary>
    /// Random.Range(1, 101) on ints yields 1 to 100, so an intersEndPercent of 30 shows an
    /// interstitial on about 30% of calls; 0 never shows one and 100 or more always does.
    /// </summary>
    public void ShowInterstitialAds()
    {
        var result = Random.Range(1, 101);
        if (result <= FirebaseRemoteConfig.intersEndPercent)
            AdsManager.instance.ShowInterstitial();
    }

    /// <summary>
    /// Maps the current score to an event name whose bucket upper bound is inclusive: 250 falls in
    /// the 250 bucket, 251 in the 500 bucket, and anything at or below 100, negatives included, in
    /// the first.
    /// </summary>
    public string GetEventForScore()
    {
        var score = GameController.instance.score;
        if (score <= 100)
            return "gameover3_score_100";
        if (score > 100 && score <= 250)
            return "gameover3_score_250";
        if (score > 250 && score <= 500)
            return "gameover3_score_500";
        if (score > 500 && score <= 1000)
            return "gameover3_score_1000";
        if (score > 1000 && score <= 2000)
            return "gameover3_score_2000";
        if (score > 2000 && score <= 5000)
            return "gameover3_score_5000";
        if (score > 5000 && score <= 10000)
            return "gameover3_score_10000";
        if (score > 10000)
            return "gameover3_score_over_10000";
        return string.Empty;
    }

    /// <summary>
    /// Fades every mold back to white over 0.1 s, undoing GameOverEffect's grey so play can resume.
    /// </summary>
    public void ContinueGameAfterGameover()
    {
        foreach (var item in cellsMold)
            foreach (var item1 in item)
                item1.GetComponent<SpriteRenderer>().material
                    .DOBlendableColor(Color.white, 0.1f);
    }

    /// <summary>
    /// A column is clearable only when its filled values sum to exactly 10; previews are ignored
    /// and a sum above 10 never clears.
    /// </summary>
    public List<int> GetColumnsCanClear()
    {
        var columnToDelete = new List<int>();
        for (var i = 0; i < (int) boardSize.x; i++)
            if (GetPlacedColumnValue(i) == 10)
                columnToDelete.Add(i);
        return columnToDelete;
    }

    public List<int> GetRowsCanClear()
    {
        var rowToDelete = new List<int>();
        for (var i = 0; i < (int) boardSize.y; i++)
            if (GetPlacedRowValue(i) == 10)
                rowToDelete.Add(i);
        return rowToDelete;
    }

    /// <summary>
    /// One clearing pass: disables touch, finds columns and rows whose placed values sum to 10 and,
    /// if there are any, starts removing them. After a short wait, a pass that found nothing awards
    /// the cascade's bonuses.
    /// </summary>
    public IEnumerator CanClearRowCol()
    {
        var tempScore = GameController.instance.score;
        GameController.instance.DisableTouch();
        var checker = false;
        // Both lists are computed before anything is deleted, so a row and a column sharing a cell
        // are both cleared in the same pass.
        var columnToDelete = GetColumnsCanClear();
        var rowToDelete = GetRowsCanClear();
        sumOfRowColCleared = 0;
        var numOfRowColCanClear = columnToDelete.Count() + rowToDelete.Count();
        if (numOfRowColCanClear != 0)
        {
            checker = true;
            // A pass with n lines adds n to comboStreakBonus; a one-line pass adds 1.
            if (numOfRowColCanClear > 1)
                comboStreakBonus += numOfRowColCanClear;
            else
                comboStreakBonus += 1;
            var listRow = new List<List<CellMold>>();
            var listCol = new List<List<CellMold>>();
            foreach (var column in columnToDelete) listCol.Add(cellsMold[column]);
            // A row is gathered by taking index row from every column list.
            foreach (var row in rowToDelete) listRow.Add(cellsMold.Select(column => column[row]).ToList());
            // Outside the tutorial a flying score starts from a random cell of the cleared lines.
            if (!GameController.instance.tutorialMode)
                AnimationAddScore(GetAverageCoordinate(listRow, listCol), sumOfRowColCleared.ToString(), false);
            // AnimateClearRowCol ends by incrementing comboStreak and, since checker is true here,
            // calling CanClearRowCol again, so cascades continue until a pass finds nothing.
            StartCoroutine(AnimateClearRowCol(rowToDelete, columnToDelete, checker));
        }

        // The pause is 0.5 s once a streak exists and 0.1 s otherwise, whether or not lines were
        // found.
        if (comboStreak > 0)
            yield return new WaitForSeconds(0.5f);
        else
            yield return new WaitForSeconds(0.1f);

        // Only a pass that found nothing scores the cascade's bonuses, and only outside the
        // tutorial.
        if (!checker)
        {
            UpdateCounter();
            if (!GameController.instance.tutorialMode)
            {
                GameController.instance.AddScore(scoreAddedPerStreak);
                GameController.instance.UpdateUIScore();
                scoreAddedPerStreak = 0;
                // Several clearing passes in a row: streak reward, optional clear-all bonus and
                // optional multi-line bonus, each added to the score and shown in one
                // notification.
                if (comboStreak > 1)
                {
                    if (CheckBoardCleared())
                    {
                        // Three passes give SumTo(3) = 6, so the streak reward is 6 *
                        // TenxConst.bonusScore; an empty board also adds TenxConst.clearAll.
                        var comboStreakRewardScore = TenxConst.bonusScore * SumTo(comboStreak);
                        GameController.instance.AddScore(comboStreakRewardScore);
                        GameController.instance.UpdateUIScore();
                        var bonus = TenxConst.clearAll;
                        GameController.instance.CallVibrate();
                        GameController.instance.AddScore(bonus);
                        GameController.instance.UpdateUIScore();
                        var notify = comboStreak + " " +
                                     LocalizationManager.instance.GetLocalizedValue("tenx_bonus_combostreak") +
                                     " +" + comboStreakRewardScore;
                        // The bonus count exceeds the streak when some pass cleared several lines:
                        // passes clearing 2 and then 1 lines give comboStreakBonus 3 against
                        // comboStreak 2, adding SumTo(3) * bonusScore as a multi-line bonus and a
                        // combined notification.
                        if (comboStreakBonus - comboStreak > 0)
                        {
                            var multiLineBonus = TenxConst.bonusScore * SumTo(comboStreakBonus);
                            GameController.instance.AddScore(multiLineBonus);
                            GameController.instance.UpdateUIScore();
                            var notify1 = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_multiline") +
                                          " + " + multiLineBonus;
                            notiManager.ShowNotification(notify1, notify,
                                TenxConst.NotificationType.MultiLineComboStreakWithClearAll);
                        }
                        else
                        {
                            notiManager.ShowNotification(notify, TenxConst.NotificationType.ComboStreakWithClearAll);
                        }
                    }
                    else
                    {
                        var score = TenxConst.bonusScore * SumTo(comboStreak);
                        GameController.instance.AddScore(score);
                        GameController.instance.UpdateUIScore();
                        var noti = comboStreak + " " +
                                   LocalizationManager.instance.GetLocalizedValue("tenx_bonus_combostreak") + " +" +
                                   score;
                        if (comboStreakBonus - comboStreak > 0)
                        {
                            var bonus = TenxConst.bonusScore * SumTo(comboStreakBonus);
                            GameController.instance.AddScore(bonus);
                            GameController.instance.UpdateUIScore();
                            var noti1 = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_multiline") + " +" +
                                        bonus;
                            notiManager.ShowNotification(noti1, noti, TenxConst.NotificationType.MultiLineWithComboStreak);
                        }
                        else
                        {
                            notiManager.ShowNotification(noti, TenxConst.NotificationType.ComboStreak);
                        }
                    }
                }
                else if (comboStreak == 1)
                {
                    // A single pass that removed several lines earns SumTo(comboStreakBonus) *
                    // bonusScore, so 2 lines give 3 * bonusScore, plus the clear-all bonus if the
                    // board is now empty.
                    if (comboStreakBonus - comboStreak > 0)
                    {
                        var multiLineBonus = TenxConst.bonusScore * SumTo(comboStreakBonus);
                        var notify1 = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_multiline") + " +" +
                                      multiLineBonus;
                        GameController.instance.AddScore(multiLineBonus);
                        GameController.instance.UpdateUIScore();
                        CanvasMainGame.instance.DisableButtonInteraction();
                        if (CheckBoardCleared())
                        {
                            GameController.instance.CallVibrate();
                            var bonus = TenxConst.clearAll;
                            GameController.instance.AddScore(bonus);
                            GameController.instance.UpdateUIScore();
                            notiManager.ShowNotification(notify1, TenxConst.NotificationType.MultipleLineWithClearAll);
                        }
                        else
                        {
                            notiManager.ShowNotification(notify1, TenxConst.NotificationType.MultipleLine);
                        }
                    }
                    else if (comboStreakBonus == 1)
                    {
                        // A single pass that cleared one line earns only a clear-all bonus or,
                        // failing that, plays the 1000-score effect when its flag is set.
                        if (CheckBoardCleared())
                        {
                            CanvasMainGame.instance.DisableButtonInteraction();
                            GameController.instance.CallVibrate();
                            var bonus = TenxConst.clearAll;
                            GameController.instance.AddScore(bonus);
                            GameController.instance.UpdateUIScore();
                            var notify = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_clearall") + " +" +
                                         bonus;
                            notiManager.ShowNotification(notify, TenxConst.NotificationType.ClearAll);
                        }
                        else if (GameController.instance.canCallEffect1000Score)
                        {
                            CanvasMainGame.instance.PlayEffect1000Score();
                        }
                        else if (GameController.instance.IsGameCanContinue())
                        {
                        }
                    }
                }
                else if (numOfRowColCanClear <= 0 && SpawnManager.instance.numOfShapeOnMold > 0)
                {
                    if (GameController.instance.IsGameCanContinue())
                    {
                    }
                }

                // Reset after the bonus step so the next cascade counts lines from zero;
                // comboStreak is not reset here.
                comboStreakBonus = 0;
            }
        }
    }

    /// <summary>
    /// Loads the congratulation canvas prefab from Resources and instantiates it beside
    /// CanvasMainGame under the same parent.
    /// </summary>
    public void ShowYourRank()
    {
        var load = Resources.Load<GameObject>("Prefab/Canvas/CanvasRankingCongrat");
        var canvasRanking = Instantiate(load, CanvasMainGame.instance.gameObject.transform.parent.transform)
            .GetComponent<CanvasShowRanking>();
        canvasRanking.SetImage();
    }

    /// <summary>
    /// Forwards to GameController.instance.CheckGameCanContinue, as CallCheckGameContinue does.
    /// </summary>
    public void CheckGameCanContinue()
    {
        GameController.instance.CheckGameCanContinue();
    }

    /// <summary>
    /// Counts filled cells in the given columns and rows once each, since Distinct removes cells
    /// where a column and a row cross, and multiplies by TenxConst.scorePerCell. A column with 3
    /// filled cells and a row with 2, sharing one, count 4 cells.
    /// </summary>
    public int AddScoreForStreak(List<int> cols, List<int> rows)
    {
        var listCellPosToClear = new List<Vector2>();
        foreach (var col in cols)
            for (var i = 0; i < cellsMold[col].Count; i++)
                if (cellsMold[col][i].IsFilledByCell)
                    listCellPosToClear.Add(new Vector2(col, i));
        foreach (var row in rows)
            for (var i = 0; i < (int) boardSize.x; i++)
                if (cellsMold[i][row].IsFilledByCell)
                    listCellPosToClear.Add(new Vector2(i, row));

        var numOfCellToClear = listCellPosToClear.Distinct().Count();
        return numOfCellToClear * TenxConst.scorePerCell;
    }

    /// <summary>
    /// When canCallEffect1000Score is false, an empty tray spawns a new set and otherwise the
    /// game-continue check runs; when it is true only the spawn can happen and the check is
    /// skipped.
    /// </summary>
    public void GenerateNewShape(bool canShowNoti)
    {
        if (!GameController.instance.canCallEffect1000Score)
        {
            if (SpawnManager.instance.numOfShapeOnMold <= 0)
                SpawnManager.instance.DrawShapePrefab(canShowNoti);
            else
                GameController.instance.CheckGameCanContinue();
        }
        else if (SpawnManager.instance.numOfShapeOnMold <= 0)
            SpawnManager.instance.DrawShapePrefab(canShowNoti);
    }

    public void CallCheckGameContinue()
    {
        GameController.instance.CheckGameCanContinue();
    }

    /// <summary>
    /// Clear-all particles at world (0, 0, -5), scaled by boardSize.x / 5 (1 for a 5-wide board)
    /// and destroyed after 8 s.
    /// </summary>
    public void CreateEffectClearAll()
    {
        var particalHolder = Instantiate(ParticleClearBoard, transform.parent.position, Quaternion.identity, transform);
        particalHolder.transform.position = new Vector3(0, 0, -5);
        particalHolder.transform.localScale = boardSize.x * Vector3.one / 5f;
        AudioManager.instance.PlayAudio(AudioManager.instance.audioMystery);
        Destroy(particalHolder, 8);
    }

    /// <summary>
    /// The sum 1 + 2 + ... + i. For example, 4 gives 10 and 1 gives 1. An input of 0 returns 0
    /// without entering the loop.
    /// </summary>
    private int SumTo(int i)
    {
        var answer = 0;
        while (i != 0)
        {
            answer += i;
            i--;
        }

        return answer;
    }

    /// <summary>
    /// Empties every filled mold in a column, adding TenxConst.scorePerCell per cell to both the
    /// game score and sumOfRowColCleared, and returns the emptied molds; sprites are not changed.
    /// Three filled cells add 3 * scorePerCell.
    /// </summary>
    public List<CellMold> ClearColumn(int column)
    {
        var LstCellMold = new List<CellMold>();
        var scoreRowCol = 0;
        foreach (var cellMold in cellsMold[column])
            if (cellMold.IsFilledByCell)
            {
                LstCellMold.Add(cellMold);
                GameController.instance.AddScore(TenxConst.scorePerCell);
                scoreRowCol += TenxConst.scorePerCell;
                cellMold.IsFilledByCell = false;
                cellMold.value = 0;
            }
        sumOfRowColCleared += scoreRowCol;
        GameController.instance.UpdateUIScore();
        return LstCellMold;
    }

    /// <summary>
    /// Row version of ClearColumn, gathering index row from each column list.
    /// </summary>
    public List<CellMold> ClearRow(int row)
    {
        var LstCellMold = new List<CellMold>();
        var scoreRowCol = 0;
        for (var i = 0; i < (int) boardSize.x; i++)
        {
            var tempCellMold = cellsMold[i][row];
            if (tempCellMold.IsFilledByCell)
            {
                LstCellMold.Add(tempCellMold);
                GameController.instance.AddScore(TenxConst.scorePerCell);
                scoreRowCol += TenxConst.scorePerCell;
                tempCellMold.IsFilledByCell = false;
                tempCellMold.value = 0;
            }
        }

        GameController.instance.UpdateUIScore();
        sumOfRowColCleared += scoreRowCol;
        return LstCellMold;
    }

    private IEnumerator DeleteListCell(List<CellMold> list, bool isColumn)
    {
        checkCoroutinerunning = true;
        GameController.instance.DisableTouch();
        var listCellClone = new List<Sprite>();
        foreach (var cellMold in list) listCellClone.Add(SpriteHelper.GetSprite(cellMold.gameObject));
        LightLineManager lightLine;
        if (isColumn)
        {
            lightLine = Instantiate(LightLinePrefab, list[0].transform.position, Quaternion.Euler(0, 0, 0),
                    transform.parent)
                .GetComponent<LightLineManager>();
            lightLine.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            lightLine.transform.position = new Vector3(list[0].transform.position.x, -4, -8);
        }
        else
        {
            lightLine = Instantiate(LightLinePrefab, list[0].transform.position, Quaternion.Euler(0, 0, 270),
                    transform.parent)
                .GetComponent<LightLineManager>();
            lightLine.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            lightLine.transform.position = new Vector3(-4, list[0].transform.position.y, -8);
        }

        var duration = 0f;
        var count = 0;
        foreach (var cellMold in list)
        {
            var particalSquare = CreatePartical(cellMold, ParticalSquarePrefab);
            var cell = cellMold.gameObject;
            SpriteHelper.ChangeSprite(cell, listCellClone[count]);
            SpriteHelper.SetColor(cell, Color.white);
            var pos = cellMold.transform.position;
            pos.z = -7;
            var cellGameObj = Instantiate(cell, pos, Quaternion.identity, transform);
            var rb = cellGameObj.AddComponent<Rigidbody2D>();
            rb.simulated = false;
            rb.mass = 7;
            rb.angularDrag = 0.05f;
            rb.gravityScale = 5;
            count++;
            cellMold.GetComponent<SpriteRenderer>().sprite = _sprite;
            yield return new WaitForSeconds(duration);
            StartCoroutine(DestroyCell(cellGameObj, 0));
            ChangeCellMoldToDefault(cellMold);
            DestroyPartical(particalSquare);
        }

        if (isColumn)
            lightLine.transform.DOMoveY(4, TenxConst.lightLineDuration).OnComplete(() =>
            {
                Destroy(lightLine.gameObject);
            });
        else
            lightLine.transform.DOMoveX(4, TenxConst.lightLineDuration).OnComplete(() =>
            {
                Destroy(lightLine.gameObject);
            });

        checkCoroutinerunning = false;
        UpdateCounter();
    }

    /// <summary>
    /// Clears every filled mold in a row with particles and a spinning copy of each cell, returning
    /// how long the caller should wait.
    /// </summary>
    public float DeleteListRow(int row)
    {
        GameController.instance.DisableTouch();
        var listCellClone = new List<Sprite>();
        float number = 0;
        // The first pass caches the sprite of each filled cell and adds 0.1 per cell; with 4
        // filled cells the returned wait is about 0.4 s.
        for (var col = 0; col < (int) boardSize.x; col++)
            if (cellsMold[col][row].IsFilledByCell)
            {
                listCellClone.Add(SpriteHelper.GetSprite(cellsMold[col][row].gameObject));
                number += 0.1f;
            }

        var duration = 0.05f;
        var time = 0f;
        var count = 0;
        // The second pass visits the same filled cells in the same order, so count indexes the
        // cached sprites; molds reset in this pass are already behind the loop, so the order still
        // matches.
        for (var col = 0; col < (int) boardSize.x; col++)
            if (cellsMold[col][row].IsFilledByCell)
            {
                var cellMold = cellsMold[col][row];
                var particalSquare = CreatePartical(cellMold, ParticalSquarePrefab);
                particalSquare.transform.localScale = Vector3.one * 0.7f;
                var cell = cellMold.gameObject;
                // Reapplying the cached sprite in white removes any preview tint before the mold
                // is cloned.
                SpriteHelper.ChangeSprite(cell, listCellClone[count]);
                SpriteHelper.SetColor(cell, Color.white);
                var pos = cellMold.transform.position;
                pos.z = -7;
                // The clone, not the mold, plays the exit animation; it is made before
                // ChangeCellMoldToDefault clears the mold so it keeps the filled sprite.
                var cellGameObj = Instantiate(cell, pos, Quaternion.identity, transform);
                var rb = cellGameObj.AddComponent<Rigidbody2D>();
                rb.simulated = false;
                rb.mass = 7;
                rb.angularDrag = 0.05f;
                rb.gravityScale = 4;
                count++;
                // The delay grows with the column: column 0 starts at 0.08 s and column 4 at 0.4
                // s, so cells spin away left to right.
                time = (col + 1) * 0.08f;
                StartCoroutine(DestroyCell(cellGameObj, time));
                duration += 0.05f;
                ChangeCellMoldToDefault(cellMold);
                DestroyPartical(particalSquare);
            }

        UpdateCounter();
        return number;
    }

    /// <summary>
    /// Column version of DeleteListRow: the loop variable indexes rows within the column, so cells
    /// leave bottom to top, row 0 at 0.08 s.
    /// </summary>
    public float DeleteListColumn(int column)
    {
        GameController.instance.DisableTouch();
        var listCellClone = new List<Sprite>();
        float number = 0;
        for (var col = 0; col < cellsMold[column].Count; col++)
            if (cellsMold[column][col].IsFilledByCell)
            {
                listCellClone.Add(SpriteHelper.GetSprite(cellsMold[column][col].gameObject));
                number += 0.1f;
            }
        
        var duration = 0.05f;
        var time = 0f;
        var count = 0;
        for (var col = 0; col < cellsMold[column].Count; col++)
            if (cellsMold[column][col].IsFilledByCell)
            {
                var cellMold = cellsMold[column][col];
                var particalSquare = CreatePartical(cellMold, ParticalSquarePrefab);
                particalSquare.transform.localScale = Vector3.one * 0.7f;
                var cell = cellMold.gameObject;
                SpriteHelper.ChangeSprite(cell, listCellClone[count]);
                SpriteHelper.SetColor(cell, Color.white);
                var pos = cellMold.transform.position;
                pos.z = -7;
                var cellGameObj = Instantiate(cell, pos, Quaternion.identity, transform);
                var rb = cellGameObj.AddComponent<Rigidbody2D>();
                rb.simulated = false;
                rb.mass = 7;
                rb.angularDrag = 0.05f;
                rb.gravityScale = 4;
                count++;
                time = (col + 1) * 0.08f;
                StartCoroutine(DestroyCell(cellGameObj, time));
                duration += 0.05f;
                ChangeCellMoldToDefault(cellMold);
                DestroyPartical(particalSquare);
            }
        UpdateCounter();
        return number;
    }

    /// <summary>
    /// After delay seconds of real time, moves the object to z -6 and plays a sequence: scale to
    /// 1.2 in 0.3 s, then to 0 in 0.4 s, then Destroy. When the sequence starts, an endless
    /// incremental spin of one turn per 0.6 s and a fade to 0.2 alpha over 0.7 s run alongside it.
    /// </summary>
    public IEnumerator DestroyCell(GameObject obj, float delay, bool isRestart = false)
    {
        yield return new WaitForSecondsRealtime(delay);
        var pos = obj.transform.position;
        pos.z = -6;
        obj.transform.position = pos;

        delayTime = 0.1f;
        var seq = DOTween.Sequence();
        seq.OnStart(() =>
        {
            obj.transform.DORotate(new Vector3(0, 0, 360), 0.6f, RotateMode.FastBeyond360)
                .SetLoops(-1, LoopType.Incremental);
            obj.GetComponent<SpriteRenderer>().DOFade(0.2f, 0.7f);
        });
        var animScaleUp = obj.transform.DOScale(1.2f, 0.3f);
        seq.Append(animScaleUp);
        var animScaleDown = obj.transform.DOScale(0, 0.4f);
        seq.Append(animScaleDown);
        seq.AppendCallback(() =>
        {
            Destroy(obj);
        });
    }

    /// <summary>
    /// Same exit as DestroyCell without a delay and faster (0.2 s up, 0.3 s down, fade over 0.5 s),
    /// also putting the object on the GamePlay sorting layer at order 2.
    /// </summary>
    public void DestroyCellWhenRestart(GameObject obj)
    {
        obj.GetComponent<SpriteRenderer>().sortingLayerName = "GamePlay";
        obj.GetComponent<SpriteRenderer>().sortingOrder = 2;
        delayTime = 0.1f;
        var seq = DOTween.Sequence();
        seq.OnStart(() =>
        {
            obj.transform.DORotate(new Vector3(0, 0, 360), 0.6f, RotateMode.FastBeyond360)
                .SetLoops(-1, LoopType.Incremental);
            obj.GetComponent<SpriteRenderer>().DOFade(0.2f, 0.5f);
        });
        var animScaleUp = obj.transform.DOScale(1.2f, 0.2f);
        seq.Append(animScaleUp);
        var animScaleDown = obj.transform.DOScale(0, 0.3f);
        seq.Append(animScaleDown);
        seq.AppendCallback(() =>
        {
            Destroy(obj);
        });
    }

    /// <summary>
    /// Integer Random.Range excludes its maximum: half the time the result is -400 to -101,
    /// otherwise 100 to 399, so it never falls between -100 and 99.
    /// </summary>
    public int GetRandom()
    {
        var val = Random.Range(0, 100);
        if (val < 50)
            return Random.Range(-400, -100);
        return Random.Range(100, 400);
    }

    /// <summary>
    /// Destroys the descendants of the board (molds, clones, particles) and of boardShadow
    /// (backdrops, counters), keeping the two roots; cellsMold and the counter lists need
    /// rebuilding afterwards.
    /// </summary>
    public void ClearCellBoard()
    {
        DeleteChildObject(gameObject);
        DeleteChildObject(boardShadow.gameObject);
    }

    /// <summary>
    /// Resets a mold to empty: plain sprite, scale 1, not filled, value 0. Its colour is left as it
    /// is.
    /// </summary>
    public void ChangeCellMoldToDefault(CellMold cellMold)
    {
        SpriteHelper.ChangeSprite(cellMold.gameObject, _sprite);
        cellMold.transform.localScale = new Vector3(1, 1, 1);
        cellMold.IsFilledByCell = false;
        cellMold.value = 0;
    }

    /// <summary>
    /// Spawns the particle prefab at the mold's position with z -5, parented to the board.
    /// </summary>
    public ParticleSystem CreatePartical(CellMold cellMold, GameObject partical)
    {
        var position = cellMold.transform.position;
        position.z = -5;
        var newPartical = Instantiate(partical, position, Quaternion.identity, transform).GetComponent<ParticleSystem>();
        return newPartical;
    }

    /// <summary>
    /// Destroys the particle object after its duration plus constant start lifetime and start delay
    /// plus 0.4 s, e.g. 1 + 0.5 + 0 + 0.4 = 1.9 s.
    /// </summary>
    public void DestroyPartical(ParticleSystem partical)
    {
        var time = partical.main.duration + partical.main.startLifetime.constant + partical.main.startDelay.constant +
                   0.4f;
        Destroy(partical.gameObject, time);
    }

    private IEnumerator WaitForCellFadeOut(List<List<CellMold>> listRow, List<List<CellMold>> listCol, bool checker)
    {
        GameController.instance.DisableTouch();
        foreach (var list in listCol) StartCoroutine(DeleteListCell(list, true));
        foreach (var list in listRow) StartCoroutine(DeleteListCell(list, false));

        var maxNumOfListCol = 0;
        listCol.ForEach(x =>
        {
            if (maxNumOfListCol < x.Count())
                maxNumOfListCol = x.Count();
        });
        var maxNumOfListRow = 0;
        listRow.ForEach(x =>
        {
            if (maxNumOfListRow < x.Count())
                maxNumOfListRow = x.Count();
        });
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWin3);
        var timeToWait = (maxNumOfListCol + maxNumOfListRow + 1) * 0.1f;
        yield return new WaitForSeconds(timeToWait);

        comboStreak++;
        if (checker) StartCoroutine(CanClearRowCol());
    }

    /// <summary>
    /// Sweeps a light line along each cleared column and row and deletes their filled cells, then
    /// waits for the slowest line, counts the pass in comboStreak and, when checker is set, looks
    /// for further clears.
    /// </summary>
    private IEnumerator AnimateClearRowCol(List<int> listRow, List<int> listCol, bool checker)
    {
        GameController.instance.DisableTouch();
        float timeToWait = 0;
        foreach (var column in listCol)
        {
            // The column light line starts 4 units below the column's bottom mold and moves to
            // world y 4 in 0.8 s, then destroys itself.
            var lightLine = Instantiate(LightLinePrefab, cellsMold[column][0].transform.position - new Vector3(0, 4, 0),
                Quaternion.Euler(0, 0, 0), transform.parent).GetComponent<LightLineManager>();
            lightLine.transform.DOMoveY(4, 0.8f).OnComplete(() =>
            {
                Destroy(lightLine.gameObject);
            });
            // The wait is the longest return value across lines: a column returning 0.5 and a row
            // returning 0.3 wait 0.5 + 0.1 s.
            var timeToFire = DeleteListColumn(column);
            if (timeToWait < timeToFire)
                timeToWait = timeToFire;
        }


        // Rows are handled after columns, so a cell where a cleared row and column cross is
        // already empty and DeleteListRow skips it rather than cloning it twice.
        foreach (var row in listRow)
        {
            var lightLine = Instantiate(LightLinePrefab, cellsMold[0][row].transform.position - new Vector3(4, 0, 0),
                Quaternion.Euler(0, 0, -90), transform.parent).GetComponent<LightLineManager>();
            lightLine.transform.DOMoveX(4, 0.8f).OnComplete(() =>
            {
                Destroy(lightLine.gameObject);
            });
            var timeToFire = DeleteListRow(row);
            if (timeToWait < timeToFire)
                timeToWait = timeToFire;
        }

        AudioManager.instance.PlayAudio(AudioManager.instance.audioWin3);
        yield return new WaitForSeconds(timeToWait + 0.1f);
        comboStreak++;
        if (checker) StartCoroutine(CanClearRowCol());
    }

    /// <summary>
    /// True when no mold is filled (previews do not count); false while the grid has not been
    /// built.
    /// </summary>
    public bool CheckBoardCleared()
    {
        var result = true;
        if (cellsMold == null)
            return false;
        foreach (var items in cellsMold)
        foreach (var item in items)
            if (item.IsFilledByCell)
            {
                result = false;
                break;
            }

        return result;
    }

    /// <summary>
    /// True when no empty mold lies in a column or row whose total, previews included, is under 10;
    /// false while the grid does not exist.
    /// </summary>
    public bool CheckBoardFull()
    {
        if (cellsMold == null)
            return false;
        return !CheckCellMoldEmptyCanMatchWithShapeUsedMagicHat();
    }

    /// <summary>
    /// Scans empty molds and stops at the first whose column sum or row sum, previews included, is
    /// below 10. With no empty molds the result is false.
    /// </summary>
    public bool CheckCellMoldEmptyCanMatchWithShapeUsedMagicHat()
    {
        var cellMolds = GetListCellMoldNotFilled();
        var canMatch = false;
        if (cellMolds.Count() == 0)
            return canMatch;
        foreach (var cell in cellMolds)
        {
            if (GetColumnValue((int) cell.position.x) < 10)
            {
                canMatch = true;
                break;
            }

            if (GetRowValue((int) cell.position.y) < 10)
            {
                canMatch = true;
                break;
            }
        }

        return canMatch;
    }

    /// <summary>
    /// Collects the empty molds among the eight neighbours; off-board offsets yield null and are
    /// skipped, so a corner cell has at most three.
    /// </summary>
    public List<CellMold> GetCellMoldAround(Vector2 pos)
    {
        var result = new List<CellMold>();
        foreach (var direction in directions)
        {
            var neighBoor = GetCellMold(pos, (int) direction.x, (int) direction.y);
            if (neighBoor != null)
                if (!neighBoor.IsFilledByCell)
                    result.Add(neighBoor);
        }

        return result;
    }

    /// <summary>
    /// Commits the current preview: each mold in listCellShadow2 becomes filled with the value of
    /// the shape cell at the same index, shown in white with the tutorial or current skin.
    /// Afterwards listCellShadow2 is null while listCellShadow still lists the now-filled molds,
    /// which ClearCellMoldShadow then skips.
    /// </summary>
    public void FillValueToCellMold(Shape shape)
    {
        var i = 0;
        foreach (var item in listCellShadow2)
        {
            item.IsFilledByCell = true;
            item.value = shape.cells[i].value;
            if (GameController.instance.tutorialMode)
                SpriteHelper.ChangeSprite(item.gameObject,
                    SkinManager.instance.skin1[item.value]);
            else
                SpriteHelper.ChangeSprite(item.gameObject,
                    SkinManager.instance.GetCurrentSkin()[item.value]);
            SpriteHelper.SetColor(item.gameObject, Color.white);
            i++;
        }

        listCellShadow2 = null;
    }

    /// <summary>
    /// Sums value over the whole column, so preview values on empty molds are included; it equals
    /// GetPlacedColumnValue plus GetPreviewColumnValue.
    /// </summary>
    public int GetColumnValue(int column)
    {
        var result = 0;
        foreach (var cell in cellsMold[column])
            result += cell.value;

        return result;
    }

    public int GetRowValue(int row)
    {
        var result = 0;
        for (var i = 0; i < boardSize.x; i++)
            result += cellsMold[i][row].value;
        return result;
    }

    /// <summary>
    /// Sums only filled molds; this is the total that decides whether a column clears.
    /// </summary>
    public int GetPlacedColumnValue(int column)
    {
        var result = 0;
        foreach (var cell in cellsMold[column])
            if (cell.IsFilledByCell)
                result += cell.value;

        return result;
    }

    public int GetPlacedRowValue(int row)
    {
        var result = 0;
        for (var i = 0; i < boardSize.x; i++)
            if (cellsMold[i][row].IsFilledByCell)
                result += cellsMold[i][row].value;
        return result;
    }

    /// <summary>
    /// Sums only unfilled molds, i.e. the preview's contribution, since clearing a preview zeroes
    /// these values.
    /// </summary>
    public int GetPreviewColumnValue(int column)
    {
        var result = 0;
        foreach (var cell in cellsMold[column])
            if (!cell.IsFilledByCell)
                result += cell.value;

        return result;
    }

    public int GetPreviewRowValue(int row)
    {
        var result = 0;
        for (var i = 0; i < boardSize.x; i++)
            if (!cellsMold[i][row].IsFilledByCell)
                result += cellsMold[i][row].value;
        return result;
    }

    /// <summary>
    /// Placed sum of a column, or -1 when every cell in it is filled, so FindListValue's 4 to 9
    /// window skips full columns.
    /// </summary>
    public int GetPlacedColumnValueIfNotFull(int column)
    {
        var result = 0;
        var number = 0;
        foreach (var cell in cellsMold[column])
            if (cell.IsFilledByCell)
            {
                result += cell.value;
                number++;
            }

        if (number == (int) boardSize.y)
            return -1;
        return result;
    }

    /// <summary>
    /// Same as GetPlacedColumnValueIfNotFull for a row: -1 when every cell in the row is filled.
    /// </summary>
    public int GetPlacedRowValueIfNotFull(int row)
    {
        var result = 0;
        var number = 0;
        for (var i = 0; i < boardSize.x; i++)
            if (cellsMold[i][row].IsFilledByCell)
            {
                result += cellsMold[i][row].value;
                number++;
            }

        if (number == (int) boardSize.x)
            return -1;
        return result;
    }

    /// <summary>
    /// True as soon as any non-null shape not yet placed fits; shapes are tried in the order 1, 2,
    /// 3.
    /// </summary>
    public bool CheckGameCanContinue(Shape shape1, Shape shape2, Shape shape3)
    {
        if (shape1 != null && !shape1.filledOnBoard)
        {
            if (CheckShapeCanFillInBoard(shape1))
                return true;
        }

        if (shape2 != null && !shape2.filledOnBoard)
        {
            if (CheckShapeCanFillInBoard(shape2))
                return true;
        }

        if (shape3 != null && !shape3.filledOnBoard)
        {
            if (CheckShapeCanFillInBoard(shape3))
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when the shape fits with some empty mold as its anchor.
    /// </summary>
    public bool CheckShapeCanFillInBoard(Shape shape)
    {
        var result = false;
        var cellMolds = GetListCellMoldNotFilled();
        if (cellMolds.Count() == 0)
            return false;
        // More shape cells than empty molds can never fit.
        if(shape.cells.Count() > cellMolds.Count())
            return false;
        // Rotate mode uses CheckShape, which accepts a diagonal two-cell shape in any diagonal
        // direction; otherwise CheckShapeWithoutRotate needs the exact offset for the shape's
        // angle. Every empty mold is tried as anchor, and the loop does not stop at the first fit.
        if (GameController.instance.isRotateMode)
        {
           
            foreach (var cell in cellMolds)

                if (!cell.IsFilledByCell)
                {
                    if (CheckShape(cell.position, shape.cells.Count(), shape.rotationAngle))
                        result = true;
                }
        }
        else
        {
            
            foreach (var cell in cellMolds)

                if (!cell.IsFilledByCell)
                {
                    if (CheckShapeWithoutRotate(cell.position, shape.cells.Count(), shape.rotationAngle))
                        result = true;
                }
        }

        return result;
    }

    /// <summary>
    /// Rotate-mode fit test for count cells at angle with the anchor at pos. Callers pass empty
    /// molds, so number starts at 1 for the anchor, which is not rechecked for counts above 1; a
    /// count outside 1 to 4 returns false.
    /// </summary>
    public bool CheckShape(Vector2 pos, int count, int angle)
    {
        if (!CheckPosIsInSideBoard(pos))
            return false;
        // Fewer free neighbours than the shape needs rejects early: a corner anchor with one free
        // neighbour cannot take a three-cell shape, since 1 + 1 < 3.
        if (GetCellMoldAround(pos).Count() + 1 < count)
            return false;
        var result = false;

        var number = 1;
        switch (count)
        {
            // A single cell fits on any empty mold.
            case 1:
                if (cellsMold[(int) pos.x][(int) pos.y].IsFilledByCell)
                    return false;
                result = true;
                break;
            case 2:
                switch (angle)
                {
                    case 0:
                    case 90:
                        if (GetCellMold(pos, 1, 0) != null)
                            if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;
                        if (number >= 2)
                            result = true;
                        break;
                    // Diagonal pairs: with rotation allowed, any one free diagonal neighbour is
                    // enough.
                    case 45:
                    case 135:
                        if (GetCellMold(pos, -1, 1) != null)
                            if (!GetCellMold(pos, -1, 1).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, 1, 1) != null)
                            if (!GetCellMold(pos, 1, 1).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, -1, -1) != null)
                            if (!GetCellMold(pos, -1, -1).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, 1, -1) != null)
                            if (!GetCellMold(pos, 1, -1).IsFilledByCell)
                                number++;
                        if (number >= 2)
                            result = true;
                        break;
                }

                break;
            // Three-cell L shapes need two orthogonal neighbours per angle: 0 right and up, 90 up
            // and left, 180 left and down, 270 right and down. Any other angle gives false.
            case 3:
                switch (angle)
                {
                    case 0:
                        if (GetCellMold(pos, 1, 0) != null)
                            if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                    case 90:
                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;
                        if (GetCellMold(pos, -1, 0) != null)
                            if (!GetCellMold(pos, -1, 0).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                    case 180:
                        if (GetCellMold(pos, -1, 0) != null)
                            if (!GetCellMold(pos, -1, 0).IsFilledByCell)
                                number++;
                        if (GetCellMold(pos, 0, -1) != null)
                            if (!GetCellMold(pos, 0, -1).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                    case 270:
                        if (GetCellMold(pos, 1, 0) != null)
                            if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                                number++;
                        if (GetCellMold(pos, 0, -1) != null)
                            if (!GetCellMold(pos, 0, -1).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                }

                break;
            // Four cells form a 2x2 block with the anchor at lower-left, so up, right and up-right
            // must all be free.
            case 4:
                if (GetCellMold(pos, 0, 1) != null)
                    if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                        number++;
                if (GetCellMold(pos, 1, 0) != null)
                    if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                        number++;
                if (GetCellMold(pos, 1, 1) != null)
                    if (!GetCellMold(pos, 1, 1).IsFilledByCell)
                        number++;
                if (number >= 4)
                    result = true;
                break;
        }

        return result;
    }

    /// <summary>
    /// Fixed-orientation version of CheckShape: the same layouts for 1, 3 and 4 cells, but a
    /// two-cell shape needs the one neighbour its angle names.
    /// </summary>
    public bool CheckShapeWithoutRotate(Vector2 pos, int count, int angle)
    {
        if (!CheckPosIsInSideBoard(pos))
            return false;
        if (GetCellMoldAround(pos).Count() + 1 < count)
            return false;
        var result = false;

        var number = 1;
        switch (count)
        {
            case 1:
                if (cellsMold[(int) pos.x][(int) pos.y].IsFilledByCell)
                    return false;
                result = true;
                break;
            // Two-cell offsets by angle: 0 right, 90 up, 45 up-right, 135 down-right. At (2, 2)
            // with angle 135, (3, 1) has to be empty.
            case 2:
                switch (angle)
                {
                    case 0:
                        if (GetCellMold(pos, 1, 0) != null)
                            if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                                number++;
                        if (number >= 2)
                            result = true;
                        break;
                    case 90:
                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;
                        if (number >= 2)
                            result = true;
                        break;
                    case 45:
                        if (GetCellMold(pos, 1, 1) != null)
                            if (!GetCellMold(pos, 1, 1).IsFilledByCell)
                                number++;
                        if (number >= 2)
                            result = true;
                        break;

                    case 135:
                        if (GetCellMold(pos, 1, -1) != null)
                            if (!GetCellMold(pos, 1, -1).IsFilledByCell)
                                number++;
                        if (number >= 2)
                            result = true;
                        break;
                }

                break;
            case 3:
                switch (angle)
                {
                    case 0:
                        if (GetCellMold(pos, 1, 0) != null)
                            if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                                number++;

                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                    case 90:
                        if (GetCellMold(pos, 0, 1) != null)
                            if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                                number++;
                        if (GetCellMold(pos, -1, 0) != null)
                            if (!GetCellMold(pos, -1, 0).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                    case 180:
                        if (GetCellMold(pos, -1, 0) != null)
                            if (!GetCellMold(pos, -1, 0).IsFilledByCell)
                                number++;
                        if (GetCellMold(pos, 0, -1) != null)
                            if (!GetCellMold(pos, 0, -1).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                    case 270:
                        if (GetCellMold(pos, 1, 0) != null)
                            if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                                number++;
                        if (GetCellMold(pos, 0, -1) != null)
                            if (!GetCellMold(pos, 0, -1).IsFilledByCell)
                                number++;
                        if (number >= 3)
                            result = true;
                        break;
                }

                break;
            case 4:
                if (GetCellMold(pos, 0, 1) != null)
                    if (!GetCellMold(pos, 0, 1).IsFilledByCell)
                        number++;
                if (GetCellMold(pos, 1, 0) != null)
                    if (!GetCellMold(pos, 1, 0).IsFilledByCell)
                        number++;
                if (GetCellMold(pos, 1, 1) != null)
                    if (!GetCellMold(pos, 1, 1).IsFilledByCell)
                        number++;
                if (number >= 4)
                    result = true;
                break;
        }

        return result;
    }

    /// <summary>
    /// Mold at pos offset by (i, j) in grid units, or null when that falls off the board.
    /// </summary>
    public CellMold GetCellMold(Vector2 pos, int i, int j)
    {
        if (CheckPosIsInSideBoard(pos, i, j))
            return cellsMold[(int) pos.x + i][(int) pos.y + j];
        return null;
    }

    public bool CheckPosIsInSideBoard(Vector2 pos, int i, int j)
    {
        if ((int) pos.x + i < 0 || (int) pos.x + i >= boardSize.x)
            return false;
        if ((int) pos.y + j < 0 || (int) pos.y + j >= boardSize.y)
            return false;
        return true;
    }

    public bool CheckPosIsInSideBoard(Vector2 pos)
    {
        if ((int) pos.x < 0 || (int) pos.x >= boardSize.x)
            return false;
        if ((int) pos.y < 0 || (int) pos.y >= boardSize.y)
            return false;
        return true;
    }

    /// <summary>
    /// True when adding cellValue would make some column or row total exactly 10 while that line
    /// has at most 4 filled cells. A column totalling 7 with 2 filled cells matches a value of 3.
    /// </summary>
    public bool CheckCellValueMatchValueWithRowCol(int cellValue)
    {
        for (var i = 0; i < boardSize.x; i++)
            if (GetColumnValue(i) + cellValue == 10 && CalculateNumberOfCellInColumn(i) <= 4)
                return true;
        for (var i = 0; i < boardSize.y; i++)
            if (GetRowValue(i) + cellValue == 10 && CalculateNumberOfCellInRow(i) <= 4)
                return true;
        return false;
    }

    public int CalculateNumberOfCellInRow(int row)
    {
        var result = 0;
        for (var i = 0; i < boardSize.x; i++)
        {
            var cellMold = cellsMold[i][row];
            if (cellMold.IsFilledByCell)
                result++;
        }

        return result;
    }

    public int CalculateNumberOfCellInColumn(int column)
    {
        var result = 0;
        foreach (var item in cellsMold[column])
            if (item.IsFilledByCell)
                result++;

        return result;
    }

    /// <summary>
    /// Among rows totalling 4 to 9, picks the one with the most filled cells, counting only rows
    /// with fewer than 5; ties keep the lowest index, and -1 means no row qualified.
    /// </summary>
    public int FindRowContainMaxCell()
    {
        var row = -1;
        var maxCell = -1;
        for (var i = 0; i < boardSize.y; i++)
        {
            var value = GetRowValue(i);
            if (value >= 4 && value < 10)
            {
                var cellNumber = CalculateNumberOfCellInRow(i);
                if (cellNumber > maxCell && cellNumber < 5)
                {
                    maxCell = cellNumber;
                    row = i;
                }
            }
        }

        return row;
    }

    /// <summary>
    /// Column version of FindRowContainMaxCell, with the same window, limit and tie rule.
    /// </summary>
    public int FindColumnContainMaxCell()
    {
        var column = -1;
        var maxCell = -1;
        for (var i = 0; i < boardSize.x; i++)
        {
            var value = GetColumnValue(i);
            if (value >= 4 && value < 10)
            {
                var cellNumber = CalculateNumberOfCellInColumn(i);
                if (cellNumber > maxCell && cellNumber < 5)
                {
                    maxCell = cellNumber;
                    column = i;
                }
            }
        }

        return column;
    }

    /// <summary>
    /// Returns (index, 1) for a row, (index, 2) for a column, or (-1, -1) when neither search found
    /// one. With both found, more filled cells wins; on a tie the row is chosen when the column
    /// total is not larger. Row total 6 and column total 8 with 3 cells each: 8 &lt;= 6 fails, so
    /// the column is returned.
    /// </summary>
    public Vector2 FindBestRowColumn()
    {
        var row = FindRowContainMaxCell();
        var column = FindColumnContainMaxCell();
        if (row == -1)
        {
            if (column == -1) return new Vector2(-1, -1);
            return new Vector2(column, 2);
        }

        if (column == -1)
        {
            return new Vector2(row, 1);
        }

        if (CalculateNumberOfCellInRow(row) >
            CalculateNumberOfCellInColumn(column))
            return new Vector2(row, 1);
        if (CalculateNumberOfCellInRow(row) <
            CalculateNumberOfCellInColumn(column))
            return new Vector2(column, 2);
        if (GetColumnValue(column) <= GetRowValue(row))
            return new Vector2(row, 1);
        return new Vector2(column, 2);
    }

    public void UseMagicHat(Shape shape)
    {
        if (GameController.instance.tutorialMode)
        {
            // In the tutorial the first cell whose value completes a line to 10 goes to
            // ChangeShape and cells[0] is tweened to scale 0 over 0.2 s; if no cell matches, the
            // shape is left as it is.
            foreach (var item in shape.cells)
                if (CheckCellValueMatchValueWithRowCol(item.value))
                {
                    shape.ChangeShape(item);
                    shape.cells[0].gameObject.transform.DOScale(new Vector3(0, 0, 0), 0.2f);
                    break;
                }
        }
        else
        {
            shape.ChangeShape(shape.cells[0]);

            // Candidates are the values that complete a not-full line; the current value is
            // removed from them, so the pick differs from it.
            var listValue = FindListValue();
            var newNumber = 0;
            if (listValue.Contains(shape.cells[0].value))
            {
                listValue.Remove(shape.cells[0].value);
            }
            if (listValue.Count >= 1)
            {
                newNumber = listValue[Random.Range(0, listValue.Count())];
                while(newNumber == shape.cells[0].value)
                {
                    newNumber = listValue[Random.Range(0, listValue.Count())];
                }
            }
            else
            {
                // With no candidates, a random value from 0 to 6 other than the current one is
                // drawn.
                newNumber = Random.Range(0, 7);
                while (newNumber == shape.cells[0].value)
                    newNumber = Random.Range(0, 7);
            
            }
            // The new value selects the sprite from the current skin.
            shape.cells[0].value = newNumber;
            SpriteHelper.ChangeSprite(shape.cells[0].gameObject,
                SkinManager.instance.GetCurrentSkin()[shape.cells[0].value]);
            shape.cells[0].gameObject.transform.DOScale(new Vector3(0, 0, 0), 0.2f);
        }

        AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBonus);
    }

    /// <summary>
    /// Values that would bring a not-full column or row with a placed total of 4 to 9 up to exactly
    /// 10, so each lies in 1 to 6. Row-derived values come first, then column-derived ones, without
    /// repeats: a column total of 7 and a row total of 4 give [6, 3].
    /// </summary>
    public List<int> FindListValue()
    {
        var listResult = new List<int>();
        var listCompleteCell = new List<int>();
        for (var i = 0; i < boardSize.x; i++)
        {
            var value = GetPlacedColumnValueIfNotFull(i);
            if (value >= 4 && value < 10)
                if (!listResult.Contains(10 - value))
                    listResult.Add(10 - value);
        }

        for (var i = 0; i < boardSize.y; i++)
        {
            var value = GetPlacedRowValueIfNotFull(i);
            if (value >= 4 && value < 10)
                if (!listCompleteCell.Contains(10 - value) && !listResult.Contains(10 - value))
                    listCompleteCell.Add(10 - value);
        }

        listCompleteCell.AddRange(listResult);
        return listCompleteCell.Distinct().ToList();
    }

    /// <summary>
    /// Every unfilled mold, including those showing a preview, in column-major order.
    /// </summary>
    public List<CellMold> GetListCellMoldNotFilled()
    {
        var list = new List<CellMold>();
        foreach (var items in cellsMold)
        foreach (var item in items)
            if (!item.IsFilledByCell)
                list.Add(item);

        return list;
    }

    /// <summary>
    /// One cell gives its own position, two their midpoint, three or four the midpoint of the first
    /// and third; any other count, 0 included, returns the origin. The result is a Vector2, so z is
    /// dropped.
    /// </summary>
    public Vector2 GetAverageCoordinate(List<CellMold> list)
    {
        switch (list.Count)
        {
            case 1:
                return list[0].transform.position;
            case 2:
                return GetAverage2Coordinates(list[0].transform.position, list[1].transform.position);
            case 3:
            case 4:
                return GetAverage2Coordinates(list[0].transform.position, list[2].transform.position);
            default:
                break;
        }

        return new Vector2(0, 0);
    }

    /// <summary>
    /// Merges all given lines and returns the world position of one cell picked at random, so the
    /// parameter order does not matter. At least one non-empty line is needed, since an empty merge
    /// has no cell to index.
    /// </summary>
    public Vector3 GetAverageCoordinate(List<List<CellMold>> listColumn, List<List<CellMold>> listRow)
    {
        var LstCellMold = new List<CellMold>();
        foreach (var column in listColumn) LstCellMold.AddRange(column);

        foreach (var row in listRow) LstCellMold.AddRange(row);
        return LstCellMold[Random.Range(0, LstCellMold.Count())].transform.position;
    }

    /// <summary>
    /// Picks a column holding a filled cell; break leaves only the inner loop, so the highest such
    /// column wins (filled cells in columns 1 and 3 give 3). All other columns are then marked
    /// filled and the chosen column's empty mold positions are returned. With no filled cell,
    /// column stays -1, every mold is marked filled and a single origin point is returned.
    /// </summary>
    public List<Vector3> FindPositionForHandTutorial()
    {
        var column = -1;
        for (var i = 0; i < boardSize.x; i++)
        for (var j = 0; j < boardSize.y; j++)
            if (cellsMold[i][j].IsFilledByCell)
            {
                column = i;
                break;
            }

        DisableCellsMoldForTutorial(column);
        if (column >= 0)
        {
            var result = new List<Vector3>();
            foreach (var item in cellsMold[column])
                if (!item.IsFilledByCell)
                    result.Add(item.transform.position);
            return result;
        }

        return new List<Vector3>
        {
            new Vector3(0, 0, 0)
        };
    }

    /// <summary>
    /// Marks every mold outside column as filled so placement checks reject it; with -1 every mold
    /// is marked.
    /// </summary>
    public void DisableCellsMoldForTutorial(int column)
    {
        for (var i = 0; i < boardSize.x; i++)
        for (var j = 0; j < boardSize.y; j++)
            if (i != column)
                cellsMold[i][j].IsFilledByCell = true;
    }

    /// <summary>
    /// Midpoint in 2D; a Vector3 argument loses its z in the conversion to Vector2.
    /// </summary>
    public Vector2 GetAverage2Coordinates(Vector2 A, Vector2 B)
    {
        var midX = (A.x + B.x) / 2;
        var midY = (A.y + B.y) / 2;
        return new Vector2(midX, midY);
    }

    /// <summary>
    /// GetComponentsInChildren includes the parent's own transform, and IsChildOf is true for a
    /// transform and itself, so the parent is kept and its descendants are destroyed. This overload
    /// does not return inactive objects.
    /// </summary>
    public void DeleteChildObject(GameObject parent)
    {
        var childs = parent.GetComponentsInChildren<Transform>();
        foreach (var child in childs)
            if (!parent.transform.IsChildOf(child))
                Destroy(child.gameObject);
    }

    /// <summary>
    /// In the tutorial the board's parent sits at the origin unless CanvasTutorial1 exists; every
    /// other case lifts it to y 0.63.
    /// </summary>
    public void SetUpDefaultPosition()
    {
        if (GameController.instance.tutorialMode)
        {
            if (CanvasTutorial1.instance)
            {
                gameObject.transform.parent.position = new Vector3(0, 0.63f, 0);
                return;
            }

            gameObject.transform.parent.position = new Vector3(0, 0, 0);
        }
        else
        {
            gameObject.transform.parent.position = new Vector3(0, 0.63f, 0);
        }
    }

    /// <summary>
    /// Sets the camera's orthographic size from the screen aspect (width / height): 0.75 / aspect
    /// when the aspect is at least 0.7, else 0.625 / aspect. For 1080 by 1920, aspect 0.5625 gives
    /// a factor of about 1.11. It multiplies the current size, so a second call scales again.
    /// </summary>
    public void SetBoardScale()
    {
        float scale = 0;
        if ((float)Camera.main.pixelWidth / Camera.main.pixelHeight >= 0.7f)
        {
            scale = 0.75f;
            
        }
        else
        {
            scale = 0.625f;
        }
        Camera.main.orthographicSize = Camera.main.orthographicSize * scale / ((float)Camera.main.pixelWidth / Camera.main.pixelHeight);
    }

    /// <summary>
    /// World distance between molds [0][0] and [0][1], vertical neighbours, so it reflects whatever
    /// scale the board has when called; the grid needs at least two rows.
    /// </summary>
    public void SetUpDistance()
    {
        var pos1 = (Vector2) cellsMold[0][0].transform.position;
        var pos2 = (Vector2) cellsMold[0][1].transform.position;
        distanceOf2CellsOnBoard = Vector2.Distance(pos1, pos2);
    }

    /// <summary>
    /// Flies a score label from pos to the score text in 0.5 s, red by default, then bumps the
    /// displayed score, plays the score sound, hides the label number and destroys the label 2 s
    /// later.
    /// </summary>
    public void AnimationAddScore(Vector3 pos, string value, bool isRed = true)
    {
        var FlyingScore = Instantiate(FlyingScorePrefab, pos, Quaternion.identity, transform.parent.transform);
        // The last run of digits in value, matched right to left: "x3 +25" gives "25". With no
        // digits the match is empty and int.Parse throws.
        var scoreString = Regex.Match(value, @"\d+", RegexOptions.RightToLeft).Value;
        FlyingScore.GetComponent<FlyinScoreManager>().SetText(int.Parse(scoreString));
        if (isRed)
            FlyingScore.GetComponent<FlyinScoreManager>().SetColor(new Color(0.8235294f, 0.31764707f, 0.22745098f, 1f));
        var seq = DOTween.Sequence();
        var anim = FlyingScore.transform.DOMove(CanvasMainGame.instance.txtScore.transform.position, 0.5f);
        seq.Append(anim);
        seq.AppendCallback(() =>
        {
            // The displayed score advances by the flown amount but snaps to the real score once
            // within 3: shown 100, amount 20 and real 122 give 122, while real 200 gives 120.
            var temp = (int.Parse(CanvasMainGame.instance.txtScore.text) + int.Parse(scoreString) + 3 >=
                        GameController.instance.score)
                ? GameController.instance.score
                : (int.Parse(CanvasMainGame.instance.txtScore.text) + int.Parse(scoreString));
            GameController.instance.UpdateUIScore(temp);
            CanvasMainGame.instance.EffectAddScore();
            AudioManager.instance.PlayAudio(AudioManager.instance.audioScore);

            FlyingScore.GetComponent<FlyinScoreManager>().number.gameObject.SetActive(false);
            Destroy(FlyingScore, 2f);
        });
    }
}
