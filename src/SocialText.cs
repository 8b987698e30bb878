using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a reference to a UI Text; it has no behaviour of its own.
/// </summary>
public class SocialText : MonoBehaviour
{
    public Text text;
    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
