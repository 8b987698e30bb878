using UnityEngine;

/// <summary>
/// Empty lifecycle hooks; this component has no behaviour of its own.
/// </summary>
public class LightLineManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
