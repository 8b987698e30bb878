/*
 * Shows a score in a TextMeshPro label on a panel whose Image can switch between a score sprite
 * and a best-score sprite. SetTextAnimate counts the label one step at a time from its current
 * value to a target, so the label must already hold an integer; Start sets it to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelScoreHelper : MonoBehaviour {
    public Sprite spriteScore;
    public Sprite spriteBestScore;

    public TextMeshProUGUI text;
    public enum TypeOfSprite { spriteScore, spriteBestScore };
    // Use this for initialization
    void Start()
    {
        SetText(0);
    }

    public void SetText(int number)
    {
        int.Parse(text.text);
        text.text = number.ToString();
    }


    public IEnumerator SetTextAnimate(int endValue)
    {
        // The first delay is 0.005 s per point, then it drops by 0.07 s each step down to a floor
        // of 0.07 s. For a target of 100 the waits are 0.5, 0.43, 0.36, 0.29, 0.22, 0.15, 0.08,
        // then 0.07.
        float duration = endValue* 0.005f;

        int currentValue = int.Parse(text.text);
        while(endValue != currentValue)
        {
            // Counts one step at a time toward endValue, up or down.
            currentValue += endValue > currentValue ? 1 : -1;
            SetText(currentValue);
            yield return new WaitForSeconds(duration);

            if(duration - 0.07f < 0.07f)
            {
                duration = 0.07f;
            }
            else
            {
                duration -= 0.07f;
            }
        }
    }

    public void SetSprite(TypeOfSprite type)
    {
        switch (type)
        {
            case TypeOfSprite.spriteScore:
                gameObject.GetComponent<Image>().sprite = this.spriteScore;
                break;

            case TypeOfSprite.spriteBestScore:
                gameObject.GetComponent<Image>().sprite = this.spriteBestScore;
                break;

            default:
                break;
        }


    }

    // Update is called once per frame
    void Update () {
		
	}
}
