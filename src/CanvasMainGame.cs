/*
 * Runs the main game screen's HUD: the pause and magic hat buttons, score text effects, game-over
 * and bonus panels, and a looping hint hand. Panels are loaded from Resources and instantiated
 * under this canvas's parent, so they sit beside it. Before the pause or buy-hat panel opens,
 * touch is disabled and game state is saved on whichever controller singleton exists,
 * GameController or GameLogicController. Opening the buy panel from the hat button sets a
 * PlayerPrefs flag, and Start reopens that panel and clears the flag. Each change to the magic hat
 * count here is followed by a save.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class CanvasMainGame : CanvasGame
{
    /// <summary>
    /// PlayerPrefs key: 1 means Start should reopen the buy-hat panel, and Start writes 0 back once
    /// it has done so.
    /// </summary>
    public static string key_reopen_panel = "KEY_REOPEN_PANEL";
    public static CanvasMainGame instance;
    public CanvasPause panelPause;
    public Button buttonMagicHat;
    public Button buttonPause;

    public Text txtScore;
    public Text txtBestScore;
    public GameObject particle;
    public Image textImg;
    public Text txtMagicHatQuantity;
    public GameObject prefabPanelGift;
    /// <summary>
    /// Hint hand created by DrawHand; DestroyHand removes it, and both ButtonPause and
    /// ButtonMagicHat call DestroyHand first.
    /// </summary>
    GameObject hand;
    /// <summary>
    /// Holds the most recent score-pop sequence; each EffectAddScore call replaces it.
    /// </summary>
    Sequence seq;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    public override void Start()
    {
        // The pause panel is created once here, and ButtonPause only activates and shows it.
        var _panel =  Resources.Load<GameObject>("Prefab/Canvas/CanvasPause");
        panelPause = Instantiate(_panel, this.gameObject.transform.parent.transform).GetComponent<CanvasPause>();
        prefabPanelGift = Resources.Load<GameObject>("Prefab/Canvas/Gift/CanvasGift");
        instance = this;
        // Reopens the buy panel with board touch disabled, then resets the flag so it opens only
        // once.
        if (PlayerPrefs.GetInt(key_reopen_panel) == 1)
        {
            BoardLogic.instance.DisableTouch();
            var _panelBuyMagicHat =  Resources.Load<GameObject>("Prefab/Canvas/CanvasBuyMagicHat");
            Instantiate(_panelBuyMagicHat, this.gameObject.transform.parent.transform);
            PlayerPrefs.SetInt(key_reopen_panel, 0);
        }
    }

    public void ButtonPause()
    {
        AudioManager.instance.PlayAudioButton1();
        DestroyHand();
        panelPause.gameObject.SetActive(true);
        panelPause.ShowPanelMain();
        // The two checks are independent, so each controller that exists has its touch disabled
        // and its state saved.
        if (GameController.instance)
        {
            GameController.instance.DisableTouch();
            GameStateManager.instance.SaveGameState();
        }
        if (GameLogicController.instance)
        {
            BoardLogic.instance.DisableTouch();
            GameLogicController.instance.SaveGameState();
        }
        MagicHatManager.instance.SaveMagicHatInfo();
        FirebaseLogEvent.CallFirebaseLogEvent("pause_game");
    }

    public void ButtonMagicHat()
    {
        AudioManager.instance.PlayAudioButton1();
        MagicHatManager.instance.SaveMagicHatInfo();
        DestroyHand();
        // With at least one hat left, the button only shows the hand hint. With none, it saves
        // state, opens the buy panel and sets the reopen flag.
        if (MagicHatManager.instance.GetNumOfMagicHat() > 0)
        {
            DrawHand();
        }
        else
        {
            if (GameController.instance)
            {
                GameController.instance.DisableTouch();
                GameStateManager.instance.SaveGameState();
            }
            if (GameLogicController.instance)
            {
                GameLogicController.instance.SaveGameState();
                BoardLogic.instance.DisableTouch();
            }
            var _panelBuyMagicHat =  Resources.Load<GameObject>("Prefab/Canvas/CanvasBuyMagicHat");
            Instantiate(_panelBuyMagicHat, this.gameObject.transform.parent.transform);
            // Set after the panel is created so that the next Start call opens it again.
            PlayerPrefs.SetInt(key_reopen_panel, 1);
        }
        FirebaseLogEvent.CallFirebaseLogEvent("button_magic_hat");
    }

    /// <summary>
    /// Each of the three game-over variants only instantiates its own prefab under the canvas
    /// parent. The caller decides which one to show.
    /// </summary>
    public void ShowPanelGameover1()
    {
        var _panelGameoverAsk = Resources.Load<GameObject>("Prefab/Canvas/CanvasGameoverAsk");
        Instantiate(_panelGameoverAsk, this.gameObject.transform.parent.transform);
    }

    public void ShowPanelGameover2()
    {
        var _panelGameoverAds = Resources.Load<GameObject>("Prefab/Canvas/CanvasGameOverAds");
        Instantiate(_panelGameoverAds, this.gameObject.transform.parent.transform);
    }

    public void ShowPanelGameover3()
    {
        var _panelGameover = Resources.Load<GameObject>("Prefab/Canvas/CanvasGameOver");
        Instantiate(_panelGameover, this.gameObject.transform.parent.transform);
    }

    public void DisableButtonInteraction()
    {
        buttonPause.interactable = false;
        buttonMagicHat.interactable = false;
    }

    public void EnableButtonInteraction()
    {
        buttonPause.interactable = true;
        buttonMagicHat.interactable = true;
    }

    public void SetTextQuantityMagicHat(int value)
    {
        txtMagicHatQuantity.text = value.ToString();
    }

    /// <summary>
    /// Places the hand over a shape and animates it toward the magic hat button. If both
    /// SpawnManager and BoardLogic exist, the BoardLogic block overrides the spawn shape position.
    /// </summary>
    public void DrawHand()
    {
        SpawnManager spawnManager = SpawnManager.instance;
        GameObject _hand = Resources.Load<GameObject>("Prefab/Hand");
        hand = Instantiate(_hand, new Vector3(0, 0, 0), Quaternion.identity);
        hand.transform.position = new Vector3(0f, 0f, -9f);
        var spriteRHand = hand.transform.GetChild(0).gameObject;
        // Alpha 0 hides the hand so the first fade-in of PlayLoopAnimationMove reveals it.
        SpriteHelper.SetColor(spriteRHand, new Color(255, 255, 255, 0));
        Vector2 shapeOnMoldPosition = new Vector2(0,0);
        if (SpawnManager.instance)
        {
            shapeOnMoldPosition = spawnManager.GetAnyShapeOnMold().transform.position;
        }
        if (BoardLogic.instance)
        {
            // Picks the first block with the most children. For blocks with 2, 4 and 4 children,
            // this is the first 4-child block.
            var maxChildCountGameObject = BoardLogic.instance.CurrentBlocks.Where(b => b.transform.childCount == 
            BoardLogic.instance.CurrentBlocks.Max(block => block.transform.childCount)).FirstOrDefault();
            shapeOnMoldPosition = maxChildCountGameObject.transform.position;
        }
        // End point of the move; its z is replaced by -9 in PlayLoopAnimationMove.
        Vector2 buttonMagicHatPosition = buttonMagicHat.transform.position;
        PlayLoopAnimationMove(hand, shapeOnMoldPosition, buttonMagicHatPosition);
    }

    /// <summary>
    /// Coroutine that captures the screen after the frame is drawn and crops a square around the
    /// board into textImg. The width and height parameters are not read; the crop size comes from
    /// the screen size.
    /// </summary>
    public IEnumerator TakeSnapshot(int width, int height)
    {
        //Get Main Camera
        var newCam = Camera.main;

        //Wait for end of frame
        yield return new WaitForEndOfFrame();

        //Create new rendertexture
        RenderTexture mapScreenRT = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);

        //Draw camera to rendertexture
        newCam.targetTexture = mapScreenRT;
        newCam.Render();

        //Create texture and apply rendertexture
        Texture2D mapScreen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
        mapScreen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        mapScreen.Apply();

        //Reset rendertexture
        newCam.targetTexture = null;
        Destroy(mapScreenRT);
        // Scales a 510-pixel crop from a 576x1024 reference. For 1440x1920, scaleWidth is 768 >
        // 576, so the ratio is 1920/1024 = 1.875 and the crop is 956. For 720x1600, scaleWidth is
        // 460.8, so the ratio is 720/576 = 1.25 and the crop is 637.
        var _width = 510;
        float ratio = 1024f/Screen.height;
        float scaleWidth = Screen.width * ratio;
        if (scaleWidth > 576)
        {
            ratio = Screen.height * 1f/1024f;
        }
        else
        {
            ratio = Screen.width * 1f/576f;
        }
        _width = (int)(_width * ratio);
        Debug.Log(_width);
        // The crop is a square centred on the board's screen position, shifted 20 pixels right and
        // up.
        Vector3 pos = Camera.main.WorldToScreenPoint(BoardLogic.instance.transform.position);
        //Set image to rendered snapshot
        textImg.sprite = Sprite.Create(
            mapScreen, 
            new Rect(pos.x - _width/2 + 20, 20 + pos.y - _width/2, _width, _width), 
            new Vector2(0.5f, 0.5f), 
            100);
    }

    /// <summary>
    /// Loops a fade in (1s), a move to endValue (1.5s) and a fade out (0.5s), each starting after
    /// the previous one. The sequence is tagged "hand_anim".
    /// </summary>
    public void PlayLoopAnimationMove(GameObject obj, Vector3 startValue, Vector3 endValue)
    {
        Sequence mySequence = DOTween.Sequence();
        var spriteRenderer = obj.transform.GetChild(0).gameObject;
        // Both ends use the z that DrawHand gives the hand, so only x and y change during the
        // move.
        startValue.z = -9f;
        endValue.z = -9f;
        obj.transform.position = startValue;

        Tweener tweener1 = spriteRenderer.GetComponent<SpriteRenderer>().DOFade(1, 1); 
        mySequence.Append(tweener1);

        Tweener tweener2 = obj.transform.DOMove(endValue, 1.5f);
        mySequence.Append(tweener2);

        Tweener tweener3 = spriteRenderer.GetComponent<SpriteRenderer>().DOFade(0, 0.5f); 
        mySequence.Append(tweener3);

        mySequence.SetEase(Ease.Flash);
        // A loop count of -1 repeats forever, and Restart sends the hand back to startValue for
        // each pass.
        mySequence.SetLoops(-1, LoopType.Restart);
        mySequence.SetId("hand_anim");
    }

    /// <summary>
    /// Plays the bonus sound and spawns a day- or night-mode particle at the best-score text,
    /// parented beside it. The particle is destroyed after 5 seconds.
    /// </summary>
    public void CreateParticleBeatBestScore()
    {
        AudioManager.instance.PlayAudio(AudioManager.instance.audioNewBonus);
        GameObject particleEffect = null;
        if (CanvasBackground.instance.isDay)
        {
            particleEffect =  Resources.Load<GameObject>("Prefabs/particle_best_score_day_mode");
            
        } else 
        {
            particleEffect =  Resources.Load<GameObject>("Prefabs/particle_best_score_night_mode");
        }
        
        var position = txtBestScore.transform.position;
        var _particle = Instantiate(particleEffect, position, Quaternion.identity, txtBestScore.transform.parent.transform);
        Destroy(_particle, 5f);
    }

    /// <summary>
    /// Same as the best-score effect but at the score text, and with no sound.
    /// </summary>
    public void CreateParticleBonusScore()
    {
        GameObject particleEffect = null;
        if (CanvasBackground.instance.isDay)
        {
            particleEffect =  Resources.Load<GameObject>("Prefabs/particle_best_score_day_mode");
            
        } else 
        {
            particleEffect =  Resources.Load<GameObject>("Prefabs/particle_best_score_night_mode");
        }
        var position = txtScore.transform.position;
        var _particle = Instantiate(particleEffect, position, Quaternion.identity, txtScore.transform.parent.transform);
        Destroy(_particle, 5f);
    }

    /// <summary>
    /// Shows the bonus panel and grants one hat, saving the count at once.
    /// </summary>
    public void PlayEffect1000Score()
    {
        FirebaseLogEvent.CallFirebaseLogEvent("bonus_1000_score");
        var _canvasReceivedBonus = Resources.Load<GameObject>("Prefab/Canvas/Bonus/CanvasBonus");
        Instantiate(_canvasReceivedBonus, this.gameObject.transform.parent.transform);
        MagicHatManager.instance.AddMagicHat(1);
        MagicHatManager.instance.SaveMagicHatInfo();
    }

    /// <summary>
    /// Same as the 1000-score bonus: one hat and an immediate save.
    /// </summary>
    public void PlayEffectBonusClearAll()
    {
        FirebaseLogEvent.CallFirebaseLogEvent("bonus_clear_all");
        var _canvasReceivedBonus = Resources.Load<GameObject>("Prefab/Canvas/Bonus/CanvasBonus");
        Instantiate(_canvasReceivedBonus, this.gameObject.transform.parent.transform);
        MagicHatManager.instance.AddMagicHat(1);
        MagicHatManager.instance.SaveMagicHatInfo();
    }

    /// <summary>
    /// The combined bonus grants two hats and sets isClearAll on the panel it creates.
    /// </summary>
    public void PlayEffectClearAllWith1000Score()
    {
        FirebaseLogEvent.CallFirebaseLogEvent("bonus_clear_all_1000_score");
        var _canvasReceivedBonus = Resources.Load<GameObject>("Prefab/Canvas/Bonus/CanvasBonus");
        CanvasBonus bonusPanel = Instantiate(_canvasReceivedBonus, this.gameObject.transform.parent.transform).GetComponent<CanvasBonus>();
        bonusPanel.isClearAll = true;
        MagicHatManager.instance.AddMagicHat(2);
        MagicHatManager.instance.SaveMagicHatInfo();
    }

    public void DestroyHand()
    {
        if (hand != null)
        {
            Destroy(hand);
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the gift is 1 to 3 hats. The panel is
    /// parented under CanvasGameover's transform, so that instance must exist.
    /// </summary>
    public void CallAnimationWatchRewardAds()
    {
        var panelGift = Instantiate(prefabPanelGift, CanvasGameover.instance.parentTranform).GetComponent<CanvasGift>();
        int giftValue = Random.Range(1, 4);
        panelGift.giftValue = giftValue;
        MagicHatManager.instance.AddMagicHat(giftValue);
        MagicHatManager.instance.SaveMagicHatInfo();
        SetTextQuantityMagicHat(MagicHatManager.instance.GetNumOfMagicHat());
    }
    
    /// <summary>
    /// Pops the score text to 1.2x and back over 0.24 seconds in total.
    /// </summary>
    public void EffectAddScore()
    {
        seq = DOTween.Sequence();
        Tweener tweener0 = txtScore.rectTransform.DOScale(1.2f, 0.12f);
        seq.Append(tweener0);
        Tweener tweener1 = txtScore.rectTransform.DOScale(1f, 0.12f);
        seq.Append(tweener1);
        seq.Play();
    }

    /// <summary>
    /// Spawns the star particle at the hat button, then moves it to the adjusted position.
    /// </summary>
    public void PlayEffectMagicHat()
    {
        var _particle = Resources.Load<GameObject>("Prefabs/particle_star_magichat");
        var postiton = buttonMagicHat.GetComponent<RectTransform>().transform.position;
        particle = Instantiate(_particle, postiton, Quaternion.identity, this.gameObject.transform.parent.transform);
        UpdateParticlePosition();
    }

    /// <summary>
    /// Scales the button position by orthographicSize/7, so at size 7 x stays the same, then fixes
    /// y and z. It needs particle to be set, for example by PlayEffectMagicHat.
    /// </summary>
    public void UpdateParticlePosition()
    {
        Debug.Log("UpdateParticlePosition");
        Vector3 postiton = buttonMagicHat.GetComponent<RectTransform>().transform.position;
        postiton = postiton * Camera.main.orthographicSize/7f;
        postiton.y = 5.06f;
        postiton.z = -5f;
        particle.transform.position = postiton;
    }
}
