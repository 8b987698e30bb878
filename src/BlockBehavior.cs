/*
 * A piece built from child SingleBlock cells whose shape number is parsed from the trailing digits
 * of its GameObject name. Awake uses that number to load the cell offsets from ListPosition.
 * InitBlock or InitBlockWithValue then gives each child a value and the grid cell scale.
 * RotateBlock advances the offsets through the shape's rotation list before tweening 90 degrees.
 * PositionIsGood maps each child's world position onto the BoardLogic grid, so it needs
 * _gameLogic, which is set in Start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;

public class BlockBehavior : MonoBehaviour
{
    [SerializeField] private Vector2[] _singleBlocksPositions;

    /// <summary>
    /// Value combinations that CreateListValue rejects; SequenceEqual makes order matter, so
    /// {5,6,6,6} is rejected but {6,6,6,5,...} orderings not listed are allowed.
    /// </summary>
    public static List<List<int>> deathBlocks = new List<List<int>>
    {
        new List<int> {6, 6, 6, 6},
        new List<int> {5, 6, 6, 6},
        new List<int> {6, 5, 6, 6},
        new List<int> {6, 6, 5, 6},
        new List<int> {6, 6, 6, 5}, 
        new List<int>{5,6, 6, 5},
        new List<int>{6,5, 5, 6}
    };

    private BoardLogic _gameLogic;
    private Transform _transform;
    private Vector3 _position;
    private Camera _camera;
    private SingleBlock[] _singleBlockControllers;

    public SingleBlock[] SingleBlockControllers
    {
        get => _singleBlockControllers;
        set => _singleBlockControllers = value;
    }

    public BlockType type;
    public int index;

    public Vector2 Position
    {
        // World position with z dropped.
        get => transform.position;
    }

    public Vector2[] GetListPosition()
    {
        return _singleBlocksPositions;
    }


    /// <summary>
    /// Shape numbers without a case, such as 6 and 11, get an empty list; these cases must match
    /// UpdateListPosition.
    /// </summary>
    public List<Vector2[]> GetListPositionRotate()
    {
        switch (GetIntFromEnd(this.gameObject.name))
        {
            case 1:
                return ListPosition.block_2_1_list_rotate;
            case 2:
                return ListPosition.block_2_2_list_rotate;
            case 3:
                return ListPosition.block_3_1_list_rotate;
            case 4:
                return ListPosition.block_3_2_list_rotate;
            case 5:
                return ListPosition.block_3_3_list_rotate;
            case 7:
                return ListPosition.block_4_2_list_rotate;
            case 8:
                return ListPosition.block_4_3_list_rotate;
            case 9:
                return ListPosition.block_4_4_list_rotate;
            case 10:
                return ListPosition.block_5_1_list_rotate;
            case 12:
                return ListPosition.block_5_3_list_rotate;

            default:
                return new List<Vector2[]> { };
        }
    }

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        // Scales the whole piece to 60 percent; the children are then set to the grid cell scale
        // in InitBlock.
        _transform.localScale = Vector3.one * 0.6f;
        _camera = Camera.main;
        _singleBlocksPositions = SetListPosition(GetIntFromEnd(this.gameObject.name));
    }
    // Start is called before the first frame update
    void Start()
    {
        _gameLogic = BoardLogic.instance;
    }

    public void InitBlock()
    {
        SingleBlockControllers = new SingleBlock[transform.childCount];
        // Only shape 6 draws from the four-entry weighted list, so it assumes at most four
        // children; other shapes let each cell pick its own value.
        if (GetIntFromEnd(this.gameObject.name) == 6)
        {
            List<int> listValue = CreateListValue();

            for (int i = 0; i < transform.childCount; i++)
            {
                _singleBlockControllers[i] = transform.GetChild(i).GetComponent<SingleBlock>();
                _singleBlockControllers[i].InitWithValue(listValue[i]);
                _singleBlockControllers[i].transform.localScale = DynamicGrid.instance.cellScale;
            }
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                _singleBlockControllers[i] = transform.GetChild(i).GetComponent<SingleBlock>();
                _singleBlockControllers[i].InitValue();
                _singleBlockControllers[i].transform.localScale = DynamicGrid.instance.cellScale;
            }
        }
    }
    
    //list Chua gia tri tu file save
    public void InitBlockWithValue(List<int> list)
    {
        SingleBlockControllers = new SingleBlock[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            _singleBlockControllers[i] = transform.GetChild(i).GetComponent<SingleBlock>();
            _singleBlockControllers[i].transform.localScale = DynamicGrid.instance.cellScale;
            _singleBlockControllers[i].SetValue(list[i]);
            _singleBlockControllers[i].SetSprite(list[i]);
        }
    }

    #region CreateListValues

    public List<int> CreateListValue()
    {
        List<int> listValue;
        do
        {
            listValue = new List<int>();
            for (var i = 0; i < 4; i++)
            {
                listValue.Add(RandomValue());
            }
        } while (deathBlocks.Any(d => d.SequenceEqual(listValue)) || listValue.Count() != 4);

        return listValue;
    }

    public int RandomValue()
    {
        // Indices 0 and 6 weigh 40 and the rest 100, so sum is 580, giving 40/580 (about 6.9%)
        // each for the outer values and about 17.2% for each middle value.
        List<int> weights = new List<int> { 40, 100, 100, 100, 100, 100, 40 };
        int sum = 0;
        foreach (var i in weights)
        {
            sum += i;
        }

        int result = 0;
        // The int Range excludes its upper bound, so r runs 1..580 inclusive.
        int r = Random.Range(1, sum + 1);
        sum = 0;

        for (int i = 0; i < weights.Count; i++)
        {
            var weight = weights[i];

            int prev = sum;
            sum += weight;

            int current = sum;

            // Walks the cumulative bands: r=40 gives index 0, r=41 falls in (40,140] and gives 1,
            // and r=541..580 gives 6.
            if (r > prev && r <= current)
            {
                result = i;
                break;
            }
        }

        return result;
    }

    #endregion
    public bool PositionIsGood()
    {
        var isRightPosition = true;

        // Does not stop at the first bad cell; any child off the grid or on an occupied cell makes
        // the result false.
        for (var i = 0; i < _transform.childCount; i++)
        {
            // Child at world (0.5, 0.5) gives row 6-(1+3)=2 and column 0+3=3; child at (-2.5, 2.5)
            // gives row 0 and column 0.
            var y = 6 - (Mathf.RoundToInt(_transform.GetChild(i).position.y + 0.5f) + 3);
            var x = Mathf.RoundToInt(_transform.GetChild(i).position.x - 0.5f) + 3;

            // Rows are bounded by _gridSize.x and columns by _gridSize.y; the bounds checks come
            // first so the GridTransforms lookup only sees valid indices.
            if (y >= (int)BoardLogic.instance._gridSize.x || y < 0 || x >= (int)BoardLogic.instance._gridSize.y || x < 0 ||
                _gameLogic.GridTransforms[y, x].childCount > 0)
            {
                isRightPosition = false;
            }
        }

        return isRightPosition;
    }

    Vector2[] SetListPosition(int index)
    {
        return ListPosition.listPos[index];
    }

    public int GetIntFromEnd(string text)
    {
        // RightToLeft takes the last run of digits, so "Block2_1" gives 1; a name with no digits
        // makes int.Parse throw.
        var numberMatch = Regex.Match(text, @"\d+", RegexOptions.RightToLeft).Value;
        return int.Parse(numberMatch);
    }

    public void RotateBlock()
    {
        // A single-cell piece is never rotated, so its offsets stay as set.
        if (_transform.childCount == 1)
        {
            return;
        }

        // The offsets move to the next orientation before the tween starts, so they reflect the
        // target rotation straight away.
        UpdateListPosition();

        var eulerAngles = transform.eulerAngles;
        eulerAngles = ClearNegativeOfEulerAngles(eulerAngles);
        // Adds 90 to the current angle, e.g. 270 becomes 360; FastBeyond360 keeps that full turn
        // rather than taking a shorter path.
        var desiredPos = new Vector3(0, 0, eulerAngles.z + 90);
        transform.DORotate(desiredPos, 0.08f, RotateMode.FastBeyond360)
            .OnStart(() => { BoardLogic.instance.DisableTouch(); })
            .OnComplete(() =>
            {
                for (int i = 0; i < _transform.childCount; i++)
                {
                    _transform.GetChild(i).GetComponent<SingleBlock>().AnimateRotate();
                }

                BoardLogic.instance.EnableTouch();

                if (BoardLogic.instance.isRotateMode)
                {
                    // In rotate mode, every finished rotation restarts the 60 wait before the next
                    // hint.
                    BoardLogic.instance.isWaitingForNextHint = true;
                    BoardLogic.instance.timeToWaitForNextHint = 60;
                }

            });
    }

    public Vector3 ClearNegativeOfEulerAngles(Vector3 eulerAngles)
    {
        float zValue = eulerAngles.z;
        // Maps a negative angle to its positive equivalent, e.g. -90 becomes 270; x and y are
        // dropped.
        zValue = zValue < 0 ? 360 + zValue : zValue;
        return new Vector3(0, 0, zValue);
    }


    public void UpdateListPosition()
    {
        // Shapes without a case keep their current offsets, matching the empty list from
        // GetListPositionRotate.
        switch (GetIntFromEnd(this.gameObject.name))
        {
            case 1:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_2_1_list_rotate,
                    _singleBlocksPositions);
                break;
            case 2:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_2_2_list_rotate,
                    _singleBlocksPositions);
                break;
            case 3:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_3_1_list_rotate,
                    _singleBlocksPositions);
                break;
            case 4:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_3_2_list_rotate,
                    _singleBlocksPositions);
                break;
            case 5:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_3_3_list_rotate,
                    _singleBlocksPositions);
                break;
            case 7:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_4_2_list_rotate,
                    _singleBlocksPositions);
                break;
            case 8:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_4_3_list_rotate,
                    _singleBlocksPositions);
                break;
            case 9:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_4_4_list_rotate,
                    _singleBlocksPositions);
                break;
            case 10:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_5_1_list_rotate,
                    _singleBlocksPositions);
                break;
            case 12:
                _singleBlocksPositions = ListPosition.GetNextElementInList(ListPosition.block_5_3_list_rotate,
                    _singleBlocksPositions);
                break;

            default:
                break;
        }
    }
}
