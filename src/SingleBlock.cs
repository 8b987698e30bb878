/*
 * One cell-sized piece of the board, holding a value that indexes its sprite in the current skin.
 * It is lifted and lowered while dragged, turned in quarter steps, and snapped into a grid cell by
 * SetNewPosition, which also records its row and column. The Animte coroutine removes it: the
 * piece spins, shrinks and fades, then leaves its cell.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SingleBlock : MonoBehaviour
{
    private Transform _transform;
    private SpriteRenderer _spriteRenderer;
    public int value;
    public Vector2 position;
    public bool isDestroy;

    float delayTime;
    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    void Start()
    {

    }

    void Update()
    {
    }

    public int Value
    {
        get
        {
            return value;
        }
    }

    public IEnumerator Animte(float _delayTime)
    {
        // Realtime wait, so the delay passes even while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(_delayTime);

        var seq = DOTween.Sequence();
        seq.OnStart(() =>
        {
            BoardLogic.instance.DestroyPartical(BoardLogic.instance.CreatePartical(transform.position,
            BoardLogic.instance._particlePrefab));
            SetSortingOrder(2);
        });

        var animScaleUp = _transform.DOScale(1.3f, 0.2f);
        animScaleUp.OnStart(() =>
        {
            // The 1080 degree spin lasts 0.5 seconds and is not appended to the sequence, so it
            // keeps running through most of the 0.45 second shrink.
            _transform.DORotate(new Vector3(0, 0, 1080), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InCirc);
        });
        seq.Append(animScaleUp);

        var animScaleDown = _transform.DOScale(0f, 0.45f);
        animScaleDown.OnStart(() =>
        {
            _transform.GetComponent<SpriteRenderer>().DOFade(0f, 0.45f);
        });
        seq.Append(animScaleDown);

        seq.OnComplete(() =>
        {
            gameObject.SetActive(false);
            // Moving to the grandparent empties the grid cell at once, so
            // GameState.SaveSingleBlocks no longer finds this block while it waits for Destroy.
            _transform.SetParent(_transform.parent.parent);
            Destroy(gameObject, 1f);

        });
    }

    public float MyLinearEase(float time, float duration, float overshootOrAmplitude, float period)
    {
        // Linear progress; time 0.25 of duration 0.5 gives 0.5.
        return time / duration;
    }

    public void AnimateRotate()
    {
        // Subtracting 90 turns a quarter clockwise; for example, z of -90 is first read as 270 and
        // becomes 180.
        Vector3 currentEulerAngles = ClearNegativeOfEulerAngles(_transform.localEulerAngles);
        currentEulerAngles.z -= 90;
        _transform.DOLocalRotate(currentEulerAngles, 0.01f, RotateMode.FastBeyond360);
    }

    // Gán trạng thái rotate cho block
    public void SetRotate()
    {
        Vector3 currentEulerAngles = ClearNegativeOfEulerAngles(_transform.eulerAngles);
        currentEulerAngles.z -= 90;
        _transform.eulerAngles = currentEulerAngles;
    }

    private Vector3 ClearNegativeOfEulerAngles(Vector3 eulerAngles)
    {
        float angle = eulerAngles.z;
        angle = angle < 0 ? 360 + angle : angle;
        return new Vector3(0, 0, angle);
    }

    public void SetSprite(int _value)
    {
        _spriteRenderer.sprite = SkinManager.instance.GetCurrentSkin()[_value];
    }

    public void SetValue(int _value)
    {
        value = _value;
    }

    public void MouseDown()
    {
        // Scaling local position by 1.25 pushes the piece away from its parent's pivot; MouseUp
        // divides by the same factor, so the two calls must be paired.
        _spriteRenderer.sortingOrder = 4;
        _transform.localPosition *= 1.25f;
    }

    public void MouseUp()
    {
        _spriteRenderer.sortingOrder = 1;
        _transform.localPosition /= 1.25f;
    }

    public void SetZPosition(int value)
    {
        Vector3 newPosition = _transform.localPosition;
        newPosition.z = value;
        _transform.localPosition = newPosition;
    }

    public void SetSortingOrder(int value)
    {
        _spriteRenderer.sortingOrder = value;
    }

    public void SetNewPosition(Transform[,] gridTransforms)
    {
        if (_transform == null)
        {
            _transform = GetComponent<Transform>();
        }
        // Maps world position to a grid index with rows counted from the top. A block at (0.5,
        // -0.5) gives row 3, col 3; one at (0.5, 2.5) gives row 0, col 3.
        int row = 6 - (Mathf.RoundToInt(_transform.position.y + 0.5f) + 3);
        int col = Mathf.RoundToInt(_transform.position.x - 0.5f) + 3;
        _transform.SetParent(gridTransforms[row, col]);

        gameObject.transform.DOScale(Vector3.one, 0.05f);
        _transform.DOMove(gridTransforms[row, col].transform.position, 0.05f)
                .OnComplete(() =>
                {
                    _transform.position = new Vector3(_transform.position.x, _transform.position.y, -1);
                });

        _spriteRenderer.sortingOrder = 1;
        position = new Vector2(row, col);
    }

    public void InitValue()
    {
        value = RandomValue();
        SetSprite(value);
    }

    public void InitWithValue(int val)
    {
        value = val;
        SetSprite(val);
    }

    public int RandomValue()
    {
        // Random ra giá trị riêng lẻ cho single block
        List<int> probabilityOfValues = new List<int> { 40, 100, 100, 100, 100, 100, 40 };
        int sum = 0;
        foreach (var item in probabilityOfValues)
        {
            sum += item;
        }
        int _value = 0;
        // Random.Range with ints excludes the upper bound, so this draws 1 to 580 for weights
        // summing to 580.
        int randomVal = Random.Range(1, sum + 1);

        sum = 0;
        for (int i = 0; i < probabilityOfValues.Count; i++)
        {
            int item = probabilityOfValues[i];
            int low = sum;
            sum += item;
            int hight = sum;
            // Each value owns the range (low, high]: 1 to 40 gives 0, 41 to 140 gives 1, and 541
            // to 580 gives 6. Values 0 and 6 therefore each come up 40 times in 580.
            if (randomVal > low && randomVal <= hight)
            {
                _value = i;
                break;
            }
        }
        return _value;
    }
}
