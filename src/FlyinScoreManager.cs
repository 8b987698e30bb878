/*
 * Sets the digits and colour of the TextMesh referenced by number.
 */
using UnityEngine;

public class FlyinScoreManager : MonoBehaviour {
    public TextMesh number;

    public void SetText(int value) {
        number.text = value.ToString();
    }

    public void SetColor(Color value) {
        number.color = value;
    }
}
