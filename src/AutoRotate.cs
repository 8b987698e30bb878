using UnityEngine;

public class AutoRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Turns clockwise about the view axis at 1000 degrees per second, independent of frame
        // rate.
        transform.Rotate(Vector3.back * Time.deltaTime*1000f);
	}
}
