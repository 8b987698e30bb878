/*
 * Keeps the chosen skin number, loaded from the PlayerPrefs key skin_number in Awake with 1 as
 * default, and maps it to a sprite list, a SkinType and a SkinName. The object survives scene
 * loads and is reached through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;


public class SkinManager : MonoBehaviour
{
	public static SkinManager instance;

	public List<Sprite> skin1, skin2, skin3, skin4;
	public List<Sprite> shadowImages;

	public int currentSkin;

	public void Awake()
	{
		LoadLastPlayedSkin();
		instance = this;

	}

	public void LoadLastPlayedSkin()
	{
		currentSkin = PlayerPrefs.GetInt("skin_number", 1);

    }

	void Start()
	{
		DontDestroyOnLoad(this);
		instance = this;
    }

	/// <summary>
	/// Saving to PlayerPrefs lets LoadLastPlayedSkin restore the choice next launch; the number is
	/// not range-checked, so 5 would make GetCurrentSkin return null.
	/// </summary>
	public void SetSkin(int number)
	{
		currentSkin = number;
		PlayerPrefs.SetInt("skin_number", number);
	}

	/// <summary>
	/// Only SkinA is handled: it sets currentSkin to 1 without saving it and returns skin1; any
	/// other type returns null and leaves currentSkin unchanged.
	/// </summary>
	public List<Sprite> SetSkin(SkinType type)
	{
		switch (type)
		{
			case SkinType.SkinA:
				currentSkin = 1;
				return skin1;

		
		}
		return null;
	}

	public List<Sprite> GetCurrentSkin()
	{
		// Numbers outside 1 to 4 return null, so callers must handle null.
		switch (currentSkin)
		{
			case 1:
				return skin1;
			case 2:
				return skin2;
			case 3:
				return skin3;
			case 4:
				return skin4;
		}
		return null;
	}
	/// <summary>
	/// Number 3 maps to SkinD and 4 to SkinE; a number outside 1 to 4 falls back to SkinA rather
	/// than failing.
	/// </summary>
	public SkinType GetCurrentSkinType()
    {
		switch (currentSkin)
		{
			case 1:
				return SkinType.SkinA;
			case 2:
				return SkinType.SkinB;
			case 3:
				return SkinType.SkinD;
			case 4:
				return SkinType.SkinE;

		}
		return SkinType.SkinA;
	}

	public SkinName GetCurrentSkinName()
	{
		switch (currentSkin)
		{
			case 1:
				return SkinName.Wooden;
			case 2:
				return SkinName.Color;
			case 3:
				return SkinName.Engraving;
			case 4:
				return SkinName.Leather;

		}
		return SkinName.Wooden;
	}

	// Update is called once per frame
	void Update()
	{

	}
}
