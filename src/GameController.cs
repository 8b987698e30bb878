/*
 * Runs one play session of a block-placement board game and acts as a scene singleton. Start
 * publishes the instance, reads the vibration setting and builds the board from one of three
 * sources: a scripted tutorial layout, a saved game state, or a fresh default layout. Other
 * components then call back into it for scoring, game-over checks, magic-hat rescues and touch
 * gating through isEnableTouch, which it clears during animations and game over and sets again
 * when they finish. Move and game-over counters go to PlayerPrefs under separate keys for normal
 * and rotate mode, chosen by isRotateMode. Update runs a hint timer, and the tutorial helpers
 * spawn a looping hand animation, flying text, buttons and overlays loaded from Resources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it stays null until this object's Start has run.
    /// </summary>
    public static GameController instance;

    /// <summary>
    /// PlayerPrefs keys for the stored game-over count; SaveNumOfGameover and LoadNumOfGameover
    /// pick one of the two by isRotateMode.
    /// </summary>
    public static string key_quantity_of_gameover = "key_gameover";
    public static string key_quantity_of_gameover_rotate = "key_gameover_rotate";

    /// <summary>
    /// PlayerPrefs keys for the move counter, also chosen by isRotateMode in SaveNumOfMove,
    /// LoadNumOfMove and DeleteNumOfMove.
    /// </summary>
    public static string key_num_of_move_normal = "key_num_of_move_normal";
    public static string key_num_of_move_rotate = "key_num_of_move_rotate";

    /// <summary>
    /// Stored as 1 or 0; a missing key reads as 1, so vibration starts enabled.
    /// </summary>
    public static string key_vibrate = "KEY_VIBRATE";

    /// <summary>
    /// Current tutorial pointer. DrawHand replaces it and DestroyHand clears it back to null.
    /// </summary>
    public GameObject hand;

    public int score;
    public int bestScore;
    /// <summary>
    /// In-memory count of game overs. CheckGameCanContinue increments it, and StartGame and
    /// RestartGame reset or reload it.
    /// </summary>
    public int gameover;

    public bool isPlaying;
    /// <summary>
    /// Other code reads this flag. In this class only EnableTouch and DisableTouch write it.
    /// </summary>
    public bool isEnableTouch;
    public bool tutorialMode;
    /// <summary>
    /// AddScore sets this each time the score lands on a multiple of 1000. Nothing in this class
    /// clears it.
    /// </summary>
    public bool canCallEffect1000Score;

    public bool isRotateMode;
    public int numOfMove;
    public float distanceOfCellWhenDrag;

    /// <summary>
    /// Hint timer state: while this is true, Update adds frame time to time and calls ShowHint once
    /// time reaches timeToWaitForNextHint seconds.
    /// </summary>
    public bool isWaitingForNextHint;
    public float timeToWaitForNextHint = 15;
    public float time;
    /// <summary>
    /// Hint markers spawned by ShowHint. ClearListHint destroys them and sets this back to null.
    /// </summary>
    private List<GameObject> listHintRotate;

    /// <summary>
    /// The initial true is overwritten by InitVibrate in Start.
    /// </summary>
    public bool canVibrate = true;

    // Start is called before the first frame update
    void Start()
    {
        // The singleton is set before StartGame, so anything StartGame triggers can already reach
        // it through instance.
        instance = this;
        InitVibrate();
        StartGame();
    }

    public void StartGame()
    {
        // Each tutorial canvas singleton is checked on its own, so if more than one is present,
        // each matching setup runs in turn.
        if (tutorialMode)
        {
            if (CanvasTutorial1.instance)
            {
                // set up default position of Board
                SetUpBoard();
                Board.instance.SetUpDefaultPosition();
                // boardSize has to be set before DrawCellMold and before the tutorial data
                // builders, which size their grids from it.
                Board.instance.boardSize = new Vector2(5, 5);

                this.isPlaying = true;
                Board.instance.DrawCellMold();
                CreateDataTutorial1();

                Board.instance.SetUpDistance();
            }

            if (CanvasTutorial2.instance)
            {
                SetUpBoard();
                CanvasTutorial2.instance.PlayEffectMagicHat();
                // This tutorial never calls DrawCellMold. CreateDataTutorial2 builds the mold grid
                // itself from this 5 by 3 size and assigns it to Board._BoardInfo.
                Board.instance.boardSize = new Vector2(5, 3);

                this.isPlaying = true;
                CreateDataTutorial2();

                Board.instance.SetUpDistance();
            }

            if (CanvasTutorialRotate.instance)
            {
                SetUpBoard();
                Board.instance.boardSize = new Vector2(5, 3);

                this.isPlaying = true;
                CreateDataTutorialRotate();

                Board.instance.SetUpDistance();
            }
        }
        else
        {
            SetUpBoard();
            GetBestScore();
            this.isPlaying = true;
            CanvasMainGame.instance.PlayEffectMagicHat();

            // The 6 by 6 default is used only for a new game. When a save exists, the size
            // returned by LoadGameState replaces it.
            Board.instance.boardSize = new Vector2(6, 6);
            if (GameStateManager.instance.IsFileExisting())
            {
                // Restore order: board size, best score, score, cell molds, the three pending
                // shapes, the per-mode move counter, the board counter and the per-mode game-over
                // count.
                Board.instance.boardSize = GameStateManager.instance.LoadGameState();
                LoadBestScore();
                LoadSavedScore();
                LoadSavedBoard();
                LoadSavedShape();
                numOfMove = LoadNumOfMove();
                Board.instance.UpdateCounter();
                this.gameover = LoadNumOfGameover();
            }
            else
            {
                // New game: zero the in-memory counters, reset the stored game-over count, delete
                // the stored move count for the current mode, then draw an empty mold and a fresh
                // set of shapes.
                this.score = 0;
                this.gameover = 0;
                SaveNumOfGameover(0);
                this.numOfMove = 0;
                DeleteNumOfMove();
                Board.instance.DrawCellMold();
                SpawnManager.instance.DrawShapePrefab();
            }

            // Distances are set up only after the board content exists, which matches the order in
            // every branch above.
            Board.instance.SetUpDistance();
            SetUpText();
        }

        // Logged in every branch, tutorials included. Touch is enabled last, after the board and
        // shapes are in place.
        FirebaseLogEvent.CallFirebaseLogEvent("startgame_with_skin", SkinManager.instance.GetCurrentSkinName().ToString().ToLower());
        EnableTouch();
    }

    /// <summary>
    /// Resets the counters and the stored game-over count, clears rotate-mode hints and the hint
    /// timer, empties the board and molds, spawns new shapes and wipes the saved state, so a later
    /// StartGame begins a new game instead of resuming.
    /// </summary>
    public void RestartGame()
    {
        this.gameover = 0;
        this.isPlaying = true;
        this.numOfMove = 0;
        this.score = 0;
        // This reads the hat count from MagicHatManager, while SetUpText reads it straight from
        // PlayerPrefs.
        CanvasMainGame.instance.txtMagicHatQuantity.text = MagicHatManager.instance.GetNumOfMagicHat().ToString();
        SaveNumOfGameover(0);
        AudioManager.instance.PlayAudio(AudioManager.instance.audioRestart);
        CanvasMainGame.instance.txtScore.text = 0.ToString();
        // Setting isWaitingForNextHint to false makes Update reset its timer on the next frame, so
        // no hint fires into the new board.
        if (isRotateMode)
        {
            isWaitingForNextHint = false;
            time = 0;
            ClearListHint();
        }

        Board.instance.ClearBoard();
        Board.instance.UpdateCounter();
        SpawnManager.instance.ClearMold();
        SpawnManager.instance.DrawShapePrefab();
        GameStateManager.instance.ClearGameState();
        Board.instance.SetUpDistance();
        EnableTouch();
        FirebaseLogEvent.CallFirebaseLogEvent("restart_game");
        FirebaseLogEvent.CallFirebaseLogEvent("startgame_with_skin", SkinManager.instance.GetCurrentSkinName().ToString().ToLower());
    }

    /// <summary>
    /// The key depends on isRotateMode, so the mode flag must already be set correctly, or the
    /// other mode's counter is overwritten.
    /// </summary>
    public void SaveNumOfMove()
    {
        if (isRotateMode)
        {
            PlayerPrefs.SetInt(key_num_of_move_rotate, this.numOfMove);
        }
        else
        {
            PlayerPrefs.SetInt(key_num_of_move_normal, this.numOfMove);
        }
    }

    public int LoadNumOfMove()
    {
        if (isRotateMode)
        {
            // Returns 0 when nothing has been stored for this mode.
            return PlayerPrefs.GetInt(key_num_of_move_rotate, 0);
        }
        else
        {
            return PlayerPrefs.GetInt(key_num_of_move_normal, 0);
        }
    }

    public void DeleteNumOfMove()
    {
        if (isRotateMode)
        {
            PlayerPrefs.DeleteKey(key_num_of_move_rotate);
        }
        else
        {
            PlayerPrefs.DeleteKey(key_num_of_move_normal);
        }
    }

    public void ShowInterstitialAds()
    {
        // Random.Range with integers excludes the upper bound, so the roll is 1 to 100. With
        // intersReplayPercent 30, rolls 1 to 30 show the ad, about 30 percent of the time. A value
        // of 0 or less never shows it, and 100 or more always does.
        if (UnityEngine.Random.Range(1, 101) <= FirebaseRemoteConfig.intersReplayPercent)
        {
            AdsManager.instance.ShowInterstitial();
        }
    }

    public void LoadBestScore()
    {
        // Gives the same result as GetBestScore.
        this.bestScore = ScoreManager.GetBestScore();
    }

    public void LoadSavedScore()
    {
        // Reads the score that GameStateManager holds after LoadGameState.
        this.score = GameStateManager.instance.currentScore;
    }

    public void LoadSavedBoard()
    {
        // The local is declared without new and filled field by field, which C# allows only for a
        // struct.
        BoardInfo boardInfo;
        boardInfo._cellMoldInfo = GameStateManager.instance.listOfCellMold;
        Board.instance._BoardInfo = boardInfo;
    }

    public void LoadSavedShape()
    {
        ShapeInfo newShape1 = GameStateManager.instance.shape1;
        ShapeInfo newShape2 = GameStateManager.instance.shape2;
        ShapeInfo newShape3 = GameStateManager.instance.shape3;

        // Uses the DrawShapePrefab overload that takes three shape descriptions, instead of the
        // random draw used for a new game.
        SpawnManager.instance.DrawShapePrefab(newShape1, newShape2, newShape3);
    }

    public void SetUpText()
    {
        // Reads the hat count straight from PlayerPrefs, showing 3 when the key is absent.
        CanvasMainGame.instance.txtMagicHatQuantity.text = PlayerPrefs.GetInt("tenx_magichat_quantity", 3).ToString();
        CanvasMainGame.instance.txtScore.text = score.ToString();
        CanvasMainGame.instance.txtBestScore.text = bestScore.ToString();
    }

    public void PauseGame()
    {
        // Only blocks input; isPlaying is left as it is.
        DisableTouch();
    }

    public void SetUpBoard()
    {
        Board.instance.SetBoardScale();
    }


    public void GetBestScore()
    {
        this.bestScore = ScoreManager.GetBestScore();
    }

    public void CreateParicleExplosionForTutorial()
    {
        // The Vector2 cast drops the button's z, so the particle spawns at z 0. It is destroyed
        // after 4 seconds.
        var worldMagicHatButtonPos = (Vector2)CanvasTutorial2.instance.buttonMagicHat.transform.position;
        var star_explosion = Resources.Load<GameObject>("Prefabs/particle_star_explosion");
        var star_explosion_spawn = Instantiate(star_explosion, worldMagicHatButtonPos, Quaternion.identity);
        Destroy(star_explosion_spawn, 4f);
    }

    public void CreateParicleExplosion()
    {
        var worldMagicHatButtonPos = (Vector2)CanvasMainGame.instance.buttonMagicHat.transform.position;
        var star_explosion = Resources.Load<GameObject>("Prefabs/particle_star_explosion");
        var star_explosion_spawn = Instantiate(star_explosion, worldMagicHatButtonPos, Quaternion.identity);
        Destroy(star_explosion_spawn, 4f);
    }


    /// <summary>
    /// Runs when no pending shape fits the board. In tutorial mode touch is still disabled, but no
    /// game over is counted and no panel is shown.
    /// </summary>
    public void CheckGameCanContinue()
    {
        // Check until game over
        if (!this.IsGameCanContinue())
        {
            DisableTouch();
            if (!this.tutorialMode)
            {
                CanvasMainGame.instance.DisableButtonInteraction();
                this.gameover++;
                ShowGameOverPanel();
            }
        }
    }

    public bool IsGameCanContinue()
    {
        // Passes all three spawner slots to Board, which decides whether any of them can still be
        // placed.
        return Board.instance.CheckGameCanContinue(SpawnManager.instance.Shape1, SpawnManager.instance.Shape2, SpawnManager.instance.Shape3);
    }

    /// <summary>
    /// Marks play as stopped, blocks touch, deletes the saved state so a relaunch does not resume a
    /// finished game, stores the best score, vibrates, plays the out-of-line sound and starts the
    /// board's game-over effect.
    /// </summary>
    public void ShowGameOverPanel()
    {
        this.isPlaying = false;
        PauseGame();

        // Computed here and passed on to GameOverEffect below.
        bool isBoardFull = Board.instance.CheckBoardFull();

        GameStateManager.instance.ClearGameState();

        DisableTouch();

        ScoreManager.SaveBestScore(this.score);
        CallVibrate();

        AudioManager.instance.PlayAudio(AudioManager.instance.audioOutOfLine);

        if (Board.instance.cellsMold != null)
        {
            // The effect starts from the cell at the last x and last y index; on a 6 by 6 board
            // that is cellsMold[5][4 + 1], that is, [5][5].
            StartCoroutine(
            Board.instance.GameOverEffect(Board.instance.cellsMold[(int)Board.instance.boardSize.x - 1][(int)Board.instance.boardSize.y - 1], isBoardFull)
        );
        }
    }

    public void AddScore(int _score)
    {
        // Tutorial moves never change the score.
        if (tutorialMode) return;

        // The score goes up one point at a time so that every value in between is checked. From
        // 995 with bestScore 998, adding 10 triggers the best-score particle at 998, blocks touch
        // and sets the flag at 1000, and ends at 1005. Zero or negative input skips the loop.
        for (; _score > 0; _score--)
        {
            this.score += 1;

            // bestScore 0 means no best has been recorded, so the first game never shows this
            // particle.
            if (score == bestScore && bestScore != 0)
            {
                CanvasMainGame.instance.CreateParticleBeatBestScore();
            }

            if (score % 1000 == 0)
            {
                DisableTouch();
                canCallEffect1000Score = true;
            }
        }
    }

    /// <summary>
    /// Static coroutine that animates a counter on a UI Text. It has to be started with
    /// StartCoroutine on some MonoBehaviour.
    /// </summary>
    public static IEnumerator CoroutineIncreasePoint(Text text, float duration, int fromValue, int toValue)
    {
        float currentTime = 0;

        while (currentTime < duration)
        {
            // The value is rounded each frame. From 0 to 100 over 1 second, at 0.25 seconds the
            // text shows 25.
            int points = (int)Mathf.Round(Mathf.Lerp(fromValue, toValue, currentTime / duration));
            text.text = points + "";
            currentTime += Time.deltaTime;
            yield return null;
        }

        // The last frame inside the loop can fall short of the target, so the exact final value is
        // written here. With a duration of 0 or less, only this line runs.
        text.text = toValue + "";
    }

    /// <summary>
    /// Despite its name, this overload changes no text. It only raises and saves bestScore when the
    /// current score is higher.
    /// </summary>
    public void UpdateUIScore()
    {
        if (tutorialMode) return;

        // Check best score
        if (score > this.bestScore)
        {
            this.bestScore = score;
            ScoreManager.SaveBestScore(score);
        }
    }

    public void InitVibrate()
    {
        // A missing key defaults to 1, meaning enabled.
        this.canVibrate = PlayerPrefs.GetInt(key_vibrate, 1) == 1;
    }

    public bool CheckCanVibrate()
    {
        return canVibrate;
    }

    public void SetCanVibrate(bool value)
    {
        this.canVibrate = value;
        // Persisted as 1 or 0 so that InitVibrate reads it back on the next Start.
        PlayerPrefs.SetInt(key_vibrate, this.canVibrate ? 1 : 0);
    }

    public void CallVibrate()
    {
        if (this.canVibrate)
        {
            VibrationManager.Vibrate(500);
        }
    }

    public void ToggleVibrate()
    {
        // Same persistence as SetCanVibrate, plus an analytics event naming the new state.
        this.canVibrate = !this.canVibrate;
        PlayerPrefs.SetInt(key_vibrate, this.canVibrate ? 1 : 0);

        FirebaseLogEvent.CallFirebaseLogEvent(this.canVibrate ? "vibration_on" : "vibration_off");
    }

    /// <summary>
    /// Removes the largest unplaced pending shape through Board.UseMagicHat, then animates it back
    /// to its mold. Only when isUseMagicHat is true is a hat taken from the stored count, and only
    /// after the animation ends.
    /// </summary>
    public void UseMagicHatWhenGameOver(bool isUseMagicHat)
    {
        // With no hats left, only the game-over panel is shown.
        if (isUseMagicHat && MagicHatManager.instance.GetNumOfMagicHat() <= 0)
        {
            ShowGameOverPanel();
            return;
        }

        List<Shape> listShape = new List<Shape>();
        SpawnManager spawner = SpawnManager.instance;
        // Kiem tra shape khong null va shape phai chua duoc dien vao board
        if (spawner.Shape1 != null && !spawner.Shape1.filledOnBoard) listShape.Add(spawner.Shape1);
        if (spawner.Shape2 != null && !spawner.Shape2.filledOnBoard) listShape.Add(spawner.Shape2);
        if (spawner.Shape3 != null && !spawner.Shape3.filledOnBoard) listShape.Add(spawner.Shape3);
        // Largest by cell count. Ties go to the first in Shape1, Shape2, Shape3 order: with 2, 3
        // and 3 cells, Shape2 is chosen.
        int maxCellCount = listShape.Max(shape => shape.cells.Count);
        Shape shape = listShape.Where(s => s.cells.Count == maxCellCount).FirstOrDefault();

        FirebaseLogEvent.CallFirebaseLogEvent("use_magichat_gameover");

        var sequenceAction = DOTween.Sequence();
        // The three branches differ only in which shape and mold they use. An index outside 0 to 2
        // builds no tweens, so touch and isPlaying stay unchanged.
        if (shape.index == 0)
        {
            var worldMagicHatButtonPos = (Vector2)CanvasMainGame.instance.buttonMagicHat.transform.position;
            // Step one, 0.5 seconds: touch is blocked when the tween starts, the shape flies to
            // the hat button, and on arrival Board.UseMagicHat runs and stars burst from the
            // button.
            var tweenShape1_1 = spawner.Shape1.transform
                .DOMove(worldMagicHatButtonPos, 0.5f)
                .OnStart(() => DisableTouch())
                .OnComplete(() =>
                {
                    Board.instance.UseMagicHat(spawner.Shape1);
                    CreateParicleExplosion();
                });
            sequenceAction.Append(tweenShape1_1);
            // Moving to the position it already holds makes this a 0.3 second pause, after which
            // the first cell shrinks to 0.7 scale.
            var tweenShape1_2 = spawner.Shape1.transform.DOMove(worldMagicHatButtonPos, 0.3f).OnComplete(() =>
            {
                spawner.Shape1.cells[0].gameObject.transform.DOScale(Vector3.one * 0.7f, 0.2f);
            });
            sequenceAction.Append(tweenShape1_2);
            // Another 0.5 second pause at the button.
            var tweenShape1_3 = spawner.Shape1.transform.DOMove(worldMagicHatButtonPos, 0.5f);
            sequenceAction.Append(tweenShape1_3);
            // Step four, 0.5 seconds: cell scale is reset when the tween starts playing, the shape
            // returns to its mold, and its cells go back to their initial positions. The whole
            // sequence lasts 1.8 seconds.
            var tweenShape1_4 = spawner.Shape1.transform.DOMove(spawner.Mold1.transform.position, 0.5f)
                .OnPlay(() => spawner.Shape1.SetScaleCellToDefault())
                .OnComplete(() => spawner.Shape1.CellsMoveToInitialPos());
            sequenceAction.Append(tweenShape1_4);
            // Touch, the hat count and isPlaying are restored only once the whole sequence
            // completes, so input stays blocked for the full 1.8 seconds.
            sequenceAction.OnComplete(() =>
            {
                EnableTouch();
                if (isUseMagicHat) UpdateNumberOfMagicHat(-1);
                isPlaying = true;
            });
        }
        else if (shape.index == 1)
        {
            var worldMagicHatButtonPos = (Vector2)CanvasMainGame.instance.buttonMagicHat.transform.position;
            // Same four-step sequence as for Shape1, applied to Shape2 and Mold2.
            var tweenShape2_1 = spawner.Shape2.transform
                .DOMove(worldMagicHatButtonPos, 0.5f)
                .OnStart(() => DisableTouch())
                .OnComplete(() =>
                {
                    Board.instance.UseMagicHat(spawner.Shape2);
                    CreateParicleExplosion();
                });
            sequenceAction.Append(tweenShape2_1);
            var tweenShape2_2 = spawner.Shape2.transform.DOMove(worldMagicHatButtonPos, 0.3f).OnComplete(() =>
            {
                spawner.Shape2.cells[0].gameObject.transform.DOScale(Vector3.one * 0.7f, 0.2f);
            });
            sequenceAction.Append(tweenShape2_2);
            var tweenShape2_3 = spawner.Shape2.transform.DOMove(worldMagicHatButtonPos, 0.5f);
            sequenceAction.Append(tweenShape2_3);
            var tweenShape2_4 = spawner.Shape2.transform.DOMove(spawner.Mold2.transform.position, 0.5f)
                .OnPlay(() => spawner.Shape2.SetScaleCellToDefault())
                .OnComplete(() => spawner.Shape2.CellsMoveToInitialPos());
            sequenceAction.Append(tweenShape2_4);
            sequenceAction.OnComplete(() =>
            {
                EnableTouch();
                if (isUseMagicHat) UpdateNumberOfMagicHat(-1);
                isPlaying = true;
            });
        }
        else if (shape.index == 2)
        {
            var worldMagicHatButtonPos = (Vector2)CanvasMainGame.instance.buttonMagicHat.transform.position;

            // Same four-step sequence as for Shape1, applied to Shape3 and Mold3.
            var tweenShape3_1 = spawner.Shape3.transform
                .DOMove(worldMagicHatButtonPos, 0.5f)
                .OnStart(() => DisableTouch())
                .OnComplete(() =>
                {
                    Board.instance.UseMagicHat(spawner.Shape3);
                    CreateParicleExplosion();
                });
            sequenceAction.Append(tweenShape3_1);
            var tweenShape3_2 = spawner.Shape3.transform.DOMove(worldMagicHatButtonPos, 0.3f).OnComplete(() =>
           {
               spawner.Shape3.cells[0].gameObject.transform.DOScale(Vector3.one * 0.7f, 0.2f);
           });
            sequenceAction.Append(tweenShape3_2);
            var tweenShape3_3 = spawner.Shape3.transform.DOMove(worldMagicHatButtonPos, 0.5f);
            sequenceAction.Append(tweenShape3_3);
            var tweenShape3_4 = spawner.Shape3.transform.DOMove(spawner.Mold3.transform.position, 0.5f)
                .OnPlay(() => spawner.Shape3.SetScaleCellToDefault())
                .OnComplete(() => spawner.Shape3.CellsMoveToInitialPos());
            sequenceAction.Append(tweenShape3_4);
            sequenceAction.OnComplete(() =>
            {
                EnableTouch();
                if (isUseMagicHat) UpdateNumberOfMagicHat(-1);
                isPlaying = true;
            });
        }
    }

    /// <summary>
    /// n is added as given, so -1 spends a hat. The new count is saved, and the label is updated
    /// only when a CanvasMainGame instance exists.
    /// </summary>
    public void UpdateNumberOfMagicHat(int n)
    {
        MagicHatManager.instance.AddMagicHat(n);
        MagicHatManager.instance.SaveMagicHatInfo();

        if (CanvasMainGame.instance)
        {
            CanvasMainGame.instance.txtMagicHatQuantity.text = MagicHatManager.instance.GetNumOfMagicHat().ToString();
        }
    }

    /// <summary>
    /// Returns 0 for an untouched game (playing, score 0, board cleared and all three shapes still
    /// on their molds), 1 for a game in progress, and -1 when not playing.
    /// </summary>
    public int CheckGameState()
    {
        if (this.isPlaying)
        {
            if (this.score == 0 && Board.instance.CheckBoardCleared() && SpawnManager.instance.numOfShapeOnMold == 3)
            {
                return 0;
            }
            else
            {
                return 1;
            }

        }
        else
        {
            return -1;
        }
    }

    public void DisableTouch()
    {
        Debug.Log("DisableTouch ___");
        isEnableTouch = false;
    }

    public void EnableTouch()
    {
        Debug.Log("EnableTouch ___");
        isEnableTouch = true;
    }

    /// <summary>
    /// Hint timer. While waiting, frame time builds up; once it reaches the threshold, the timer
    /// resets, waiting stops and hints for the rotatable shapes are shown. If none qualify,
    /// ShowHint sets waiting again, so another full wait follows.
    /// </summary>
    void Update()
    {
        if (isWaitingForNextHint)
        {
            time += Time.deltaTime;
            if (time >= timeToWaitForNextHint)
            {
                time = 0;
                isWaitingForNextHint = false;
                ShowHint(SpawnManager.instance.GetShapeCanRotate());
            }
        }
        else
        {
            // While not waiting, the timer is held at 0 and the threshold is forced back to 15,
            // overriding any value set elsewhere.
            time = 0;
            timeToWaitForNextHint = 15;
        }
    }

    // key_gameover
    // key_gameover_rotate
    public void SaveNumOfGameover(int value)
    {
        if (isRotateMode)
        {
            PlayerPrefs.SetInt(key_quantity_of_gameover_rotate, value);
        }
        else
        {
            PlayerPrefs.SetInt(key_quantity_of_gameover, value);
        }
    }

    public int LoadNumOfGameover()
    {
        if (isRotateMode)
        {
            return PlayerPrefs.GetInt(key_quantity_of_gameover_rotate, 0);
        }
        else
        {
            return PlayerPrefs.GetInt(key_quantity_of_gameover, 0);
        }
    }

    /// <summary>
    /// Parses both labels back from text, so both must hold plain integers or int.Parse throws
    /// FormatException. Only the labels change, never the fields.
    /// </summary>
    public void UpdateUIScore(int _score)
    {
        CanvasMainGame.instance.txtScore.text = _score.ToString();

        if (int.Parse(CanvasMainGame.instance.txtScore.text) > int.Parse(CanvasMainGame.instance.txtBestScore.text))
        {
            CanvasMainGame.instance.txtBestScore.text = _score.ToString();
        }
    }

    public void ClearListHint()
    {
        if (listHintRotate != null && listHintRotate.Count > 0)
        {
            listHintRotate.ForEach(e => Destroy(e));

            // Setting the list to null lets ShowHint start a fresh list next time. An empty list
            // is left as it is.
            listHintRotate = null;
        }
    }

    public void ShowHint(List<Shape> list)
    {
        // With no shape to mark, waiting is set again so Update retries after another full
        // interval.
        if (list == null || list.Count == 0)
        {
            isWaitingForNextHint = true;
            return;
        }

        this.listHintRotate = new List<GameObject>();

        foreach (Shape item in list)
        {
            var hint_rotate = Resources.Load<GameObject>("Prefabs/hint_rotate_object");
            // Each marker is placed at the position of the shape's parent and parented under the
            // SpawnManager object.
            var hint_rotate_spawn = Instantiate(hint_rotate, item.transform.parent.position, Quaternion.identity, SpawnManager.instance.transform);
            listHintRotate.Add(hint_rotate_spawn);
        }
    }

    /// <summary>
    /// Scripted first tutorial. Shape1 gets two cells and the other two shapes get one each. Shapes
    /// 2 and 3 then have dragging and their cells disabled, so only Shape1 can be played.
    /// </summary>
    public void CreateDataTutorial1()
    {
        ShapeInfo tmpShape1 = new ShapeInfo();
        ShapeInfo tmpShape2 = new ShapeInfo();
        ShapeInfo tmpShape3 = new ShapeInfo();

        List<CellInfo> newListCellInfo = new List<CellInfo>();
        CellInfo newCellInfo = new CellInfo(new Vector2(0, 0), 4);
        newListCellInfo.Add(newCellInfo);
        newCellInfo = new CellInfo(new Vector2(0, 1), 2);
        newListCellInfo.Add(newCellInfo);
        tmpShape1.SetShapeInfo(newListCellInfo, false, 0, 90);

        newListCellInfo = new List<CellInfo>();
        newCellInfo = new CellInfo(new Vector2(0, 0), 3);
        newListCellInfo.Add(newCellInfo);
        tmpShape2.SetShapeInfo(newListCellInfo, false, 1, 0);

        newListCellInfo = new List<CellInfo>();
        newCellInfo = new CellInfo(new Vector2(0, 0), 1);
        newListCellInfo.Add(newCellInfo);
        tmpShape3.SetShapeInfo(newListCellInfo, false, 2, 0);

        SpawnManager.instance.DrawShapePrefab(tmpShape1, tmpShape2, tmpShape3);

        // Started before the drag locks below are applied. The coroutine waits for tweens, so the
        // locks are already in place when it resumes.
        StartCoroutine(this.WaitForShapeMoveToMold());

        SpawnManager.instance.Shape2
            .GetComponent<ShapeBehavior>().DisableDrag();
        SpawnManager.instance.Shape2
            .GetComponent<ShapeBehavior>().DisableCells();

        SpawnManager.instance.Shape3
            .GetComponent<ShapeBehavior>().DisableDrag();
        SpawnManager.instance.Shape3
            .GetComponent<ShapeBehavior>().DisableCells();
    }

    /// <summary>
    /// Scripted second tutorial on the 5 by 3 board. The outer list index is x and the inner index
    /// is y.
    /// </summary>
    public void CreateDataTutorial2()
    {
        // Create Board Info;
        BoardInfo boardInfo;
        List<List<CellMoldInfo>> newListCell = new List<List<CellMoldInfo>>();

        // Builds one empty CellMoldInfo for every position: 5 columns of 3 gives 15 entries.
        for (int i = 0; i < Board.instance.boardSize.x; i++)
        {
            List<CellMoldInfo> newColCell = new List<CellMoldInfo>();
            for (int j = 0; j < Board.instance.boardSize.y; j++)
            {
                CellMoldInfo newCell = new CellMoldInfo(false, new Vector2(i, j), 0);
                newColCell.Add(newCell);
            }
            newListCell.Add(newColCell);
        }

        // Fill Mold
        newListCell[0][1] = new CellMoldInfo(true, newListCell[0][1].position, 1);
        // Together with the line above, this fills x 0 to 3 of row y 1. The third argument is the
        // skin parameter, named explicitly in CreateDataTutorialRotate. Position (4,1) stays
        // empty.
        newListCell[1][1] = new CellMoldInfo(true, newListCell[1][1].position, 3);
        newListCell[2][1] = new CellMoldInfo(true, newListCell[2][1].position, 2);
        newListCell[3][1] = new CellMoldInfo(true, newListCell[3][1].position, 1);



        boardInfo._cellMoldInfo = newListCell;
        Board.instance._BoardInfo = boardInfo;
        Board.instance.UpdateCounter();

        // Rows y 0 and y 2 are marked filled across all five columns, which needs a board at least
        // 5 wide and 3 tall, as StartGame sets.
        Board.instance.cellsMold[0][0].IsFilledByCell = true;
        Board.instance.cellsMold[1][0].IsFilledByCell = true;
        Board.instance.cellsMold[2][0].IsFilledByCell = true;
        Board.instance.cellsMold[3][0].IsFilledByCell = true;
        Board.instance.cellsMold[4][0].IsFilledByCell = true;

        Board.instance.cellsMold[0][2].IsFilledByCell = true;
        Board.instance.cellsMold[1][2].IsFilledByCell = true;
        Board.instance.cellsMold[2][2].IsFilledByCell = true;
        Board.instance.cellsMold[3][2].IsFilledByCell = true;
        Board.instance.cellsMold[4][2].IsFilledByCell = true;

        // Create Shape
        ShapeInfo tmpShape1 = new ShapeInfo();
        ShapeInfo tmpShape2 = new ShapeInfo();
        ShapeInfo tmpShape3 = new ShapeInfo();

        // Shape1 gets three cells. Shapes 2 and 3 are given empty cell lists with the second
        // argument set to true.
        List<CellInfo> newListCellInfo = new List<CellInfo>();
        CellInfo newCellInfo = new CellInfo(new Vector2(1, 0), 4);
        newListCellInfo.Add(newCellInfo);
        newCellInfo = new CellInfo(new Vector2(0, 0), 6);
        newListCellInfo.Add(newCellInfo);
        newCellInfo = new CellInfo(new Vector2(0, 1), 3);
        newListCellInfo.Add(newCellInfo);
        tmpShape1.SetShapeInfo(newListCellInfo, false, 0, 0);

        newListCellInfo = new List<CellInfo>();
        tmpShape2.SetShapeInfo(newListCellInfo, true, 1, 0);

        newListCellInfo = new List<CellInfo>();
        tmpShape3.SetShapeInfo(newListCellInfo, true, 2, 0);

        SpawnManager.instance.DrawShapePrefab(tmpShape1, tmpShape2, tmpShape3);


        StartCoroutine(this.WaitForShapeMoveToMold());
    }

    public void CreateDataTutorialRotate()
    {
        //// CREATE MOLD 
        BoardInfo boardInfo;
        // Same empty 5 by 3 grid construction as in CreateDataTutorial2.
        List<List<CellMoldInfo>> newListCell = new List<List<CellMoldInfo>>();

        for (int i = 0; i < Board.instance.boardSize.x; i++)
        {
            List<CellMoldInfo> newColCell = new List<CellMoldInfo>();
            for (int j = 0; j < Board.instance.boardSize.y; j++)
            {
                CellMoldInfo newCell = new CellMoldInfo(false, new Vector2(i, j), 0);
                newColCell.Add(newCell);
            }
            newListCell.Add(newColCell);
        }

        // Fill Mold
        newListCell[0][1] = new CellMoldInfo(true, newListCell[0][1].position, skin: 0);
        newListCell[1][0] = new CellMoldInfo(true, newListCell[1][0].position, skin: 0);
        newListCell[1][2] = new CellMoldInfo(true, newListCell[1][2].position, skin: 0);
        newListCell[2][2] = new CellMoldInfo(true, newListCell[2][2].position, skin: 4);
        newListCell[3][0] = new CellMoldInfo(true, newListCell[3][0].position, skin: 0);
        newListCell[3][1] = new CellMoldInfo(true, newListCell[3][1].position, skin: 2);
        newListCell[3][2] = new CellMoldInfo(true, newListCell[3][2].position, skin: 0);
        newListCell[4][1] = new CellMoldInfo(true, newListCell[4][1].position, skin: 4);
        newListCell[4][2] = new CellMoldInfo(true, newListCell[4][2].position, skin: 0);

        boardInfo._cellMoldInfo = newListCell;
        Board.instance._BoardInfo = boardInfo;
        Board.instance.UpdateCounter();


        //// CREATE SHAPE
        ShapeInfo tmpShape1 = new ShapeInfo();
        ShapeInfo tmpShape2 = new ShapeInfo();
        ShapeInfo tmpShape3 = new ShapeInfo();

        List<CellInfo> newListCellInfo = new List<CellInfo>();
        CellInfo newCellInfo = new CellInfo(new Vector2(1, 0), 0);
        newListCellInfo.Add(newCellInfo);
        tmpShape1.SetShapeInfo(newListCellInfo, true, 0, 0);

        // Shape2 is the only shape here given more than one cell, and the rotate tutorial's hand
        // animation points at it.
        newListCellInfo = new List<CellInfo>();
        newCellInfo = new CellInfo(new Vector2(1, 1), 1);
        newListCellInfo.Add(newCellInfo);
        newCellInfo = new CellInfo(new Vector2(1, 0), 3);
        newListCellInfo.Add(newCellInfo);
        newCellInfo = new CellInfo(new Vector2(0, 0), 3);
        newListCellInfo.Add(newCellInfo);
        tmpShape2.SetShapeInfo(newListCellInfo, false, 1, 90);

        newListCellInfo = new List<CellInfo>();
        tmpShape3.SetShapeInfo(newListCellInfo, true, 2, 0);

        SpawnManager.instance.DrawShapePrefab(tmpShape1, tmpShape2, tmpShape3);


        StartCoroutine(this.WaitForShapeMoveToMold());
    }

    /// <summary>
    /// Waits until no tween with id "shape1" is running. If no such tween exists, it continues at
    /// once. It then starts the hand hint for whichever tutorial canvas is present.
    /// </summary>
    public IEnumerator WaitForShapeMoveToMold()
    {
        Debug.Log("StartWait");
        yield return new WaitUntil(() => !DOTween.IsTweening("shape1"));
        Debug.Log("EndWait");

        if (CanvasTutorial1.instance)
        {
            DrawHand();
            // Points the hand from Shape1 toward cell [2][2] of the tutorial board.
            PlayLoopAnimationMove(hand, SpawnManager.instance.Shape1.transform.position, Board.instance.cellsMold[2][2].transform.position);
        }

        if (CanvasTutorial2.instance)
        {
            DrawHand();
            // Points the hand from Shape1 toward the magic hat button.
            PlayLoopAnimationMove(hand, SpawnManager.instance.Shape1.transform.position, CanvasTutorial2.instance.buttonMagicHat.transform.position);
        }

        if (CanvasTutorialRotate.instance)
        {
            DrawHand();
            // Uses the tap animation on Shape2 instead of a drag.
            PlayLoopAnimationChangeSprite(hand, SpawnManager.instance.Shape2.transform.position);
        }
    }

    public void DrawHand()
    {
        // Destroys any earlier hand first, so only one exists at a time.
        DestroyHand();
        var go = Resources.Load<GameObject>("Prefab/Hand");
        hand = Instantiate(go, new Vector3(0, 0, 0), Quaternion.identity);
        hand.transform.position = new Vector3(0, 0, -9);

        var childObject = hand.transform.GetChild(0).gameObject;
        // The hand's sprite starts with zero alpha, and the fade tweens in the loop animations
        // bring it in.
        SpriteHelper.SetColor(childObject, new Color(255, 255, 255, 0));
    }

    public void DestroyHand()
    {
        if (hand != null)
        {
            Destroy(hand);
            hand = null;
        }
    }

    public void PlayLoopAnimationMove(GameObject obj, Vector3 startValue, Vector3 endValue)
    {
        var sequence = DOTween.Sequence();
        // When the given object is null, a new hand is created and animated instead.
        if (obj == null)
        {
            DrawHand();
            obj = hand;
        }
        var childObject = obj.transform.GetChild(0).gameObject;
        // Both end points are pinned to z -9, the same depth DrawHand uses.
        startValue.z = -9;
        endValue.z = -9;

        obj.transform.position = startValue;
        // One loop: 1 second fade-in, 1.5 second move, 0.5 second fade-out, or 3 seconds in total.
        // OutCirc is applied across the whole sequence timeline.
        var hand_show_anim = childObject.GetComponent<SpriteRenderer>().DOFade(1, 1);
        sequence.Append(hand_show_anim);
        var move_to_mold_anim = obj.transform.DOMove(endValue, 1.5f);
        sequence.Append(move_to_mold_anim);
        var hand_hide_anim = childObject.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        sequence.Append(hand_hide_anim);
        sequence.SetEase(Ease.OutCirc);
        // A loop count of -1 repeats it without end. The id "hand_anim" lets other code stop it
        // through DOTween by id.
        sequence.SetLoops(-1, LoopType.Restart);
        sequence.SetId("hand_anim");
    }

    public void PlayLoopAnimationChangeSprite(GameObject obj, Vector3 startValue)
    {
        var sequence = DOTween.Sequence();

        // Unlike PlayLoopAnimationMove, this does not check obj for null.
        var childObject = obj.transform.GetChild(0).gameObject;
        var spriteHand = Resources.Load<Sprite>("Textures/MakeTen/Hand/TENXV2_Hand");
        var spriteHandHover = Resources.Load<Sprite>("Textures/MakeTen/Hand/TENXV2_HandHover");
        bool isHover = false;

        startValue.z = -9;

        obj.transform.position = startValue;
        childObject.GetComponent<SpriteRenderer>().sprite = spriteHand;
        var hand_show_anim = childObject.GetComponent<SpriteRenderer>().DOFade(1, 1);
        sequence.Append(hand_show_anim);
        // Moving to its current x makes this a stationary 0.5 second beat, repeated 3 times for
        // 1.5 seconds in all.
        var move_to_mold_anim = obj.transform.DOMoveX(obj.transform.position.x, 0.5f)
            .SetLoops(3, LoopType.Restart)
            .SetEase(Ease.Linear);
        move_to_mold_anim
            .OnStepComplete(() =>
            {
                // The flag starts false, so the three beats set the plain, hover and plain sprites
                // in turn. OnComplete resets the flag so every outer loop starts the same way.
                if (!isHover)
                {
                    childObject.GetComponent<SpriteRenderer>().sprite = spriteHand;
                }
                else
                {
                    childObject.GetComponent<SpriteRenderer>().sprite = spriteHandHover;
                }
                isHover = !isHover;
            })
            .OnComplete(() =>
            {
                isHover = false;
            });
        sequence.Append(move_to_mold_anim);
        var hand_hide_anim = childObject.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        sequence.Append(hand_hide_anim);
        sequence.SetEase(Ease.OutCirc);
        // Endless loop with the same id, so one Kill by "hand_anim" stops either hand animation.
        sequence.SetLoops(-1, LoopType.Restart);
        sequence.SetId("hand_anim");
    }

    public TextMesh InstantiateFlyingText(Vector3 pos, string value)
    {
        // z -8 places the text one unit behind the hand's z of -9.
        pos.z = -8;
        var flyingText = Resources.Load<GameObject>("Prefabs/FlyingTextTutorial");
        // Parented under this controller's transform.
        var flyingTextSpawn = Instantiate(flyingText, pos, Quaternion.identity, transform).GetComponent<TextMesh>();
        flyingTextSpawn.text = value;
        return flyingTextSpawn;
    }

    public ButtonTutorial InstantiateButtonGotIt(Vector3 pos)
    {
        var button = Resources.Load<GameObject>("Prefabs/Button_GotIt");
        var buttonTutorial = Instantiate(button, pos, Quaternion.identity, transform).GetComponent<ButtonTutorial>();
        return buttonTutorial;
    }

    /// <summary>
    /// Creates a thin strip over one board column (isCol true) or one row. It is nudged 0.3 along
    /// its long axis and stretched to cover the board.
    /// </summary>
    public GameObject InstantiateOverlay(Vector3 pos, bool isCol)
    {
        var localScale = Board.instance.transform.localScale;
        if (isCol)
        {
            pos.y += 0.3f;
        }
        else
        {
            pos.x += 0.3f;
        }
        var overlay = Resources.Load<GameObject>("Prefabs/TutorialOverlay");
        if (CanvasTutorial2.instance)
        {
            // Only in the second tutorial is the overlay moved to z -2.
            pos.z = -2;
        }
        var overlaySpawn = Instantiate(overlay, pos, Quaternion.identity, transform);

        if (isCol)
        {
            // With a board scale of 1 and a 5 by 3 board, a column strip is 0.4 wide and 1 × (3 +
            // 0.7) + 0.15 = 3.85 tall, while a row strip (else branch) is 5.85 wide.
            overlaySpawn.transform.localScale = new Vector3(0.4f, localScale.y * (Board.instance.boardSize.y + 0.7f) + 0.15f, 1);
        }
        else
        {
            overlaySpawn.transform.localScale = new Vector3(localScale.x * (Board.instance.boardSize.x + 0.7f) + 0.15f, 0.4f, 1);
        }
        return overlaySpawn;
    }

    /// <summary>
    /// Same placement and sizing as InstantiateOverlay, but with a different prefab and without the
    /// z adjustment.
    /// </summary>
    public GameObject InstantiateOverlay1(Vector3 pos, bool isCol)
    {
        var localScale = Board.instance.transform.localScale;
        if (isCol)
        {
            pos.y += 0.3f;
        }
        else
        {
            pos.x += 0.3f;
        }
        var overlay = Resources.Load<GameObject>("Prefabs/TutorialOverlay1");
        var overlaySpawn = Instantiate(overlay, pos, Quaternion.identity, transform);

        if (isCol)
        {
            overlaySpawn.transform.localScale = new Vector3(0.4f, localScale.y * (Board.instance.boardSize.y + 0.7f) + 0.15f, 1);
        }
        else
        {
            overlaySpawn.transform.localScale = new Vector3(localScale.x * (Board.instance.boardSize.x + 0.7f) + 0.15f, 0.4f, 1);
        }
        return overlaySpawn;
    }
}
