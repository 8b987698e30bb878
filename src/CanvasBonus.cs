/*
 * Plays a bonus reveal on a panel built on CanvasGame. Board touch is disabled at start, and a
 * chain of tweens moves a hat from the centre onto the button. On completion it either replays the
 * whole animation for a pending clear-all or updates the magic hat count, slides the panel out and
 * asks the board to check for game over. HidePanelMain here is a faster 0.1 s variant that also
 * fades the overlay.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasBonus : CanvasGame {

    public Button btn;
    public bool isClearAll;
	int count;

	// Use this for initialization
	public override void Start () {
		// base.Start computes the show and hide positions and may start the slide-in before the
		// bonus animation begins.
		base.Start();
		// Both the board call and the controller flag are skipped when no GameLogicController
		// instance exists.
		if(GameLogicController.instance)
			BoardLogic.instance.DisableTouch();
		PlayAnimation();
		if (GameLogicController.instance)
			GameLogicController.instance.canCallEffect1000Score = false;
	}

	public override void DidHidePanelMain()
	{
		base.DidHidePanelMain();
	}

	public override void HidePanelMain()
	{
		Sequence panelMainSeq = DOTween.Sequence();
		// This is the same move as the base hide but takes 0.1 s instead of 0.3 s, and the overlay
		// fade runs as a separate sequence alongside it.
		panelMainSeq.Append(panelMain.transform.DOMove(hidePos, 0.1f).SetEase(transitionInType));
		panelMainSeq.AppendCallback(delegate {
			DidHidePanelMain();
		});
		panelMainSeq.Play();

		Sequence panelBgrSeq = DOTween.Sequence();
		panelBgrSeq.Append(panelBgr.GetComponent<Image>().DOFade(0f, 0.1f));
		panelBgrSeq.Play();
	}

    public void PlayAnimation()
    {
        // Each call instantiates fresh copies of all five prefabs under panelMain, so a replay
        // after a clear-all adds a second set instead of reusing the first.
        Sequence sequence = DOTween.Sequence();
        GameObject hatPrefab = LoadPrefab("Prefab/Canvas/Bonus/Hat");
        GameObject lightPrefab = LoadPrefab("Prefab/Canvas/Bonus/Light");
        GameObject bonusPrefab = LoadPrefab("Prefab/Canvas/Bonus/Bonus");
        GameObject bombPrefab = LoadPrefab("Prefab/Canvas/Bonus/Bomb");
        GameObject circlePrefab = LoadPrefab("Prefab/Canvas/Bonus/Circle");
        GameObject light = Instantiate(lightPrefab, panelMain.transform);
        GameObject bonus = Instantiate(bonusPrefab, panelMain.transform);
        GameObject hat = Instantiate(hatPrefab, panelMain.transform);
        GameObject circle = Instantiate(circlePrefab, panelMain.transform);
        GameObject bomb = Instantiate(bombPrefab, panelMain.transform);
        hat.transform.localScale = Vector3.one;
        // Circle and bomb start at the button, which is where the hat ends up in the third step.
        circle.transform.localPosition = btn.transform.localPosition;
        bomb.transform.localPosition = btn.transform.localPosition;
		count++;

        Tweener tween1 = AnimWithCallBack(hat.GetComponent<Image>().DOFade(1f, 0.5f),
            delegate {
                hat.transform.DORotate(new Vector3(0f, 0f, 360f), 0.5f, RotateMode.FastBeyond360);
				AudioManager.instance.PlayAudio(AudioManager.instance.audioMystery);
                light.GetComponent<Image>().DOFade(1f, 0.5f);
                bonus.GetComponent<Image>().DOFade(1f, 0.3f);
                bonus.GetComponent<RectTransform>().DOLocalMoveY(80f, 0.5f);
			},
            delegate { });
        // Each step's onPlay callback starts side tweens that run alongside it, and the sequence
        // waits only for the main tween. For example, tween1 waits 0.5 s on the hat fade while the
        // bonus rises to y = 80.
        sequence.Append(tween1);
        Tweener tween2 = AnimWithCallBack(hat.GetComponent<RectTransform>().DOPunchPosition(new Vector3(0f, 20f, 0f), 1f, 5, 0f),
            delegate {
                bonus.GetComponent<RectTransform>().DOPunchPosition(new Vector3(0f, 20f, 0f), 1f, 4, 1f);
            },
            delegate { });
        sequence.Append(tween2);
        Tweener tween3 = AnimWithCallBack(hat.transform.DOLocalMove(btn.transform.localPosition, 0.3f),
            delegate {
                bonus.GetComponent<RectTransform>().DOLocalMoveY(40f, 0.5f);
                bonus.GetComponent<Image>().DOFade(0f, 0.2f);
                light.GetComponent<Image>().DOFade(0f, 0.2f);
            },
            delegate { });
        sequence.Append(tween3);
        // Scaling to 0.59 shrinks the hat once it sits on the button.
        Tweener tween4 = AnimWithCallBack(hat.GetComponent<RectTransform>().DOScale(0.59f * Vector3.one, 0.5f),
            delegate { },
            delegate { });
        sequence.Append(tween4);
        Tweener tween5 = AnimWithCallBack(hat.GetComponent<Image>().DOFade(0f, 0.5f),
            delegate {
                Sequence panelBgrSeq = DOTween.Sequence();
                panelBgrSeq.Append(panelBgr.GetComponent<Image>().DOFade(0f, 0.3f));
                panelBgrSeq.Play();
                circle.GetComponent<RectTransform>().DOScale(1f * Vector3.one, 0.5f);
                bomb.GetComponent<RectTransform>().DOScale(1f * Vector3.one, 0.5f).SetDelay(0.1f);
                circle.GetComponent<Image>().DOFade(0f, 0.6f);
                bomb.GetComponent<Image>().DOFade(0f, 0.6f).SetDelay(0.1f);
            },
            delegate { });
        sequence.Append(tween5);
        // When isClearAll is set, the flag is cleared before the recursive PlayAnimation, so the
        // replay happens once and then takes the else branch.
        sequence.OnComplete(delegate {
            if (isClearAll)
            {
                CanvasMainGame.instance.CreateParticleBonusScore();
                isClearAll = false;
                PlayAnimation();
            }
            else
            {
                CanvasMainGame.instance.SetTextQuantityMagicHat(MagicHatManager.instance.GetNumOfMagicHat());
                HidePanelMain();
                if (GameLogicController.instance)
                    BoardLogic.instance.CheckGameoverAfterShowNoti(true);
            }
        });
		count++;
	}
    public GameObject LoadPrefab(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Attaches onPlay to the tween's start and onComplete to its end, then returns the same tween
    /// so it can be appended to a sequence.
    /// </summary>
    public Tweener AnimWithCallBack(Tweener anim, TweenCallback onPlay, TweenCallback onComplete)
    {
        anim.OnStart(onPlay);
        anim.OnComplete(onComplete);
        return anim;
    }
}
