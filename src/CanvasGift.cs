/*
 * Plays the gift reveal. Start sets up the canvas and camera, loads prefabs, and creates the value
 * label and a hidden light, then calls PlayEffect. PlayEffect spawns the boxes and starts
 * PlayAnimation, which tweens each box in and then calls PlayAnimationShowMagicBox. That method
 * grows the label, fades in the light and starts DestroyAllMagicBox, which turns on physics and
 * throws the boxes away. Two seconds after the reveal starts, the overlay, label and light are
 * destroyed and HidePanelMain fades the background out. giftValue has to be set before Start runs,
 * as CanvasHome does right after instantiating this canvas.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CanvasGift : CanvasGame {
    public static CanvasGift instance;
    public int giftValue = 0;

    public GameObject effectRange;
    GameObject prefabMagicBox;
    GameObject prefabLight;
    GameObject prefabtext;
    GameObject text;
    GameObject lightEffect;
    GameObject prefabPanel;
    GameObject panel;

    List<GameObject> listMagicBox;
    public bool isWatchAds;
    /// <summary>
    /// Camera size saved in Start when a main-game canvas exists, and restored in HidePanelMain
    /// under the same check.
    /// </summary>
    float lastOrthographicSize;

    private void Awake () {
        instance = this;
    }

    /// <summary>
    /// Tapping does nothing, so the panel closes only through the HidePanelMain call timed in
    /// PlayAnimationShowMagicBox.
    /// </summary>
    public override void TapToHidePanel () {
        return;
    }

    public override void Start () {
        Canvas canvas = gameObject.GetComponent<Canvas> ();
        canvas.worldCamera = Camera.main;
        canvas.planeDistance = 1;
        canvas.sortingLayerName = "Default";
        canvas.sortingOrder = 2;
        if (CanvasMainGame.instance) {
            lastOrthographicSize = Camera.main.orthographicSize;
            Camera.main.orthographicSize = 5;
        }

        originalPos = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f);
        hidePos = GetHidePos ();
        if (transitionWhenInit) {
            ShowPanelMain ();
        }
        if (CanvasSetting.instance) {
            CanvasSetting.instance.SetUpPanelShareSocial ();
        }
        AudioManager.instance.PlayAudio (AudioManager.instance.audioMystery);
        if (CanvasHome.instance) {
            CanvasHome.instance.StartCountTimeToNextGift ();
        }
        prefabLight = Resources.Load<GameObject> ("Prefab/Canvas/Gift/prefab_light_effect");
        prefabMagicBox = Resources.Load<GameObject> ("Prefab/Canvas/Gift/prefab_box");
        prefabtext = Resources.Load<GameObject> ("Prefab/Canvas/Gift/prefab_text");
        prefabPanel = Resources.Load<GameObject> ("Prefab/Canvas/panel");
        text = Instantiate (prefabtext, new Vector3 (0, 0, 0),
                Quaternion.identity, gameObject.transform.parent.transform);
        text.GetComponent<TextMesh> ().text = giftValue.ToString ();
        lightEffect = Instantiate (prefabLight, new Vector3 (0, 0, 0),
                Quaternion.identity, gameObject.transform.parent.transform);
        lightEffect.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
        PlayEffect ();
    }

    public override void ShowPanelMain () {
        Debug.Log ("ShowPanelMain");
        panelMain.transform.localPosition = hidePos;
        Sequence seq = DOTween.Sequence ();
        seq.Append (panelBgr.GetComponent<UnityEngine.UI.Image> ().DOFade (0.8f, 0.3f));
        seq.Play ();
    }

    /// <summary>
    /// The parent is chosen by checks in order, and a later match replaces an earlier one. So the
    /// pause canvas, counted only while its background is active, wins over the hat shop, which
    /// wins over game over. Returns null when none of them is present.
    /// </summary>
    public GameObject ShowTransparentOverlay (GameObject prefab) {
        GameObject newPanelBgr = null;
        if (CanvasGameover.instance) {
            newPanelBgr = Instantiate (prefab, CanvasGameover.instance.transform);
        }
        if (CanvasBuyMagichHat.instance) {
            newPanelBgr = Instantiate (prefab, CanvasBuyMagichHat.instance.transform);
        }
        if (CanvasPause.instance && CanvasPause.instance.panelBgr.activeSelf) {
            newPanelBgr = Instantiate (prefab, CanvasPause.instance.transform);
        }
        return newPanelBgr;
    }

    public override void DidHidePanelMain () {
        base.DidHidePanelMain ();
    }

    public override void HidePanelMain () {
        if (CanvasMainGame.instance) {
            Camera.main.orthographicSize = lastOrthographicSize;

        }
        Sequence seq = DOTween.Sequence ();
        seq.Append (panelBgr.GetComponent<UnityEngine.UI.Image> ().DOFade (0f, 0.3f));
        seq.AppendCallback (() => {
            DidHidePanelMain ();
        });
        seq.Play ();
    }

    public void PlayEffect () {
        panel = ShowTransparentOverlay (prefabPanel);

        listMagicBox = new List<GameObject> ();
        // The bound is drawn again on every check, but any draw lies from 9 to 14. So the loop
        // makes between 9 and 14 boxes: i below 9 always passes, and i of 14 never does.
        for (int i = 0; i < Random.Range (9, 15); i++) {
            listMagicBox.Add (CreateMagicBox ());
        }
        StartCoroutine (PlayAnimation ());
    }

    public GameObject CreateMagicBox () {
        GameObject magicBox = Instantiate (prefabMagicBox, new Vector3 (0, 0, 0),
            Quaternion.identity, gameObject.transform.parent.transform);
        magicBox.transform.localPosition = new Vector3 (Random.Range (-2f, 2f), Random.Range (-2f, 2f), 0);
        magicBox.transform.localScale = 0.1f * Vector3.one * 5f;
        magicBox.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
        Rigidbody2D rb = magicBox.AddComponent<Rigidbody2D> ();
        // Physics stays off so the box holds its random spot until DestroyAllMagicBox turns it on
        // and throws it.
        rb.simulated = false;
        rb.mass = 7f;
        rb.angularDrag = 0.05f;
        rb.gravityScale = 5f;
        return magicBox;
    }

    IEnumerator PlayAnimation () {
        foreach (GameObject magicBox in listMagicBox) {
            Sequence seq = DOTween.Sequence ();
            // Each box gets its own sequence: a shrink from 0.5 to 0.1 over 0.5 s, with a fade-in
            // starting alongside it, then a 0.2 s pop to 0.12.
            Tweener animScaleDown = magicBox.transform.DOScale (0.1f * Vector3.one, 0.5f).OnStart (() => {
                magicBox.GetComponent<SpriteRenderer> ().DOFade (1f, 0.5f);
            });
            seq.Append (animScaleDown);
            Tweener animScaleUp = magicBox.transform.DOScale (0.1f * Vector3.one * 1.2f, 0.2f).SetEase (Ease.InOutBack);
            seq.Append (animScaleUp);
            // A random gap of 0 to 0.15 s staggers the boxes. The reveal starts after the last gap
            // without waiting for that box's sequence to end.
            yield return new WaitForSeconds (Random.Range (0, 0.15f));
        }
        PlayAnimationShowMagicBox ();
    }

    public void PlayAnimationShowMagicBox () {
        Sequence seq = DOTween.Sequence ();
        Tweener animScaleUp = text.transform.DOScale (0.6f, 0.5f).SetEase (Ease.OutBack).OnStart (() => {
            lightEffect.GetComponent<SpriteRenderer> ().DOFade (1f, 0.5f);
        });
        seq.Append (animScaleUp);
        seq.AppendCallback (() => {
            StartCoroutine (DestroyAllMagicBox ());
        });

        // These timers count from this call, not from the end of the label tween. HidePanelMain is
        // invoked by name, so renaming it stops the panel from closing.
        Destroy (panel, 2f);
        Destroy (text, 2f);
        Destroy (lightEffect, 2f);
        Invoke ("HidePanelMain", 2f);
    }

    IEnumerator DestroyAllMagicBox () {
        foreach (GameObject magicBox in listMagicBox) {
            Rigidbody2D rb = magicBox.GetComponent<Rigidbody2D> ();
            if (!rb.simulated) {
                rb.simulated = true;
                // For example, a draw of (50, 350) times 15 gives a force of (750, 5250), mostly
                // upward.
                rb.AddForce (new Vector2 (Random.Range (-100, 100), Random.Range (300, 400)) * 15f);
                rb.AddTorque (GetRandom () * 10);
            }
            Destroy (magicBox, 1f);
            // The gap shrinks by 0.04 s per box: 0.2 s after the first box, 0.04 s after the
            // fifth, and about zero from the sixth on.
            yield return new WaitForSeconds (0.2f - listMagicBox.IndexOf (magicBox) * 0.04f);
        }
        listMagicBox = null;
    }

    /// <summary>
    /// Picks a side with even odds (0 to 49 versus 50 to 99) and returns -140 to -81 or 80 to 139,
    /// so the spin is never near zero. The caller scales it by 10.
    /// </summary>
    public int GetRandom () {
        int a = Random.Range (0, 100);
        if (a < 50) {
            return Random.Range (-140, -80);
        } else {
            return Random.Range (80, 140);
        }

    }
}
