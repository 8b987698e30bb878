/*
 * Runs a horizontal snapping carousel. Each frame it measures how far every image is from a center
 * marker, picks the nearest one and, while nothing is being dragged, slides the panel toward it.
 * Optional infinite mode moves images that drift far off one side to the other end of the row.
 * StartDrag and EndDrag turn snapping off and on, and GotoItem pins a chosen item until the next
 * drag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class ScrollViewController : MonoBehaviour {

	public RectTransform panel;
	public Image[] imgs;
	public RectTransform center;

	public int startImage = 1;
	[SerializeField]
	private bool isInfinityScroll;

	private float[] distance;
	private float[] disReposition;

	public bool dragging = false;
	private int imgDistance ;
	private int minImageNum ;
	private int imgsLength ;
	private bool messageSend = false;
	private float lerpSpeed = 12f;
	private bool targetNearestItem = true;

	void Start () 
	{
		imgsLength = imgs.Length;
		distance = new float[imgsLength];
		disReposition = new float[imgsLength];
		// The spacing comes from the first two images, so imgs needs at least two entries.
		// startImage counts from 1: with spacing 300 and startImage 3, the panel is placed at x =
		// -600.
		imgDistance = (int)Mathf.Abs(imgs[1].GetComponent<RectTransform>().anchoredPosition.x - imgs[0].GetComponent<RectTransform>().anchoredPosition.x);
		panel.anchoredPosition = new Vector2((startImage - 1) * -imgDistance, 0);
	}
	void Update () 
	{
		for (int i = 0; i < imgs.Length; i++) 
		{
			disReposition[i] = center.GetComponent<RectTransform>().position.x - imgs[i].GetComponent<RectTransform>().position.x;
			distance[i] = Mathf.Abs(disReposition[i]);
			if(isInfinityScroll)
			{
                // An image more than 1000 world units from the center jumps by the whole row
                // width, so 5 images spaced 300 apart shift by 1500, which keeps the row wrapping
                // around.
                if (disReposition[i] > 1000)
                {
                    float x = imgs[i].GetComponent<RectTransform>().anchoredPosition.x;
                    float y = imgs[i].GetComponent<RectTransform>().anchoredPosition.y;
                    Vector2 newAnchoredPos = new Vector2(x + (imgsLength * imgDistance), y);
                    imgs[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;

                }
                if (disReposition[i] < -1000)
                {
                    float x = imgs[i].GetComponent<RectTransform>().anchoredPosition.x;
                    float y = imgs[i].GetComponent<RectTransform>().anchoredPosition.y;
                    Vector2 newAnchoredPos = new Vector2(x - (imgsLength * imgDistance), y);
                    imgs[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
                }
            }
		}
		if(targetNearestItem)
		{
			float minDistance = Mathf.Min(distance); 

			// The loop has no break, so when distances tie, the highest index wins.
			for (int a = 0; a < imgs.Length; a++) 
			{
				if(minDistance == distance[a])
				{
					minImageNum = a;
				}
			}
		}
		if(!dragging)
		{
			LerpToBttn(-imgs[minImageNum].GetComponent<RectTransform>().anchoredPosition.x);
		}
	}

	void LerpToBttn(float position)
	{
		float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
		// Lerping by a per-frame fraction only ever approaches the target, so the last 3 units are
		// snapped to finish the move.
		if (Mathf.Abs(position - newX) < 3f)
			newX = position;
		// messageSend lets the arrival message go out only once per drag; StartDrag clears it
		// again.
		if (Mathf.Abs(newX) >= Mathf.Abs(position) - 1 && Mathf.Abs(newX) <= Mathf.Abs(position) +1 && !messageSend) {
			messageSend = true;
			Debug.Log ("MESSAGE SEND: " + imgs[minImageNum].name);
			SendMessageFromItem (minImageNum);
		}
		Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
		panel.anchoredPosition = newPosition;
	}
	void SendMessageFromItem(int itemIndex)
	{
		Debug.Log ("MESSAGE SEND");
    }

    public void StartDrag()
	{
		messageSend = false;
		lerpSpeed = 12f;
		dragging = true;
		targetNearestItem = true;

	}

	public void EndDrag()
	{
		dragging = false;
	}

	/// <summary>
	/// itemIndex counts from 1. Nearest-item targeting stays off until StartDrag, so Update does
	/// not override the chosen item.
	/// </summary>
	public void GotoItem(int itemIndex)
	{
		targetNearestItem = false;
		minImageNum = itemIndex - 1;
	}

	public void SetListItem(List<Sprite> list)
    {
		foreach(Image img in imgs)
        {
			img.sprite = list[imgs.ToList().IndexOf(img)];
        }
    }
}
