/*
 * Static wrappers that read or change the SpriteRenderer on a GameObject, which must have one
 * attached.
 */
using UnityEngine;

public class SpriteHelper
{
	public static void ChangeSprite(GameObject obj, Sprite sprite)
	{
		obj.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	public static Sprite GetSprite(GameObject obj)
	{
		return obj.GetComponent<SpriteRenderer>().sprite;
	}

	public static void SetColor(GameObject obj, Color color)
    {
		obj.GetComponent<SpriteRenderer>().color = color;
	}

	public static void SetMaterialColor(GameObject obj, Color color)
	{
		// Reading material gives this renderer its own material instance before the color changes.
		obj.GetComponent<SpriteRenderer>().material.color = color;
	}

	public static SpriteRenderer GetRenderer(GameObject obj)
	{
		return obj.GetComponent<SpriteRenderer>();
	}

	void Start()
    {
        
    }

    void Update()
    {
        
    }
}
