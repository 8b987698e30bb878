/*
 * Shows one row or column number for BoardLogic. It finds which one by looking itself up in the
 * board's row counter list first and its column counter list second, and uses its index there.
 * Start fills the text once from the placed values. After that, Update runs OnCellValueChanged
 * every frame unless isRedNumber is set; that method styles the number from the preview value and
 * then refreshes the text. A counter in neither list keeps whatever text it has.
 */
using DG.Tweening;
using UnityEngine;

public class Counter : MonoBehaviour
{
    public TextMesh textNumber;
    /// <summary>
    /// Component bytes are divided by 255 because Color takes channels in the range 0 to 1; for
    /// example 210/255 is about 0.82.
    /// </summary>
    Color colorGrey = new Color(114f / 255f, 112f / 255f, 128f / 255f);
    Color colorRed = new Color(210f / 255f, 81f / 255f, 58f / 255f);
    /// <summary>
    /// When true, Update returns before OnCellValueChanged, so the colour, scale and text stay as
    /// they were last set.
    /// </summary>
    public bool isRedNumber;
    float duration = 0.1f;
    public void SetText(int number)
    {
        textNumber.text = number.ToString();
    }
    public void UpdateText()
    {
        // Row membership is checked first, so a counter placed in both lists shows only its row
        // value here.
        if (BoardLogic.instance.listRowCounter.Contains(this))
        {
            SetText(BoardLogic.instance.GetRowValue(BoardLogic.instance.listRowCounter.IndexOf(this)));
        }
        else if (BoardLogic.instance.listColumnCounter.Contains(this))
        {
            SetText(BoardLogic.instance.GetColumnValue(BoardLogic.instance.listColumnCounter.IndexOf(this)));
        }
    }
    /// <summary>
    /// Scale and colour match the zero-preview branch of OnCellValueChanged, but the text is not
    /// refreshed.
    /// </summary>
    public void SetDefault()
    {
        textNumber.transform.DOScale(1f, 0.5f);
        textNumber.color = colorGrey;
    }
    public void OnCellValueChanged()
    {
        if (BoardLogic.instance.listRowCounter.Contains(this))
        {
            // A nonzero GetPreviewRowValue turns the counter red and enlarged; zero returns it to
            // grey at normal size.
            if (BoardLogic.instance.GetPreviewRowValue(BoardLogic.instance.listRowCounter.IndexOf(this)) != 0)
            {
                textNumber.color = colorRed;
                textNumber.transform.DOScale(1.3f, 0.5f);
                UpdateText();
            }
            else
            {
                textNumber.transform.DOScale(1f, 0.5f);
                textNumber.color = colorGrey;
                UpdateText();
            }
        }
        else if (BoardLogic.instance.listColumnCounter.Contains(this))
        {
            if (BoardLogic.instance.GetPreviewColumnValue(BoardLogic.instance.listColumnCounter.IndexOf(this)) != 0)
            {
                textNumber.color = colorRed;
                textNumber.transform.DOScale(1.3f, 0.5f);
                UpdateText();
            }
            else
            {
                textNumber.transform.DOScale(1f, 0.5f);
                textNumber.color = colorGrey;
                UpdateText();
            }
        }

    }

    public void ShowRed()
    {
        if (BoardLogic.instance.listRowCounter.Contains(this))
        {
            if (BoardLogic.instance.GetPreviewRowValue(BoardLogic.instance.listRowCounter.IndexOf(this)) != 0)
            {
            }
        }
        if (BoardLogic.instance.listColumnCounter.Contains(this))
        {
            if (BoardLogic.instance.GetPreviewColumnValue(BoardLogic.instance.listColumnCounter.IndexOf(this)) != 0)
            {
            }
        }
    }

    void Update()
    {
        if (isRedNumber)
        {
            return;
        }
        OnCellValueChanged();
    }

    public void Start()
    {
        if (BoardLogic.instance.listRowCounter.Contains(this))
        {
            // The initial text comes from GetPlacedRowValue, while later updates use GetRowValue,
            // so the first frame can differ from the next.
            SetText(BoardLogic.instance.GetPlacedRowValue(BoardLogic.instance.listRowCounter.IndexOf(this)));
        }
        // Unlike UpdateText this is not an else, so a counter in both lists ends with the column
        // value.
        if (BoardLogic.instance.listColumnCounter.Contains(this))
        {
            SetText(BoardLogic.instance.GetPlacedColumnValue(BoardLogic.instance.listColumnCounter.IndexOf(this)));
        }
    }


}
