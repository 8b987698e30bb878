/*
 * Keeps its object across scene loads and stores itself in the static instance at Start.
 */
using UnityEngine;

public class CanvasLeaf : MonoBehaviour
{
    public static CanvasLeaf instance;

    private void Start() {
        instance = this;
        DontDestroyOnLoad(this);
    }
}
