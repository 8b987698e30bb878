/*
 * Shows one row or column total of the board on a TextMesh and highlights it while a preview value
 * for that line is non-zero. Each counter looks up its own index in Board's row or column counter
 * list and passes that index to Board to get the matching value. Start shows the placed value.
 * Update re-checks the preview every frame unless isRedNumber is set, either growing the text to
 * 1.3 scale in red or easing it back to scale 1 in grey.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class RowColCounter : MonoBehaviour {

	public TextMesh textNumber;
	public bool isRedNumber = false;

    /// <summary>
    /// Channels are written as 0–255 values divided by 255 to fit Unity's 0–1 colour range.
    /// </summary>
    private Color colorGrey = new Color (114.0f / 255.0f, 112.0f / 255.0f, 128.0f / 255.0f, 1.0f);
    private Color colorRed = new Color(210.0f / 255.0f, 81.0f / 255.0f, 58.0f / 255.0f, 1.0f);
	private float duration = 0.1f;

	public void SetText(int number)
	{
		// Any exception while setting the text, such as an unassigned textNumber, is logged
		// instead of reaching the caller.
		try
		{
			textNumber.text = number.ToString();
		}catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	public void UpdateText()
	{
		// Row membership is checked first, so a counter found in both lists shows its row value
		// here.
		if (Board.instance.listTextRowCounter.Contains(this))
		{
			SetText(Board.instance.GetRowValue(Board.instance.listTextRowCounter.IndexOf(this)));
		}

		else if (Board.instance.listTextColumnCounter.Contains(this))
		{
			SetText(Board.instance.GetColumnValue(Board.instance.listTextColumnCounter.IndexOf(this)));
		}

	}

	public void SetDefault()
	{
		textNumber.gameObject.transform.DOScale(1, 0.5f);
		textNumber.color = colorGrey;
	}

	public void OnCellValueChanged()
	{
		if (Board.instance.listTextRowCounter.Contains(this))
		{
			if (Board.instance.GetPreviewRowValue(Board.instance.listTextRowCounter.IndexOf(this)) != 0)
			{
                textNumber.color = colorRed;
				textNumber.gameObject.transform.DOScale(1.3f, 0.5f);
				UpdateText();
			}
			else
			{
				textNumber.gameObject.transform.DOScale(1, 0.5f);
				textNumber.color = colorGrey;
				UpdateText();
			}
		}

		else if (Board.instance.listTextColumnCounter.Contains(this))
		{
			if (Board.instance.GetPreviewColumnValue(Board.instance.listTextColumnCounter.IndexOf(this)) != 0)
			{
                textNumber.color = colorRed;
				textNumber.gameObject.transform.DOScale(1.3f, 0.5f);
				UpdateText();
			}
			else
			{
				textNumber.gameObject.transform.DOScale(1, 0.5f);
				textNumber.color = colorGrey;
				UpdateText();
			}
		}
	}

	public void HideAllRed()
	{
	}

	public void HideAllRed1()
	{
		Debug.Log("HideAllRed1");
		Invoke("WaitForHideAllRed", 0.1f);
	}

	public void ShowRed()
	{
		if (Board.instance.listTextRowCounter.Contains(this))
		{
			if (Board.instance.GetPreviewRowValue(Board.instance.listTextRowCounter.IndexOf(this)) != 0)
			{
			}
		}

		if (Board.instance.listTextColumnCounter.Contains(this))
		{
			if (Board.instance.GetPreviewColumnValue(Board.instance.listTextColumnCounter.IndexOf(this)) != 0)
			{
			}
		}
	}

	public void HideRed()
	{
	}
	public void WaitForHideAllRed()
	{
	}
    void Update()
    {
		if (!isRedNumber)
		{
			OnCellValueChanged();
		}
	}

	public void Start()
	{
		if (Board.instance.listTextRowCounter.Contains(this))
		{
			SetText(Board.instance.GetPlacedRowValue(Board.instance.listTextRowCounter.IndexOf(this)));
		}

		if (Board.instance.listTextColumnCounter.Contains(this))
		{
			SetText(Board.instance.GetPlacedColumnValue(Board.instance.listTextColumnCounter.IndexOf(this)));
		}
	}
}
