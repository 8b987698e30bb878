/*
 * Shows a glowing hat effect over the magic hat button, either in the main game or in the
 * tutorial. Both kinds share the single lightHat field, so at most one effect is tracked at a
 * time, and HideEffect or HideEffectTutorial destroys it.
 */
using UnityEngine;

public class MagicHatEffectManager : MonoBehaviour
{
    public static MagicHatEffectManager instance;
    private GameObject lightHat;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    public void LoadEffect()
    {
        GameObject hatRecources;
        // The day flag on CanvasBackground picks LightHat_day_mode; otherwise the LightHat prefab
        // is used.
        if (CanvasBackground.instance.isDay)
        {
            hatRecources = Resources.Load<GameObject>("Prefabs/LightHat_day_mode");
        }
        else
        {
            hatRecources = Resources.Load<GameObject>("Prefabs/LightHat");
        }
        Vector2 position = CanvasMainGame.instance.buttonMagicHat.transform.position;
        // The effect is placed at the button's x and y with z set to 0 and parented to this
        // object.
        lightHat = Instantiate(hatRecources, new Vector3(position.x, position.y, 0f), Quaternion.identity, gameObject.transform);
    }

    public void ShowEffect()
    {
        // Loading only when no effect exists prevents a second copy on repeated calls; once
        // destroyed, Unity's null check treats the reference as null, so the next call loads
        // again.
        if (lightHat == null)
        {
            LoadEffect();
        }
    }

    public void HideEffect()
    {
        // Destroys whichever effect is stored, whether it came from the game or the tutorial path.
        Destroy(lightHat);
    }

    public void LoadEffectTutorial()
    {
        GameObject hatRecources;
        if (CanvasBackground.instance.isDay)
        {
            hatRecources = Resources.Load<GameObject>("Prefabs/LightHat_day_mode");
        }
        else
        {
            hatRecources = Resources.Load<GameObject>("Prefabs/LightHat");
        }
        // Same as LoadEffect, but anchored to the magic hat button on CanvasTutorial2.
        Vector2 position = CanvasTutorial2.instance.buttonMagicHat.transform.position;
        lightHat = Instantiate(hatRecources, new Vector3(position.x, position.y, 0f), Quaternion.identity, gameObject.transform);
    }

    public void ShowEffectTutorial()
    {
        if (lightHat == null)
        {
            LoadEffectTutorial();
        }
    }

    public void HideEffectTutorial()
    {
        if (lightHat != null)
        {
            Destroy(lightHat);
        }
    }
}
