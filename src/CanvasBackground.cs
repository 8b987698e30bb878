/*
 * Keeps a persistent background image tinted for a day or night theme. The choice is read from
 * PlayerPrefs on wake and written back on each toggle, and a static instance lets other canvases
 * read it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasBackground : MonoBehaviour {

	public static CanvasBackground instance;

	public Image background;
	public static Color day = Color.white;
	public static Color night = new Color(31f/255f, 39f/255f, 54f/255f);
	public static string key_theme = "KEY_THEME";

	public bool isDay;

	public string previousScene = "Load";

	// Use this for initialization
	void Awake () {
		// A missing key reads as 0, so a first run starts in night mode.
		isDay = PlayerPrefs.GetInt(key_theme, 0) != 0;
		UpdateTheme();
		DontDestroyOnLoad(this);
		instance = this;
	}

	public void UpdateTheme()
	{
		if(isDay)
		{
			background.color = day;
		}
		else
		{
			background.color = night;
		}
	}

	public void ToggleTheme()
	{
		isDay = !isDay;
		UpdateTheme();
		PlayerPrefs.SetInt(key_theme, isDay ? 1 : 0);
		FirebaseLogEvent.CallFirebaseLogEvent(isDay ? "day_mode_enable" : "night_mode_enable");
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
