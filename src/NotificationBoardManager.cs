/*
 * Slides a colored notification banner across the play area with DOTween, then hands control to
 * the end-of-move effects. SetUpNotificationBoard sizes the sprite and text from the camera and
 * screen shape. It stores the width in a static field that both ShowNotification overloads use to
 * place the off-screen left and right points. Each ShowNotification call disables touch, parks the
 * board at the left, and builds one sequence of enter, hold and leave moves per message. When the
 * sequence ends it picks the 1000-score, clear-all bonus or game-over check path, steered by the
 * shared isClearAll flag.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The NotificationBoardManager.cs script is attached to the Notification Board GameObject.
/// </summary>
public class NotificationBoardManager : MonoBehaviour
{
	/// <summary>
	/// The static reference to the NotificationBoardManager.cs script to reference it in other scripts.
	/// </summary>
	public static NotificationBoardManager instance;

	/// <summary>
	/// The y position of all Notification Boards.
	/// </summary>
	public float yPosition = 0.35f;

	/// <summary>
	/// The static variable reference to the width of the Notification Board Sprite.
	/// </summary>
	public static float width;

	/// <summary>
	/// The text used to display notification messages to the screen.
	/// </summary>
	public TextMesh textMessage;

	/// <summary>
	/// The color of the Multiple Line Notification Type.
	/// </summary>
	Color colorMultiLine = new Color(48f / 255f, 141f / 255f, 199f / 255f); // Blue

	/// <summary>
	/// The color of the Combo Streak Notification Type.
	/// </summary>
	Color colorWinningStreak = new Color(210f / 255f, 81f / 255f, 58f / 255f);

	/// <summary>
	/// The color of the Clear All Notification Type.
	/// </summary>
	Color colorClearAll = new Color(0f, 184f / 255f, 74f / 255f);

    /// <summary>
    /// Set to true by the clear-all steps of either ShowNotification overload. It is read when the
    /// sequence completes, or by PlayEffect1000Score, to choose between the plain score effect and
    /// the clear-all variants. The sequence's completion callback resets it to false.
    /// </summary>
    public bool isClearAll = false;

	/// <summary>
	/// Publishes the singleton in Awake so other components can reach it during their own Start;
	/// Start assigns it again before sizing the board.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

    private void Start()
    {
        instance = this;
        // Sizing runs in Start so Camera.main and the screen size are read once the scene is set
        // up. Until then width is zero, which would put the left, right and center points all at x
        // = 0.
        this.SetUpNotificationBoard();
    }

    /// <summary>
    /// Sets up all variables for Notification Board.
    /// </summary>
    public void SetUpNotificationBoard()
    {
        // currentRatio is the text reference aspect, chosen from the camera's pixel shape: 3:4
        // (0.75) when the view is at least 0.7 wide per unit of height, else 5:8 (0.625). maxRatio
        // receives the same value.
        float currentRatio = 0;
        float maxRatio = 0;
        if ((float)Camera.main.pixelWidth / Camera.main.pixelHeight >= 0.7f)
        {
            maxRatio = 3.0f / 4.0f;
            currentRatio = maxRatio;
        }
        else
        {
            maxRatio = 5.0f / 8.0f;
            currentRatio = maxRatio;
        }

		// Board width is 8 units at a 5:8 screen with an orthographic size of 5, and scales
		// linearly with both the screen aspect and the camera size.
		float maxResolutionRatio = 5.0f / 8.0f;
		float originalWidth = 8;
		float originalTextScale = 0.05f;
		float currentResolutionRatio = 1f * Screen.width / Screen.height;

		float originalSystemSize = 5;
		float currentSystemSize = Camera.main.orthographicSize / originalSystemSize;

		// Example: a 1080x1920 portrait screen gives 0.5625, and orthographic size 5 gives a
		// factor of 1, so width = 8 * 0.5625 / 0.625 = 7.2. A 1536x2048 screen gives 0.75 and a
		// width of 9.6.
		width = originalWidth * (currentResolutionRatio / maxResolutionRatio) * currentSystemSize;

		// Text scales with how far the screen aspect is from the chosen reference. A 1080x1920
		// screen against 0.625 gives 0.05 * 0.9 = 0.045, while a 0.75 screen against 0.75 keeps
		// 0.05.
		textMessage.characterSize = originalTextScale * (currentResolutionRatio / currentRatio);


		// SpriteRenderer.size only takes effect in sliced or tiled draw mode; the height stays at
		// 1 unit whatever the screen.
		gameObject.GetComponent<SpriteRenderer>().size = new Vector2(width, 1);

        // Parks the board one full width to the left so it stays out of view until a notification
        // slides it in.
        gameObject.transform.position = new Vector3(-width, 0.35f, -8);
	}

	// Notification for one definition (tối thiểu là 2)
	public void ShowNotification(string textMsg, TenxConst.NotificationType notiType, int tempScore = 0)
    {
        // Touch is turned off on each controller that exists so no move can be made while the
        // banner is moving. This method never turns it back on; within this class only
        // PlayEffect1000Score calls EnableTouch.
        if (GameController.instance)
        {
            GameController.instance.DisableTouch();
        }

        if (GameLogicController.instance)
        {
            BoardLogic.instance.DisableTouch();
        }

        // Set the position to the start.
        Vector3 posLeft = new Vector3(-width, yPosition, -8f);
        // Left and right points sit one board width off center, so the board enters from the left,
        // stops at x = 0, and leaves to the right.
        Vector3 posRight = new Vector3(width, yPosition, -8f);        
        Vector3 posCenter = new Vector3(0, yPosition, -8f);
        
        // Every step below is appended to this one sequence, so steps play strictly one after
        // another, each lasting timeEffect (0.3 seconds).
        Sequence seqMove = DOTween.Sequence();

        float timeEffect = 0.3f;
        
        // The board is snapped left before any tween is built, so the first slide starts off
        // screen even if an earlier banner was left elsewhere.
        gameObject.transform.position = posLeft;
        // OnPlay fires when the sequence begins playing, so the board's counter is refreshed as
        // the banner appears.
        seqMove.OnPlay(() =>
        {
            if (Board.instance)
            {
                Board.instance.UpdateCounter();
            }
        });
        // Single-message types play one enter, hold and leave cycle lasting 0.9 seconds. The two
        // combined-with-clear-all types play two cycles lasting 1.8 seconds, switching text and
        // color between them.
        switch (notiType)
        {
            case TenxConst.NotificationType.MultipleLine:
            case TenxConst.NotificationType.ComboStreak:               

                textMessage.text = textMsg;

                Tween tweenCenter = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .SetEase(Ease.OutBack);

                // Here color and sound are applied at once while the sequence is being built; the
                // combined cases below defer them to OnStart.
                if (notiType == TenxConst.NotificationType.ComboStreak)
                {
                    gameObject.GetComponent<SpriteRenderer>().color = colorWinningStreak;
                    AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBlaster);
                }
                else
                {
                    gameObject.GetComponent<SpriteRenderer>().color = colorMultiLine;
                    AudioManager.instance.PlayAudio(AudioManager.instance.audioMultipleLine);
                }



                // When the banner reaches center, the score popup for textMsg is spawned at the
                // banner's current height.
                tweenCenter.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), textMsg, true);
                });

                seqMove.Append(tweenCenter);

                // Moving to the point the board already holds acts as a 0.3-second pause with the
                // banner centered.
                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                // The entering OutBack overshoots center and settles back; the exiting InBack
                // pulls back slightly before accelerating away.
                seqMove.Append(gameObject.transform.DOMove(posRight, timeEffect)
                                       .SetEase(Ease.InBack));
                break;
            case TenxConst.NotificationType.ClearAll:
                textMessage.text = textMsg;

                gameObject.GetComponent<SpriteRenderer>().color = colorClearAll;

                Tween tweenCenterClearAll = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .SetEase(Ease.OutBack);
                                       
                 // Marked while the sequence is still being built, so the completion callback
                 // takes a clear-all path.
                 isClearAll = true;
                AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBlaster);

                // Effect Clear All Dissolve ở đây
                if (BoardLogic.instance)
                {
                    // The clear-all effect starts immediately, alongside the banner's entrance,
                    // not when the banner reaches center.
                    BoardLogic.instance.CreateEffectClearAll();
                }



                tweenCenterClearAll.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), textMsg, true);
                });

                seqMove.Append(tweenCenterClearAll);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                seqMove.Append(gameObject.transform.DOMove(posRight, timeEffect)
                                       .SetEase(Ease.InBack));

                break;

            case TenxConst.NotificationType.MultipleLineWithClearAll:
            case TenxConst.NotificationType.ComboStreakWithClearAll:
                textMessage.text = textMsg;

                // Color and sound are set in OnStart, so they change only when this tween actually
                // begins inside the sequence.
                Tween tweenCenterMultiple = gameObject.transform.DOMove(posCenter, timeEffect)
                                        .SetEase(Ease.OutBack).OnStart(() =>
                                        {
                                            if (notiType == TenxConst.NotificationType.ComboStreakWithClearAll)
                                            {
                                                gameObject.GetComponent<SpriteRenderer>().color = colorWinningStreak;
                                                AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBlaster);
                                            }
                                            else
                                            {
                                                gameObject.GetComponent<SpriteRenderer>().color = colorMultiLine;
                                                AudioManager.instance.PlayAudio(AudioManager.instance.audioMultipleLine);
                                            }
                                        });


                tweenCenterMultiple.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), textMsg, true);
                });

                seqMove.Append(tweenCenterMultiple);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                Tween tweenRightMultiple = gameObject.transform
                                      .DOMove(posRight, timeEffect).SetEase(Ease.InBack);

                // After the first message exits right, the text switches to the localized
                // clear-all bonus and the board snaps back left. The next DOMove takes its start
                // position when it begins, so it slides in from the left again in the clear-all
                // color.
                tweenRightMultiple.OnComplete(() =>
                {
                    // Khi panel chạy qua, đổi string thêm clear all

                    textMessage.text = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_clearall") + " +" + TenxConst.clearAll;

                    gameObject.transform.position = posLeft;

                    gameObject.GetComponent<SpriteRenderer>().color = colorClearAll;
                });

                seqMove.Append(tweenRightMultiple);

                // Starting the second cycle triggers the clear-all sound and effect and sets
                // isClearAll. The flag is therefore true only once this cycle has begun.
                Tween tweenCenterClearAllWithMultiple = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .SetEase(Ease.OutBack).OnStart(() =>
                                       {
                                           AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBlaster);

                                           // Effect Clear All Dissolve ở đây
                                           if (BoardLogic.instance)
                                           {
                                               BoardLogic.instance.CreateEffectClearAll();
                                           }

                                           isClearAll = true;
                                       });


                tweenCenterClearAllWithMultiple.OnComplete(() =>
                {
                    // The popup for the second cycle shows the fixed clear-all bonus rather than
                    // textMsg.
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), TenxConst.clearAll.ToString(), true);
                });

                seqMove.Append(tweenCenterClearAllWithMultiple);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                seqMove.Append(gameObject.transform.DOMove(posRight, timeEffect)
                             .SetEase(Ease.InBack));
                break;

            // Any other type adds no movement and leaves the text and color unchanged.
            default:
                break;
        }
        // Runs once after the last step: the board returns left, then exactly one follow-up is
        // chosen. Example: with canCallEffect1000Score true, a clear-all and more than one move,
        // only the combined clear-all plus 1000 effect plays. With it false and no clear-all, the
        // game-over check runs.
        seqMove.OnComplete(() =>
        {
            gameObject.transform.position = posLeft;

            // Animation moving x/y from center to right completed

            if (GameLogicController.instance.canCallEffect1000Score)
            {
                if (isClearAll)
                {
                    // Above one move the combined effect plays. At one move or fewer, the
                    // clear-all gets the same particle and 1000-score effect as a normal
                    // notification.
                    if (GameLogicController.instance.numOfMove > 1)
                    {
                        CanvasMainGame.instance.PlayEffectClearAllWith1000Score();
                    }
                    else
                    {
                        CanvasMainGame.instance.CreateParticleBonusScore();
                        CanvasMainGame.instance.PlayEffect1000Score();
                    }

                }
                else
                {
                    CanvasMainGame.instance.CreateParticleBonusScore();
                    CanvasMainGame.instance.PlayEffect1000Score();

                }

            }
            else
            {
                if (isClearAll)
                {
                    // With more than one move the bonus clear-all effect plays; otherwise the
                    // game-over check runs directly.
                    if (GameLogicController.instance.numOfMove > 1)
                    {
                        // show cái hiệu ứng bonus clearall
                        CanvasMainGame.instance.PlayEffectBonusClearAll();
                    }
                    else
                    {
                        // show hết hiệu ứng rồi
                        BoardLogic.instance.CheckGameoverAfterShowNoti(true);
                    }
                }
                else
                {
                    // show hết hiệu ứng rồi
                    BoardLogic.instance.CheckGameoverAfterShowNoti(true);
                }
            }

            // Cleared last so the next notification starts without the clear-all path unless its
            // own steps set the flag again.
            isClearAll = false;
        });

        // Tagging the sequence with this id lets DOTween's id-based calls find or stop the running
        // notification. Both overloads use the same id.
        seqMove.SetId("show_noti");
    }

	// Notification for two definations (coupled Multi Line + Combo Streak)
	public void ShowNotification(string textMsgMultipleLine, string textMsgComboStreak, TenxConst.NotificationType notiType, int tempScore = 0)
    {		
        // In this overload touch is disabled only through BoardLogic.
        BoardLogic.instance.DisableTouch();

        // Set the position to the start.
        Vector3 posLeft = new Vector3(-width, yPosition, -8f);
        Vector3 posRight = new Vector3(width, yPosition, -8f);
        Vector3 posCenter = new Vector3(0, yPosition, -8f);

        Sequence seqMove = DOTween.Sequence();

        float timeEffect = 0.3f;

        gameObject.transform.position = posLeft;
        seqMove.OnPlay(() =>
        {
            if (Board.instance)
            {
                Board.instance.UpdateCounter();
            }
        });
        // MultiLineComboStreakWithClearAll plays three cycles (multi-line, combo streak,
        // clear-all) over 2.7 seconds. MultiLineWithComboStreak plays only the first two, over 1.8
        // seconds.
        switch (notiType)
        {            
            case TenxConst.NotificationType.MultiLineComboStreakWithClearAll:
                textMessage.text = textMsgMultipleLine;

                gameObject.GetComponent<SpriteRenderer>().color = colorMultiLine;

                Tween tweenCenter = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .SetEase(Ease.OutBack).OnStart(() =>
                                       {
                                           AudioManager.instance.PlayAudio(AudioManager.instance.audioMultipleLine);
                                       });

                tweenCenter.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), textMsgMultipleLine, true);
                });

                seqMove.Append(tweenCenter);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                // This exit uses OutBack, so the banner overshoots past the right point before its
                // OnComplete snaps it back left.
                Tween tweenRight = gameObject.transform
                                       .DOMove(posRight, timeEffect).SetEase(Ease.OutBack);

                tweenRight.OnComplete(() =>
                {
                    // Snapping left lets the next centering tween, which reads its start position
                    // when it begins, slide in from the left again.
                    gameObject.transform.position = posLeft;
                });

                seqMove.Append(tweenRight);

                // tweenCenter is reused. The combo-streak text, color and sound are set in
                // OnStart, so they change only when the banner re-enters.
                tweenCenter = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .OnStart(() =>
                                       {
                                            textMessage.text = textMsgComboStreak;

                                            gameObject.GetComponent<SpriteRenderer>().color = colorWinningStreak;
                                           AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBlaster);
                                       });

                tweenCenter.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), textMsgComboStreak, true);
                });

                seqMove.Append(tweenCenter);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                tweenRight = gameObject.transform.DOMove(posRight, timeEffect)
                                       .SetEase(Ease.InBack);

                // The third cycle's text and clear-all color are applied while the board is
                // snapped left, before it comes back into view.
                tweenRight.OnComplete(() =>
                {
                    textMessage.text = LocalizationManager.instance.GetLocalizedValue("tenx_bonus_clearall") + " +" + TenxConst.clearAll;

                    gameObject.GetComponent<SpriteRenderer>().color = colorClearAll;

                    gameObject.transform.position = posLeft;
                });

                seqMove.Append(tweenRight);

                Tween tweenCenterClearAll = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .SetEase(Ease.OutBack).OnStart(() =>
                                       {
                                           AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBlaster);

                                           // Effect Clear All Dissolve ở đây
                                           if (BoardLogic.instance)
                                           {
                                               BoardLogic.instance.CreateEffectClearAll();
                                           }

                                           // isClearAll becomes true only when the third cycle
                                           // starts, which steers the completion callback to the
                                           // clear-all paths.
                                           isClearAll = true;
                                       });


                tweenCenterClearAll.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), TenxConst.clearAll.ToString(), true);
                });

                seqMove.Append(tweenCenterClearAll);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                seqMove.Append(gameObject.transform.DOMove(posRight, timeEffect)
                                       .SetEase(Ease.InBack));

                break;
            case TenxConst.NotificationType.MultiLineWithComboStreak:
                textMessage.text = textMsgMultipleLine;

                gameObject.GetComponent<SpriteRenderer>().color = colorMultiLine;

                // Repeats the first two cycles of the case above without the clear-all cycle, so
                // this case never sets isClearAll.
                tweenCenter = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .SetEase(Ease.OutBack).OnStart(() =>
                                       {
                                           AudioManager.instance.PlayAudio(AudioManager.instance.audioMultipleLine);
                                       });

                tweenCenter.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), textMsgMultipleLine, true);
                });

                seqMove.Append(tweenCenter);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                tweenRight = gameObject.transform
                                       .DOMove(posRight, timeEffect).SetEase(Ease.OutBack);

                tweenRight.OnComplete(() =>
                {
                    gameObject.transform.position = posLeft;
                });

                seqMove.Append(tweenRight);

                tweenCenter = gameObject.transform.DOMove(posCenter, timeEffect)
                                       .OnStart(() =>
                                       {
                                           textMessage.text = textMsgComboStreak;

                                           gameObject.GetComponent<SpriteRenderer>().color = colorWinningStreak;
                                           AudioManager.instance.PlayAudio(AudioManager.instance.audioCreateBlaster);
                                       });

                tweenCenter.OnComplete(() =>
                {
                    BoardLogic.instance.AnimationAddScore(new Vector3(0, transform.position.y, -3), textMsgComboStreak, true);
                });

                seqMove.Append(tweenCenter);

                seqMove.Append(gameObject.transform.DOMove(posCenter, timeEffect));

                tweenRight = gameObject.transform.DOMove(posRight, timeEffect)
                                       .SetEase(Ease.InBack);

                tweenRight.OnComplete(() =>
                {
                    gameObject.transform.position = posLeft;
                });

                seqMove.Append(tweenRight);

                break;

            default:
                break;
        }
        // Makes the same follow-up choice as the single-message overload, except that the
        // 1000-score paths here do not call CreateParticleBonusScore.
        seqMove.OnComplete(() =>
        {
            gameObject.transform.position = posLeft;

            // Animation moving x/y from center to right completed

            if (GameLogicController.instance.canCallEffect1000Score)
            {
                if (isClearAll)
                {
                    if (GameLogicController.instance.numOfMove > 1)
                    {
                        // show cái hiệu ứng 1000 score
                        CanvasMainGame.instance.PlayEffectClearAllWith1000Score();
                    }
                    else
                    {
                        CanvasMainGame.instance.PlayEffect1000Score();
                    }

                }
                else
                {

                    CanvasMainGame.instance.PlayEffect1000Score();

                }

            }
        else
            {
                if (isClearAll)
                {
                    if (GameLogicController.instance.numOfMove > 1)
                    {
                        // show cái hiệu ứng bonus clearall
                        CanvasMainGame.instance.PlayEffectBonusClearAll();
                    }
                    else
                    {
                        // show hết hiệu ứng rồi
                        BoardLogic.instance.CheckGameoverAfterShowNoti(true);
                    }
                }
                else
                {
                    // show hết hiệu ứng rồi
                    BoardLogic.instance.CheckGameoverAfterShowNoti(true);
                }
            }
            isClearAll = false;
        });

        // Uses the same id as the single-message overload.
        seqMove.SetId("show_noti");
    }

	/// <summary>
	/// Determines whether this play effect 1000 score.
	/// </summary>
	public void PlayEffect1000Score()
    {
        // Repeats the completion decision using GameController instead of GameLogicController,
        // reading isClearAll as the last notification left it. When canCallEffect1000Score and
        // isClearAll are both false, nothing is done.
        if (GameController.instance.canCallEffect1000Score)
        {
            if (isClearAll)
            {
                if (GameController.instance.numOfMove > 1)
                {
                    CanvasMainGame.instance.PlayEffectClearAllWith1000Score();
                }
                else
                {
                    CanvasMainGame.instance.PlayEffect1000Score();
                }

            }
            else
            {

                CanvasMainGame.instance.PlayEffect1000Score();

            }

        }
        else
        {
            if (isClearAll)
            {
                if (GameController.instance.numOfMove > 1)
                {
                    CanvasMainGame.instance.PlayEffectBonusClearAll();
                }
                else
                {
                    // On a clear-all with one move or fewer, touch and buttons are turned back on
                    // if the game can continue; otherwise CallCheckGameContinue runs
                    // GameController's check.
                    if (GameController.instance.IsGameCanContinue())
                    {
                        GameController.instance.EnableTouch();

                        if (CanvasMainGame.instance)
                        {
                            CanvasMainGame.instance.EnableButtonInteraction();
                        }


                    }
                    else
                    {
                        this.CallCheckGameContinue();
                    }
                }

            }
        }
    }

	/// <summary>
	/// Shows the your rank after the top score notification board is done animating.
	/// </summary>
	public void ShowYourRank()
	{
		// DEPRECATED METHOD DO NOT USE.
	}

	/// <summary>
	/// Calls the checks to see if the game can continue.
	/// </summary>
	public void CallCheckGameContinue()
	{
		// PlayEffect1000Score calls this when IsGameCanContinue returns false.
		GameController.instance.CheckGameCanContinue();
	}

	/// <summary>
	/// Generates the new shape on the scene after clear all.
	/// </summary>
	public void GenerateNewShape()
	{
		// Passes true to Board.GenerateNewShape; no method in this class calls it.
		Board.instance.GenerateNewShape(true);
	}

	/// <summary>
	/// Waits for however many seconds were passed into the coroutine.
	/// </summary>
	/// <returns>The for seconds.</returns>
	/// <param name="seconds">Seconds.</param>
	IEnumerator WaitForSeconds(float seconds)
	{
		// The coroutine only waits and does nothing after the delay, so yielding on it gives a
		// bare pause.
		yield return new WaitForSeconds(seconds);
	}	
	
	
}
