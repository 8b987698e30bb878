using UnityEngine;

/// <summary>
/// Play services manager.
/// </summary>
public class PlayServicesManager : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
