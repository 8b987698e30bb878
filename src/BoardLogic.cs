/*
 * Runs the main game's board from setup to game over. PlayGame builds the grid of molds from
 * DynamicGrid and places the counters, then resumes a saved game or deals new blocks. Update
 * routes the pointer: a press picks a slot block, a drag moves it and writes its numbers into the
 * molds' CellMold.value as a preview, and a release places it, spends a magic hat on it, or sends
 * it back. Placing starts CheckClearRowCol, which scores the clears. The board's occupancy is each
 * mold's child count, and GameLogicController.isEnableTouch gates all input except ending a drag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The main game's board: the grid of cell molds that DynamicGrid builds, the three blocks waiting
/// in their slots, and the game's rules. A block is dragged onto free cells; every row and column
/// whose placed numbers sum to exactly 10 clears and scores. Each clearing pass of one drop adds to
/// its combo streak, as a clear can bring a crossing line to 10.
/// </summary>
public class BoardLogic : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can reach the board before PlayGame runs.
    /// </summary>
    public static BoardLogic instance;

    /// <summary>
    /// When set, tapping a slot block without moving it turns it, game-over checks try every turn,
    /// and idle hints run.
    /// </summary>
    [SerializeField] public bool isRotateMode;
    /// <summary>
    /// Rows in x, columns in y, as BlockBehavior.PositionIsGood reads them.
    /// </summary>
    public Vector2 _gridSize = new Vector2(6, 6);
    /// <summary>
    /// The cell molds by [row, col]; a placed SingleBlock is the only child of its mold.
    /// </summary>
    public Transform[,] GridTransforms;
    /// <summary>
    /// The blocks waiting in the slots; a block leaves this list when it is placed or swapped by a
    /// hat, and the list empties as the three are used.
    /// </summary>
    public List<GameObject> CurrentBlocks = new List<GameObject>();
    /// <summary>
    /// Filled by DrawCounter, one per row by index; the counter for column j is at the same index
    /// of listColumnCounter.
    /// </summary>
    public List<Counter> listRowCounter = new List<Counter>();
    public List<Counter> listColumnCounter = new List<Counter>();

    /// <summary>
    /// The block prefabs "Block (0)" to "Block (12)", by their number.
    /// </summary>
    public List<GameObject> blockPrefabs;
    /// <summary>
    /// One transform per slot; its count sets how many blocks SpawnBlocks deals, and
    /// BlockBehavior.index points into it.
    /// </summary>
    public List<Transform> spawnPoints;
    public GameObject counterPrefab;
    public GameObject _particlePrefab;
    public GameObject flyingScorePrefab;
    public GameObject particleClearBoard;
    public NotificationBoardManager notiManager;

    /// <summary>
    /// True from a press on a block until the button is seen up in Update.
    /// </summary>
    public bool draggingMode;
    /// <summary>
    /// Only read in rotate mode: while true, UpdateHint counts toward the next hint.
    /// </summary>
    public bool isWaitingForNextHint;
    public float timeToWaitForNextHint = 15;

    private GameObject draggedBlock;
    /// <summary>
    /// Where the press began; DragBlock compares against it to tell a tap from a drag.
    /// </summary>
    private Vector2 pressPosition;
    /// <summary>
    /// Latches true once the pointer strays more than 0.1 from the press, and stays true for the
    /// rest of that drag.
    /// </summary>
    private bool isMoved;
    /// <summary>
    /// Seconds counted toward timeToWaitForNextHint.
    /// </summary>
    private float time;
    private List<GameObject> listHintRotate = new List<GameObject>();
    /// <summary>
    /// The grey, partly transparent tint a mold takes while it previews a dragged number;
    /// ClearPreview restores white.
    /// </summary>
    private Color colorShadow = new Color(0.5f, 0.5f, 0.5f, 0.6f);

    private void Awake()
    {
        // A later BoardLogic overwrites this, so only one board is expected in the scene.
        instance = this;
    }

    #region Game

    public void PlayGame()
    {
        // DrawCounter reads GridTransforms to position the counters, so the grid must be built
        // first.
        InitGrid();
        DrawCounter();

        GameState gameState = null;
        if (GameLogicController.instance.hasGameState)
        {
            // Read only when a save exists; without one, gameState stays null and a fresh game
            // starts.
            gameState = GameLogicController.instance.GetCurrentGameProgress();
        }

        // A finished game is never resumed: only a saved game still being played comes back.
        if (gameState != null && gameState.isPlaying)
        {
            // The saved cells and slot blocks are restored after the game info, with
            // LoadSavedBlocks dealing new blocks if none were saved.
            GameState.GetInstance().SetData(gameState);
            GameLogicController.instance.LoadSavedGameInfo();
            LoadSavedBlocks(gameState);
        }
        else
        {
            GameLogicController.instance.InitGameInfo();
            SpawnBlocks();
        }
    }

    public void RestartGame()
    {
        // Clears the tutorial hand and rotate hints before the board is emptied.
        CanvasMainGame.instance.DestroyHand();
        ClearHint();
        for (int i = 0; i < (int)_gridSize.x; i++)
        {
            for (int j = 0; j < (int)_gridSize.y; j++)
            {
                if (GridTransforms[i, j].childCount > 0)
                {
                    // DestroyImmediate makes childCount 0 at once, so the board counts as empty in
                    // the same frame, before new blocks are dealt. Destroy would only act at the
                    // end of the frame.
                    DestroyImmediate(GridTransforms[i, j].GetChild(0).gameObject);
                }
            }
        }
        foreach (GameObject block in CurrentBlocks)
        {
            Destroy(block);
        }
        CurrentBlocks.Clear();
        draggingMode = false;
        // The molds may still hold preview values from an interrupted drag.
        ClearPreview();
        // Turns the greyed game-over board back to white, marks the game as being played and
        // re-enables touch before the new deal.
        ContinueGameAfterGameover();
        SpawnBlocks();
        EnableTouch();
    }

    void InitGrid()
    {
        DynamicGrid grid = DynamicGrid.instance;
        // x holds DynamicGrid's rows and y its columns, the layout the rest of the class reads.
        _gridSize = new Vector2(grid.rows, grid.cols);
        GridTransforms = new Transform[grid.rows, grid.cols];
        for (int i = 0; i < grid.rows; i++)
        {
            for (int j = 0; j < grid.cols; j++)
            {
                // Transform.Find returns null for a missing name, so the molds must be children of
                // the grid named "cellmold_row_col".
                GridTransforms[i, j] = grid.transform.Find("cellmold_" + i + "_" + j);
            }
        }
    }

    /// <summary>
    /// One counter left of each row and one above each column, one cell away from the board.
    /// </summary>
    void DrawCounter()
    {
        for (int i = 0; i < (int)_gridSize.x; i++)
        {
            // Row i's counter sits one cell left of that row's first mold.
            Vector3 position = GridTransforms[i, 0].position + new Vector3(-TenxConst.cellDistanceOnBoard, 0, 0);
            listRowCounter.Add(Instantiate(counterPrefab, position, Quaternion.identity, transform).GetComponent<Counter>());
        }
        for (int j = 0; j < (int)_gridSize.y; j++)
        {
            // Column j's counter sits one cell above that column's top mold, as row 0 is the top
            // row.
            Vector3 position = GridTransforms[0, j].position + new Vector3(0, TenxConst.cellDistanceOnBoard, 0);
            listColumnCounter.Add(Instantiate(counterPrefab, position, Quaternion.identity, transform).GetComponent<Counter>());
        }
    }

    public void SpawnBlocks()
    {
        // Any block still in the list is dropped from tracking without being destroyed, so callers
        // deal only when the slots are empty.
        CurrentBlocks.Clear();
        for (int i = 0; i < spawnPoints.Count; i++)
        {
            // Random.Range with int bounds excludes the maximum, so any prefab from 0 to
            // blockPrefabs.Count - 1 can be drawn, repeats allowed. Each is dealt unturned.
            SpawnBlock(Random.Range(0, blockPrefabs.Count), i, null, 0);
        }
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        if (isRotateMode)
        {
            // A fresh deal restarts the idle countdown toward a rotate hint.
            isWaitingForNextHint = true;
        }
    }

    /// <summary>
    /// Puts block number type in slot index, with the given values (new ones when null), turned
    /// by angle degrees.
    /// </summary>
    GameObject SpawnBlock(int type, int index, List<int> values, int angle)
    {
        GameObject block = Instantiate(blockPrefabs[type], spawnPoints[index].position, Quaternion.identity, transform);
        BlockBehavior blockBehavior = block.GetComponent<BlockBehavior>();
        // The slot index is what SetPositionToSlot uses to send the block home and what the save
        // stores.
        blockBehavior.index = index;
        // The prefab's position in blockPrefabs is cast straight to BlockType, which relies on the
        // list matching the enum order.
        blockBehavior.type = (BlockType)type;
        if (values == null)
        {
            blockBehavior.InitBlock();
        }
        else
        {
            blockBehavior.InitBlockWithValue(values);
        }
        // Each quarter turn advances the layout, and each cell turns back so its number stays
        // upright, as RotateBlock leaves them.
        block.transform.eulerAngles = new Vector3(0, 0, angle);
        // Integer division counts whole quarter turns, e.g. a saved angle of 270 gives three
        // layout updates and three counter-turns per cell.
        for (int turn = 0; turn < angle / 90; turn++)
        {
            blockBehavior.UpdateListPosition();
            for (int i = 0; i < block.transform.childCount; i++)
            {
                block.transform.GetChild(i).GetComponent<SingleBlock>().SetRotate();
            }
        }
        // Every spawned block is tracked here, including the one-cell block a hat creates.
        CurrentBlocks.Add(block);
        return block;
    }

    void LoadSavedBlocks(GameState gameState)
    {
        foreach (GameState.SingleBlockState state in gameState.singleBlockStates)
        {
            // The saved x is a row and y a column, the same order GridTransforms uses.
            int row = (int)state.positionX;
            int col = (int)state.positionY;
            // The one-cell prefab serves only as a holder to build a SingleBlock. Its cell is
            // moved into the mold by SetNewPosition, and then the holder is destroyed.
            GameObject holder = Instantiate(blockPrefabs[0], GridTransforms[row, col].position, Quaternion.identity);
            SingleBlock singleBlock = holder.transform.GetChild(0).GetComponent<SingleBlock>();
            singleBlock.InitWithValue(state.value);
            singleBlock.SetNewPosition(GridTransforms);
            Destroy(holder);
        }
        CurrentBlocks.Clear();
        foreach (GameState.BlockState state in gameState.blockStates)
        {
            // Each saved slot block comes back with its slot, its values and its angle, so a
            // turned block keeps its layout.
            SpawnBlock(state.type, state.index, state.listValue, state.angle);
        }
        if (CurrentBlocks.Count == 0)
        {
            // A save taken after the last block was placed has no slot blocks, so a new three are
            // dealt.
            SpawnBlocks();
        }
        else if (isRotateMode)
        {
            isWaitingForNextHint = true;
        }
    }

    #endregion

    #region Touch

    public void EnableTouch()
    {
        GameLogicController.instance.isEnableTouch = true;
    }

    public void DisableTouch()
    {
        GameLogicController.instance.isEnableTouch = false;
    }

    void Update()
    {
        UpdateHint();
        // Read every frame because both pressing and dragging need the pointer in world space.
        Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A release is handled before the touch check, so a drag still ends if touch was disabled
        // while the block was held. Otherwise the block would stay stuck to the pointer.
        if (draggingMode && !Input.GetMouseButton(0))
        {
            ReleaseBlock();
            return;
        }
        if (!GameLogicController.instance.isEnableTouch)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // The press takes priority; a drag step runs only on later frames while the button
            // stays down.
            PressBlock(pointer);
        }
        else if (draggingMode)
        {
            DragBlock(pointer);
        }
    }

    void PressBlock(Vector2 pointer)
    {
        // The first slot block within 1.1 world units of the pointer is picked, in CurrentBlocks
        // order. A press far from every block does nothing.
        draggedBlock = CurrentBlocks.FirstOrDefault(b => Vector2.Distance(b.transform.position, pointer) < 1.1f);
        if (draggedBlock == null)
        {
            return;
        }
        draggingMode = true;
        isMoved = false;
        pressPosition = pointer;
        CanvasMainGame.instance.DestroyHand();
        ClearHint();
        // Holding a block stops the hint countdown; ReleaseBlock restarts it in rotate mode.
        isWaitingForNextHint = false;
        // Lifted, the block is drawn at 0.8 and its cells spread by 1.25, so they sit one board
        // cell apart.
        draggedBlock.transform.localScale = Vector3.one * 0.8f;
        foreach (SingleBlock singleBlock in draggedBlock.GetComponentsInChildren<SingleBlock>())
        {
            singleBlock.MouseDown();
        }
        // z of -2 draws the held block in front of the board and the slots.
        draggedBlock.transform.position = new Vector3(pointer.x, pointer.y, -2);
        AudioManager.instance.PlayAudioClick();
    }

    void DragBlock(Vector2 pointer)
    {
        if (Vector2.Distance(pointer, pressPosition) > 0.1f)
        {
            isMoved = true;
        }
        draggedBlock.transform.position = new Vector3(pointer.x, pointer.y, -2);
        // The preview is rebuilt from scratch each frame, so the molds the block has left lose
        // their values and tint.
        ClearPreview();
        if (draggedBlock.GetComponent<BlockBehavior>().PositionIsGood())
        {
            // Numbers show in the molds only where the whole block would fit, and the counters
            // read them through GetPreviewRowValue and GetPreviewColumnValue.
            ShowPreview(draggedBlock);
        }
        // The hat glow shows only while the block is over the button and the player owns a hat,
        // the same test that ReleaseBlock uses.
        if (IsOverMagicHat(draggedBlock) && MagicHatManager.instance.GetNumOfMagicHat() > 0)
        {
            MagicHatEffectManager.instance.ShowEffect();
        }
        else
        {
            MagicHatEffectManager.instance.HideEffect();
        }
    }

    void ReleaseBlock()
    {
        // The block is kept locally because the field is cleared before the release is resolved.
        GameObject block = draggedBlock;
        BlockBehavior blockBehavior = block.GetComponent<BlockBehavior>();
        draggingMode = false;
        draggedBlock = null;
        ClearPreview();
        MagicHatEffectManager.instance.HideEffect();
        // In rotate mode a press released without moving counts as a tap: the block goes back to
        // its slot and turns instead of being placed.
        if (isRotateMode && !isMoved)
        {
            SetPositionToSlot(block);
            blockBehavior.RotateBlock();
            return;
        }
        // The hat is checked before placement, so dropping on the button spends a hat even where
        // the block would also fit on the board.
        if (IsOverMagicHat(block) && MagicHatManager.instance.GetNumOfMagicHat() > 0)
        {
            UseMagicHat(block);
        }
        else if (blockBehavior.PositionIsGood())
        {
            PlaceBlock(block);
        }
        else
        {
            SetPositionToSlot(block);
        }
        // Every outcome except a tap restarts the hint countdown, since a tap returns early after
        // its own rotation.
        if (isRotateMode)
        {
            isWaitingForNextHint = true;
        }
    }

    public void SetCurrentBlockPositionToDefault()
    {
        // Safe to call with nothing held; it then only resets the drag state, the preview and the
        // glow.
        if (draggedBlock != null)
        {
            SetPositionToSlot(draggedBlock);
        }
        draggingMode = false;
        draggedBlock = null;
        ClearPreview();
        MagicHatEffectManager.instance.HideEffect();
    }

    void SetPositionToSlot(GameObject block)
    {
        foreach (SingleBlock singleBlock in block.GetComponentsInChildren<SingleBlock>())
        {
            singleBlock.MouseUp();
        }
        // 0.6 is the slot size, smaller than the 0.8 of a held block.
        block.transform.localScale = Vector3.one * 0.6f;
        block.transform.position = spawnPoints[block.GetComponent<BlockBehavior>().index].position;
    }

    bool IsOverMagicHat(GameObject block)
    {
        Vector2 hatPosition = CanvasMainGame.instance.buttonMagicHat.transform.position;
        // The hat test uses the block's centre, within 0.8 world units of the button.
        return Vector2.Distance(block.transform.position, hatPosition) < 0.8f;
    }

    /// <summary>
    /// The dragged block's numbers shown on the free cells under it, as the counters' preview.
    /// </summary>
    void ShowPreview(GameObject block)
    {
        foreach (SingleBlock singleBlock in block.GetComponentsInChildren<SingleBlock>())
        {
            // Each cell of the block is mapped to the mold under its centre. The preview value is
            // also written on molds that already hold a cell, but GetPreviewValue ignores those.
            Transform cell = GetGridTransform(singleBlock.transform.position);
            cell.GetComponent<CellMold>().value = singleBlock.value;
            cell.GetComponent<SpriteRenderer>().color = colorShadow;
        }
    }

    void ClearPreview()
    {
        // GridTransforms is null until InitGrid has run, and this can be reached before a game is
        // set up.
        if (GridTransforms == null)
        {
            return;
        }
        foreach (Transform cell in GridTransforms)
        {
            cell.GetComponent<CellMold>().value = 0;
            cell.GetComponent<SpriteRenderer>().color = Color.white;
        }
    }

    Transform GetGridTransform(Vector3 position)
    {
        // Assumes a six-row board centred on the origin with unit cells. For example, a cell at
        // (0.5, 2.5) gives row 6 - (3 + 3) = 0 and column 0 + 3 = 3, the top row's fourth mold.
        int row = 6 - (Mathf.RoundToInt(position.y + 0.5f) + 3);
        int col = Mathf.RoundToInt(position.x - 0.5f) + 3;
        return GridTransforms[row, col];
    }

    #endregion

    #region Placement and clearing

    void PlaceBlock(GameObject block)
    {
        foreach (SingleBlock singleBlock in block.GetComponentsInChildren<SingleBlock>())
        {
            // Each cell moves into the mold under it, so the molds' child counts now record the
            // new occupancy.
            singleBlock.SetNewPosition(GridTransforms);
        }
        // Removing the block before destroying it keeps CurrentBlocks free of destroyed blocks for
        // the game-over check.
        CurrentBlocks.Remove(block);
        Destroy(block);
        // Counts the move before the clearing coroutine runs on the following frames.
        GameLogicController.instance.numOfMove++;
        AudioManager.instance.PlayAudioWoodPlace();
        StartCoroutine(CheckClearRowCol());
    }

    List<int> GetRowsCanClear()
    {
        List<int> rows = new List<int>();
        for (int i = 0; i < (int)_gridSize.x; i++)
        {
            // Only placed cells count, so a line that reaches 10 just in the preview does not
            // clear.
            if (GetPlacedRowValue(i) == 10)
            {
                rows.Add(i);
            }
        }
        return rows;
    }

    List<int> GetColumnsCanClear()
    {
        List<int> columns = new List<int>();
        for (int j = 0; j < (int)_gridSize.y; j++)
        {
            if (GetPlacedColumnValue(j) == 10)
            {
                columns.Add(j);
            }
        }
        return columns;
    }

    /// <summary>
    /// Clears every line at 10, again while new lines complete, then pays the bonuses and shows
    /// their notification: the streak counts the clearing passes, and a pass of two or more lines
    /// makes the drop multi-line.
    /// </summary>
    IEnumerator CheckClearRowCol()
    {
        // Input stays off through all the clearing passes. It comes back through
        // CheckGameoverAfterShowNoti when the board can still be played, called here directly in
        // the branches that show no notification or effect.
        DisableTouch();
        // Lets the placed cells land in their molds first.
        yield return new WaitForSeconds(0.1f);
        // For example, a drop that completes one row, whose clearing brings a column to 10, gives
        // comboStreak 2 and numOfLine 2. A drop that completes a row and a column at once gives
        // comboStreak 1 and numOfLine 2.
        int comboStreak = 0;
        int numOfLine = 0;
        List<int> rows = GetRowsCanClear();
        List<int> columns = GetColumnsCanClear();
        while (rows.Count + columns.Count > 0)
        {
            comboStreak++;
            numOfLine += rows.Count + columns.Count;
            float timeToWait = ClearLines(rows, columns);
            // The next lines are only looked for after the animation time has passed.
            yield return new WaitForSeconds(timeToWait);
            rows = GetRowsCanClear();
            columns = GetColumnsCanClear();
        }

        // With nothing cleared, only the best score and the 1000-score effect or the game-over
        // check remain.
        if (numOfLine == 0)
        {
            GameLogicController.instance.UpdateBestScore();
            if (GameLogicController.instance.canCallEffect1000Score)
            {
                CanvasMainGame.instance.PlayEffect1000Score();
            }
            else
            {
                CheckGameoverAfterShowNoti(false);
            }
            yield break;
        }

        // More lines than passes: some pass cleared two or more lines at once.
        bool isMultipleLine = numOfLine > comboStreak;
        bool isCleared = CheckBoardCleared();
        string notifyMultiLine = string.Empty;
        if (isMultipleLine)
        {
            // SumTo makes the bonus grow faster than the line count: 2 lines give 3 times
            // bonusScore, and 3 lines give 6 times.
            int multiLineBonus = TenxConst.bonusScore * SumTo(numOfLine);
            GameLogicController.instance.AddScore(multiLineBonus);
            notifyMultiLine = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_multiline") + " +" + multiLineBonus;
        }
        if (isCleared)
        {
            GameLogicController.instance.CallVibrate();
            // An empty board after the clears adds the fixed clear-all score on top of any other
            // bonus.
            GameLogicController.instance.AddScore(TenxConst.clearAll);
        }
        if (comboStreak > 1)
        {
            // A streak of 2 pays 3 times bonusScore, and a streak of 3 pays 6 times.
            int comboStreakReward = TenxConst.bonusScore * SumTo(comboStreak);
            GameLogicController.instance.AddScore(comboStreakReward);
            string notify = comboStreak + " " + LocalizationManager.instance.GetLocalizedValue("tenx_bonus_combostreak") + " +" + comboStreakReward;
            if (isCleared)
            {
                // One notification combines every bonus earned, chosen by streak, multi-line and
                // clear-all.
                if (isMultipleLine)
                    notiManager.ShowNotification(notifyMultiLine, notify, TenxConst.NotificationType.MultiLineComboStreakWithClearAll);
                else
                    notiManager.ShowNotification(notify, TenxConst.NotificationType.ComboStreakWithClearAll);
            }
            else
            {
                if (isMultipleLine)
                    notiManager.ShowNotification(notifyMultiLine, notify, TenxConst.NotificationType.MultiLineWithComboStreak);
                else
                    notiManager.ShowNotification(notify, TenxConst.NotificationType.ComboStreak);
            }
        }
        else if (isMultipleLine)
        {
            CanvasMainGame.instance.DisableButtonInteraction();
            // Buttons stay off while the notification plays.
            notiManager.ShowNotification(notifyMultiLine, isCleared ? TenxConst.NotificationType.MultipleLineWithClearAll : TenxConst.NotificationType.MultipleLine);
        }
        else if (isCleared)
        {
            CanvasMainGame.instance.DisableButtonInteraction();
            string notify = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_clearall") + " +" + TenxConst.clearAll;
            notiManager.ShowNotification(notify, TenxConst.NotificationType.ClearAll);
        }
        else if (GameLogicController.instance.canCallEffect1000Score)
        {
            CanvasMainGame.instance.PlayEffect1000Score();
        }
        else
        {
            CheckGameoverAfterShowNoti(false);
        }
        // Reached after every branch that cleared at least one line, once all bonuses are added.
        GameLogicController.instance.UpdateBestScore();
    }

    /// <summary>
    /// Animates the cells of the lines away and scores each cell once, also where a row and a
    /// column cross; returns how long the animation lasts.
    /// </summary>
    float ClearLines(List<int> rows, List<int> columns)
    {
        // Row cells and column cells are gathered separately, so a crossing cell appears twice
        // until Distinct removes the copy.
        List<Vector2> cells = new List<Vector2>();
        foreach (int row in rows)
            for (int j = 0; j < (int)_gridSize.y; j++)
                cells.Add(new Vector2(row, j));
        foreach (int column in columns)
            for (int i = 0; i < (int)_gridSize.x; i++)
                cells.Add(new Vector2(i, column));
        // Empty molds are dropped, so only placed cells animate and score. A line summing to 10
        // holds at least one placed cell, so the list is never empty here.
        cells = cells.Distinct().Where(c => GridTransforms[(int)c.x, (int)c.y].childCount > 0).ToList();

        float delay = 0;
        foreach (Vector2 cell in cells)
        {
            SingleBlock singleBlock = GridTransforms[(int)cell.x, (int)cell.y].GetChild(0).GetComponent<SingleBlock>();
            StartCoroutine(singleBlock.Animte(delay));
            // Each cell starts 0.03 s after the one before; for six cells the last starts at 0.15
            // s.
            delay += 0.03f;
        }
        // For example, a row and a column crossing on a full 6x6 board score 11 cells, not 12.
        int score = cells.Count * TenxConst.scorePerCell;
        GameLogicController.instance.AddScore(score);
        AnimationAddScore(GetAverageCoordinate(cells), score.ToString(), false);
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWin3);
        GameLogicController.instance.CallVibrate();
        // For six cells, delay ends at 0.18, so the caller waits 0.98 s.
        return delay + 0.8f;
    }

    Vector3 GetAverageCoordinate(List<Vector2> cells)
    {
        Vector3 sum = Vector3.zero;
        foreach (Vector2 cell in cells)
        {
            sum += GridTransforms[(int)cell.x, (int)cell.y].position;
        }
        // The flying score starts at the centre of the cleared cells; cells is never empty here,
        // so the division is defined.
        sum /= cells.Count;
        // z of -3 draws the score above the board and a held block.
        return new Vector3(sum.x, sum.y, -3);
    }

    /// <summary>
    /// The sum 1 + 2 + ... + i, by which a bonus grows with its streak or its lines.
    /// </summary>
    int SumTo(int i)
    {
        // For example, SumTo(4) = 4 * 5 / 2 = 10.
        return i * (i + 1) / 2;
    }

    bool CheckBoardCleared()
    {
        // Cast flattens the two-dimensional array so All can test every mold.
        return GridTransforms.Cast<Transform>().All(cell => cell.childCount == 0);
    }

    /// <summary>
    /// Full when no empty cell lies in a row or column summing under 10, so that no one-cell block
    /// can complete a line.
    /// </summary>
    bool CheckBoardFull()
    {
        for (int i = 0; i < (int)_gridSize.x; i++)
            for (int j = 0; j < (int)_gridSize.y; j++)
                if (GridTransforms[i, j].childCount == 0 && (GetRowValue(i) < 10 || GetColumnValue(j) < 10))
                    return false;
        return true;
    }

    #endregion

    #region Values

    int GetCellValue(int row, int col)
    {
        Transform cell = GridTransforms[row, col];
        // An empty mold counts 0; a filled one gives its cell's number.
        return cell.childCount > 0 ? cell.GetChild(0).GetComponent<SingleBlock>().value : 0;
    }

    int GetPreviewValue(int row, int col)
    {
        Transform cell = GridTransforms[row, col];
        // A mold with a cell reports 0, so a preview never counts twice with a placed number.
        return cell.childCount > 0 ? 0 : cell.GetComponent<CellMold>().value;
    }

    public int GetRowValue(int row)
    {
        return GetPlacedRowValue(row) + GetPreviewRowValue(row);
    }

    public int GetColumnValue(int column)
    {
        return GetPlacedColumnValue(column) + GetPreviewColumnValue(column);
    }

    /// <summary>
    /// Counts placed blocks only: the sum the clear rule compares with 10.
    /// </summary>
    public int GetPlacedRowValue(int row)
    {
        int result = 0;
        for (int j = 0; j < (int)_gridSize.y; j++)
            result += GetCellValue(row, j);
        return result;
    }

    public int GetPlacedColumnValue(int column)
    {
        int result = 0;
        for (int i = 0; i < (int)_gridSize.x; i++)
            result += GetCellValue(i, column);
        return result;
    }

    /// <summary>
    /// Counts only the preview values the dragged block shows on empty cells.
    /// </summary>
    public int GetPreviewRowValue(int row)
    {
        int result = 0;
        for (int j = 0; j < (int)_gridSize.y; j++)
            result += GetPreviewValue(row, j);
        return result;
    }

    public int GetPreviewColumnValue(int column)
    {
        int result = 0;
        for (int i = 0; i < (int)_gridSize.x; i++)
            result += GetPreviewValue(i, column);
        return result;
    }

    /// <summary>
    /// The values that would bring a partly filled line summing 4 to 9 to exactly 10, rows first,
    /// each once.
    /// </summary>
    List<int> FindListValue()
    {
        List<int> listResult = new List<int>();
        for (int i = 0; i < (int)_gridSize.x; i++)
        {
            // A full line is skipped, as no free cell is left in it to complete.
            bool isFull = Enumerable.Range(0, (int)_gridSize.y).All(j => GridTransforms[i, j].childCount > 0);
            int value = GetPlacedRowValue(i);
            // For example, a row summing to 7 adds 3, and one summing to 4 adds 6. Lines under 4
            // are ignored, so each value found lies between 1 and 6.
            if (!isFull && value >= 4 && value < 10 && !listResult.Contains(10 - value))
                listResult.Add(10 - value);
        }
        for (int j = 0; j < (int)_gridSize.y; j++)
        {
            bool isFull = Enumerable.Range(0, (int)_gridSize.x).All(i => GridTransforms[i, j].childCount > 0);
            int value = GetPlacedColumnValue(j);
            if (!isFull && value >= 4 && value < 10 && !listResult.Contains(10 - value))
                listResult.Add(10 - value);
        }
        return listResult;
    }

    #endregion

    #region Magic hat

    /// <summary>
    /// Spends a hat: the block becomes one cell in its slot, with a value that completes a line.
    /// </summary>
    void UseMagicHat(GameObject block)
    {
        // The count is saved and shown at once, before the block is changed.
        MagicHatManager.instance.AddMagicHat(-1);
        MagicHatManager.instance.SaveMagicHatInfo();
        CanvasMainGame.instance.SetTextQuantityMagicHat(MagicHatManager.instance.GetNumOfMagicHat());
        GameLogicController.instance.CreateParicleExplosion();
        ChangeToSingleBlock(block);
        // The event name records which mode the hat was used in.
        FirebaseLogEvent.CallFirebaseLogEvent(isRotateMode ? "use_magichat_rotate" : "use_magichat_normal");
    }

    void ChangeToSingleBlock(GameObject block)
    {
        BlockBehavior blockBehavior = block.GetComponent<BlockBehavior>();
        // A multi-cell block's first cell value stands for the block.
        int currentValue = block.transform.GetChild(0).GetComponent<SingleBlock>().value;
        // The current value is left out so the hat always changes the cell.
        List<int> listValue = FindListValue();
        listValue.Remove(currentValue);
        int newNumber;
        if (listValue.Count >= 1)
        {
            // One of the completing values is picked at random.
            newNumber = listValue[Random.Range(0, listValue.Count)];
        }
        else
        {
            // With no line to complete, any value from 0 to 6 is drawn again until it differs from
            // the current one.
            newNumber = Random.Range(0, 7);
            while (newNumber == currentValue)
                newNumber = Random.Range(0, 7);
        }
        CurrentBlocks.Remove(block);
        // DestroyImmediate removes the old block at once, before the new block takes the same
        // slot.
        DestroyImmediate(block);
        // The new block is a one-cell block in the same slot, unturned.
        SpawnBlock(0, blockBehavior.index, new List<int> { newNumber }, 0);
        AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBonus);
    }

    /// <summary>
    /// After game over: the block with the most cells becomes one cell, spending a hat only when
    /// isUseMagicHat, and play goes on.
    /// </summary>
    public void UseMagicHatWhenGameOver(bool isUseMagicHat)
    {
        // OrderByDescending keeps the list order on ties, so among equal blocks the earliest in
        // CurrentBlocks is chosen.
        GameObject block = CurrentBlocks.OrderByDescending(b => b.transform.childCount).First();
        if (isUseMagicHat)
        {
            MagicHatManager.instance.AddMagicHat(-1);
            MagicHatManager.instance.SaveMagicHatInfo();
            CanvasMainGame.instance.SetTextQuantityMagicHat(MagicHatManager.instance.GetNumOfMagicHat());
        }
        ChangeToSingleBlock(block);
    }

    #endregion

    #region Game over

    /// <summary>
    /// Runs when the effects of a move have ended: deals three new blocks once the slots are
    /// empty, then ends the game when no block fits anywhere, in rotate mode in any of its turns.
    /// </summary>
    public void CheckGameoverAfterShowNoti(bool isShowNoti)
    {
        // Buttons come back whatever the outcome; GameOver turns them off again.
        CanvasMainGame.instance.EnableButtonInteraction();
        if (CurrentBlocks.Count == 0)
        {
            // A new deal happens only when all three slot blocks are used, before the fit check,
            // so the check covers the new blocks.
            SpawnBlocks();
        }
        if (CanContinue())
        {
            EnableTouch();
        }
        else
        {
            GameOver();
        }
    }

    bool CanContinue()
    {
        foreach (GameObject block in CurrentBlocks)
        {
            BlockBehavior blockBehavior = block.GetComponent<BlockBehavior>();
            // The current layout is always tried; the turned layouts are added only in rotate
            // mode.
            List<Vector2[]> layouts = new List<Vector2[]> { blockBehavior.GetListPosition() };
            if (isRotateMode)
            {
                layouts.AddRange(blockBehavior.GetListPositionRotate());
            }
            if (layouts.Any(CanFill))
            {
                return true;
            }
        }
        return false;
    }

    bool CanFill(Vector2[] layout)
    {
        for (int row = 0; row < (int)_gridSize.x; row++)
        {
            for (int col = 0; col < (int)_gridSize.y; col++)
            {
                bool isFit = true;
                foreach (Vector2 position in layout)
                {
                    // layout[0] is anchored at (row, col). Layout y grows upward while rows grow
                    // downward, so the y offset is subtracted. For example, a cell one unit above
                    // the anchor lands one row higher.
                    int i = row - Mathf.RoundToInt(position.y - layout[0].y);
                    int j = col + Mathf.RoundToInt(position.x - layout[0].x);
                    // Only emptiness and bounds are checked; the numbers play no part in whether a
                    // block fits.
                    if (i < 0 || j < 0 || i >= (int)_gridSize.x || j >= (int)_gridSize.y || GridTransforms[i, j].childCount > 0)
                    {
                        isFit = false;
                        break;
                    }
                }
                if (isFit)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void GameOver()
    {
        DisableTouch();
        CanvasMainGame.instance.DisableButtonInteraction();
        // The count picks the game-over panel in GameOverEffect: it is 1 on the first game over
        // and rises with each one after.
        GameLogicController.instance.gameover++;
        // Not being played, the lost board is never saved again; a continue plays it on.
        GameLogicController.instance.isPlaying = false;
        GameLogicController.instance.UpdateBestScore();
        // The score is saved before the game state is cleared.
        ScoreManager.SaveBestScore(GameLogicController.instance.score);
        // The save is cleared at game over so the next launch starts fresh.
        GameLogicController.instance.ClearGameState();
        GameLogicController.instance.CallVibrate();
        AudioManager.instance.PlayAudio(AudioManager.instance.audioOutOfLine);
        // The snapshot coroutine runs beside the grey-out effect.
        StartCoroutine(CanvasMainGame.instance.TakeSnapshot(Screen.width, Screen.height));
        // Whether the board is full is worked out before the effect starts, and a full board
        // always gets the final panel.
        StartCoroutine(GameOverEffect(CheckBoardFull()));
    }

    /// <summary>
    /// Greys the board, then opens a panel: on a board that is not full, the hat offer while hats
    /// are left and the video offer while a reward video is loaded; else the final panel.
    /// </summary>
    IEnumerator GameOverEffect(bool isFullOfBoard)
    {
        foreach (Transform cell in GridTransforms)
        {
            // DOBlendableColor fades each mold to grey over 0.16 s and mixes with other colour
            // tweens instead of replacing them.
            cell.GetComponent<SpriteRenderer>().DOBlendableColor(Color.gray, 0.16f);
        }
        yield return new WaitForSeconds(0.5f);
        GameLogicController controller = GameLogicController.instance;
        bool isVideoLoaded = AdsManager.instance.GetRewardAds() != null && AdsManager.instance.GetRewardAds().IsLoaded();
        // For example, a first game over with no hats but a loaded video goes to the video offer
        // and sets the count to 2, so the next game over makes it 3 and shows the final panel.
        if (!isFullOfBoard && controller.gameover == 1 && MagicHatManager.instance.GetNumOfMagicHat() > 0)
        {
            CanvasMainGame.instance.ShowPanelGameover1();
        }
        else if (!isFullOfBoard && controller.gameover <= 2 && isVideoLoaded)
        {
            // Setting 2 keeps the video offer from being shown at a later game over.
            controller.gameover = 2;
            CanvasMainGame.instance.ShowPanelGameover2();
        }
        else
        {
            // Setting 3 marks the final panel as shown.
            controller.gameover = 3;
            ShowInterstitialAds();
            CanvasMainGame.instance.ShowPanelGameover3();
        }
        AudioManager.instance.PlayAudio(AudioManager.instance.audioGameOver);
        CanvasMainGame.instance.EnableButtonInteraction();
    }

    void ShowInterstitialAds()
    {
        // Random.Range(1, 101) gives 1 to 100, so intersEndPercent is a chance in percent; 30
        // shows the ad on 30 of the 100 values.
        if (Random.Range(1, 101) <= FirebaseRemoteConfig.intersEndPercent)
            AdsManager.instance.ShowInterstitial();
    }

    public void ContinueGameAfterGameover()
    {
        foreach (Transform cell in GridTransforms)
        {
            // Reverses the grey-out of GameOverEffect in 0.1 s.
            cell.GetComponent<SpriteRenderer>().DOBlendableColor(Color.white, 0.1f);
        }
        CanvasMainGame.instance.EnableButtonInteraction();
        // Marks the game as being played again; GameOver set it false.
        GameLogicController.instance.isPlaying = true;
        EnableTouch();
    }

    #endregion

    #region Hint

    void UpdateHint()
    {
        if (!isRotateMode)
        {
            return;
        }
        // The timer runs only while waiting. Any other time it is reset along with the wait
        // length, so each wait starts again at 15 s.
        if (isWaitingForNextHint)
        {
            time += Time.deltaTime;
            if (time >= timeToWaitForNextHint)
            {
                time = 0;
                isWaitingForNextHint = false;
                // Waiting stops once a hint shows; the next press or release starts it again.
                ShowHint();
            }
        }
        else
        {
            time = 0;
            timeToWaitForNextHint = 15;
        }
    }

    void ShowHint()
    {
        // Only blocks with at least one turned layout get a hint.
        List<GameObject> blocks = CurrentBlocks.Where(b => b.GetComponent<BlockBehavior>().GetListPositionRotate().Count > 0).ToList();
        if (blocks.Count == 0 || draggingMode)
        {
            // With nothing to hint or a block held, the wait starts over and the hint is tried
            // again later.
            isWaitingForNextHint = true;
            return;
        }
        // The hint prefab is loaded from a Resources folder each time a hint shows.
        GameObject hintPrefab = Resources.Load<GameObject>("Prefabs/hint_rotate_object");
        foreach (GameObject block in blocks)
        {
            // One hint object is placed at each hinted block's slot.
            listHintRotate.Add(Instantiate(hintPrefab, block.transform.position, Quaternion.identity, transform));
        }
    }

    void ClearHint()
    {
        // Clears every hint shown; the list is emptied so each is destroyed only once.
        listHintRotate.ForEach(hint => Destroy(hint));
        listHintRotate.Clear();
    }

    #endregion

    #region Effects

    public void AnimationAddScore(Vector3 pos, string value, bool isRed = true)
    {
        GameObject flyingScore = Instantiate(flyingScorePrefab, pos, Quaternion.identity, transform);
        // The last run of digits in the text is the score it shows, e.g. 25 in "bonus +25".
        string scoreString = Regex.Match(value, @"\d+", RegexOptions.RightToLeft).Value;
        FlyinScoreManager flyinScoreManager = flyingScore.GetComponent<FlyinScoreManager>();
        flyinScoreManager.SetText(int.Parse(scoreString));
        // Scores from ClearLines pass false and keep the prefab's colour; other callers get red by
        // default.
        if (isRed)
            flyinScoreManager.SetColor(new Color(0.8235294f, 0.31764707f, 0.22745098f, 1f));
        Sequence seq = DOTween.Sequence();
        // The number flies to the score text in 0.5 s; the callback runs when it arrives.
        seq.Append(flyingScore.transform.DOMove(CanvasMainGame.instance.txtScore.transform.position, 0.5f));
        seq.AppendCallback(() =>
        {
            // The shown score snaps to the real one when it is within 3, so several flying scores
            // landing one after another end on the true total.
            int shown = int.Parse(CanvasMainGame.instance.txtScore.text) + int.Parse(scoreString);
            // For example, with 120 shown, 25 flying and a true score of 146, shown is 145 and is
            // within 3, so 146 is displayed.
            GameLogicController.instance.UpdateUIScore(shown + 3 >= GameLogicController.instance.score ? GameLogicController.instance.score : shown);
            CanvasMainGame.instance.EffectAddScore();
            AudioManager.instance.PlayAudio(AudioManager.instance.audioScore);
            flyinScoreManager.number.gameObject.SetActive(false);
            // The number is hidden at once, and the object is removed 2 s later.
            Destroy(flyingScore, 2f);
        });
    }

    public void CreateEffectClearAll()
    {
        // z of -5 draws the effect in front of the board; it is removed after 8 s.
        GameObject particleHolder = Instantiate(particleClearBoard, new Vector3(0, 0, -5), Quaternion.identity, transform);
        AudioManager.instance.PlayAudio(AudioManager.instance.audioMystery);
        Destroy(particleHolder, 8);
    }

    public ParticleSystem CreatePartical(Vector3 position, GameObject partical)
    {
        return Instantiate(partical, position, Quaternion.identity, transform).GetComponent<ParticleSystem>();
    }

    public void DestroyPartical(ParticleSystem partical)
    {
        // Waits until the last particle can end, e.g. a duration of 1, a lifetime of 2 and a delay
        // of 0.5 give 3.5 s. Only the constant parts of lifetime and delay are read.
        float time = partical.main.duration + partical.main.startLifetime.constant + partical.main.startDelay.constant;
        Destroy(partical.gameObject, time);
    }

    #endregion
}
