using UnityEngine;

/// <summary>
/// Empty lifecycle hooks; the component currently does nothing.
/// </summary>
public class FirebaseManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    private void Update()
    {
    }
}
