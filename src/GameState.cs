/*
 * Records one game as a snapshot: GameLogicController's counts plus BoardLogic's grid pieces and
 * current blocks, marked Serializable so ProgressData can write it. GetData builds a new snapshot.
 * The static GetInstance keeps one shared copy, which SetData fills and LoadSavedGameInfo reads.
 * Blocks are stored as ints, floats and int lists, which the save-file binder accepts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameState
{
    private static GameState _instance;
    public int currentScore;
    public int currentNumOfGameover;
    public int currentNumOfMove;
    public bool isPlaying;
    public List<SingleBlockState> singleBlockStates = new List<SingleBlockState>();
    public List<BlockState> blockStates = new List<BlockState>();

    public GameState()
    {

    }

    [System.Serializable]
    public class SingleBlockState
    {
        public int type;
        public float positionX;
        public float positionY;
        public int value;

        public SingleBlockState(BlockType blockType, Vector2 position, int _value)
        {
            // Stored as int because the binder in ProgressData refuses any type not on its list,
            // including BlockType; restoring needs a cast back.
            this.type = (int)blockType;
            this.positionX = position.x;
            this.positionY = position.y;
            this.value = _value;
        }
    }

    [System.Serializable]
    public class BlockState
    {
        public int type;
        public float positionX;
        public float positionY;
        public int angle;
        public int index;
        public List<int> listValue;

        public BlockState(BlockType blockType, Vector2 position, List<int> _value, int angle, int idx)
        {
            this.type = (int)blockType;
            this.positionX = position.x;
            this.positionY = position.y;
            this.angle = angle;
            listValue = _value;
            this.index = idx;
        }
    }

    /// <summary>
    /// Creates one GameState on first call and returns it for the rest of the process; it is
    /// separate from the snapshots GetData returns.
    /// </summary>
    public static GameState GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameState();
        }
        return _instance;
    }

    public void SetData(GameState gameState)
    {
        // The block lists are shared with gameState rather than copied.
        currentScore = gameState.currentScore;
        currentNumOfGameover = gameState.currentNumOfGameover;
        currentNumOfMove = gameState.currentNumOfMove;
        isPlaying = gameState.isPlaying;
        singleBlockStates = gameState.singleBlockStates;
        blockStates = gameState.blockStates;
    }

    public static GameState GetData()
    {
        GameState gameState = new GameState();
        BoardLogic boardLogic = BoardLogic.instance;
        gameState.isPlaying = GameLogicController.instance.isPlaying;
        gameState.currentScore = GameLogicController.instance.score;
        gameState.currentNumOfMove = GameLogicController.instance.numOfMove;
        gameState.currentNumOfGameover = GameLogicController.instance.gameover;

        gameState.SaveSingleBlocks(boardLogic.GridTransforms);
        gameState.SaveBlocks(boardLogic.CurrentBlocks);

        return gameState;
    }

    public void SaveSingleBlocks(Transform[,] gridTransforms)
    {
        List<SingleBlock> singleBlocks = new List<SingleBlock>();
        // Scans the grid row by row and takes only the first child of each occupied cell. A block
        // being removed by SingleBlock.Animte has already left its cell, so it is skipped.
        for (int i = 0; i < gridTransforms.GetLength(0); i++)
        {
            for (int j = 0; j < gridTransforms.GetLength(1); j++)
            {
                if (gridTransforms[i, j].childCount > 0)
                {
                    SingleBlock singleBlock = gridTransforms[i, j].GetChild(0).GetComponent<SingleBlock>();
                    singleBlocks.Add(singleBlock);
                }
            }
        }

        this.singleBlockStates = new List<SingleBlockState>();
        for (int i = 0; i < singleBlocks.Count; i++)
        {
            // position is the (row, col) set by SingleBlock.SetNewPosition, so positionX holds the
            // row and positionY the column.
            this.singleBlockStates.Add(new SingleBlockState(BlockType.TypeSingle, singleBlocks[i].position, singleBlocks[i].Value));
        }
    }

    /// <summary>
    /// Each entry must carry a BlockBehavior whose children all have a SingleBlock, or GetComponent
    /// returns null and reading value throws.
    /// </summary>
    public void SaveBlocks(List<GameObject> curreentBlocks)
    {
        this.blockStates = new List<BlockState>();
        for (int i = 0; i < curreentBlocks.Count; i++)
        {
            BlockBehavior blockBehavior = curreentBlocks[i].GetComponent<BlockBehavior>();
            List<int> values = new List<int>();
            // Values follow child order, so restoring must assign them to children in that same
            // order.
            for (int j = 0; j < blockBehavior.transform.childCount; j++)
            {
                SingleBlock _singleBlock = blockBehavior.transform.GetChild(j).GetComponent<SingleBlock>();
                values.Add(_singleBlock.value);
            }
            // The angle is rounded to a whole degree, so a turn at rest whose z reads just under 90
            // is saved as 90.
            this.blockStates.Add(new BlockState(blockBehavior.type, blockBehavior.Position, values, Mathf.RoundToInt(blockBehavior.transform.eulerAngles.z), blockBehavior.index));
        }
    }

    /// <summary>
    /// After SetData the lists are shared, so clearing them here also empties the lists of the
    /// GameState passed to SetData.
    /// </summary>
    public void ClearArray()
    {
        isPlaying = false;
        currentScore = 0;
        currentNumOfMove = 0;
        currentNumOfGameover = 0;
        singleBlockStates.Clear();
        blockStates.Clear();
    }

}
