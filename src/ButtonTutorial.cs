using UnityEngine;

/// <summary>
/// Raises buttonClickDelegate when tapped; OnTap assumes at least one handler is subscribed.
/// </summary>
public class ButtonTutorial : MonoBehaviour {

	public delegate void OnButtonClickDelegate();
	public event OnButtonClickDelegate buttonClickDelegate;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnTap()
	{
		buttonClickDelegate();
	}
}
