using UnityEngine;

/// <summary>
/// Shows a digit on a hat sprite; only 1, 2 and 3 change the text, so other values leave the old
/// digit showing.
/// </summary>
public class HatWithNumberManager : MonoBehaviour
{
    public TextMesh number;
    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void SetNumber(int _number)
    {
        switch (_number)
        {
            case 1:
                number.text = "1";
                break;
            case 2:
                number.text = "2";
                break;
            case 3:
                number.text = "3";
                break;
            default:
                break;
        }
    }
    
}
