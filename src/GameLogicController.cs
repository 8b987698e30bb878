/*
 * Holds the running game's score, move and game-over counts and the vibration setting, and ties
 * them to saving and the main canvas. Awake records whether a save file exists, and Start reads
 * the vibration preference and starts the board, the texts and touch input. Saving goes through
 * ProgressData, which keeps one GameState slot per mode, chosen by BoardLogic.isRotateMode.
 * Pausing saves that slot, or clears it while a game-over canvas is open. Quitting saves it, or
 * clears it when isPlaying is false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLogicController : MonoBehaviour
{
    public static GameLogicController instance;
    public GameObject hand;
    public int score;
    public int bestScore;
    public bool isPlaying;
    public bool isEnableTouch;
    public bool tutorialMode;
    public bool canCallEffect1000Score;
    public int numOfMove;
    public int gameover;
    public static string key_vibrate = "KEY_VIBRATE";
    public bool canVibrate = true;
    public bool hasGameState;

    private void Awake()
    {
        instance = this;
        LoadGameState();
    }

    private void OnApplicationQuit()
    {
        SaveGameState();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // While any of these canvases exists, the slot is emptied rather than saved, so the
            // board shown behind them is not stored.
            if (CanvasGameover.instance || CanvasGameoverAds.instance || CanvasGameoverAsk.instance)
                ClearGameState();
            else
            {
                // A block held mid-drag is put back at its default position first, so the snapshot
                // records it there rather than at its dragged position.
                if (BoardLogic.instance.draggingMode)
                {
                    BoardLogic.instance.SetCurrentBlockPositionToDefault();
                }
                SaveGameState();
            }
        }
    }

    private void Start()
    {
        instance = this;
        InitVibrate();
        StartGame();
        CanvasBackground.instance.previousScene = SceneManager.GetActiveScene().name;
    }

    public void SaveGameState()
    {
        // Saving while not playing empties the mode's slot, so this method never stores a game
        // whose isPlaying is false.
        if (!isPlaying)
        {
            ClearGameState();
            return;
        }
        ScoreManager.SaveBestScore(score);
        SaveCurrentProgress();
    }

    public void LoadGameState()
    {
        // Only the file's existence is checked, so hasGameState becomes true even when both mode
        // slots inside it were cleared to null.
        if (System.IO.File.Exists(ProgressData.savePath))
        {
            hasGameState = true;
        }
        else
        {
            hasGameState = false;
        }
    }

    /// <summary>
    /// Clears the current mode's slot and writes the file, so a finished game is not resumed.
    /// </summary>
    public void ClearGameState()
    {
        ProgressData progressData = ProgressData.GetProgressData();
        if (BoardLogic.instance.isRotateMode)
        {
            progressData.progressRotate = null;
        }
        else
        {
            progressData.progressNormal = null;
        }
        ProgressData.SaveGame();
    }

    public void SaveCurrentProgress()
    {
        ProgressData progressData = ProgressData.GetProgressData();

        // Nếu đang ở chế độ rotate
        // Thì lưu tiến trình rotate
        if (BoardLogic.instance.isRotateMode)
        {
            progressData.progressRotate = GameState.GetData();
        }
        // Nếu đang ở chế độ normal
        // Thì lưu tiến trình normal
        else
        {
            progressData.progressNormal = GameState.GetData();
        }

        ProgressData.SaveGame();
    }

    public GameState GetCurrentGameProgress()
    {
        ProgressData progressData = ProgressData.GetProgressData();

        // Nếu đang ở chế độ rotate
        // Load tiến trình chế độ rotate
        if (BoardLogic.instance.isRotateMode)
        {
            // Either slot can be null when nothing was saved for that mode or it was cleared, so
            // callers must handle null.
            return progressData.progressRotate;
        }
        // Nếu đang ở chế độ normal
        // Load tiến trình chế độ normal
        else
        {
            return progressData.progressNormal;
        }
    }

    public void InitVibrate()
    {
        // A missing key reads as 1, so vibration starts enabled on a first run.
        canVibrate = PlayerPrefs.GetInt(key_vibrate, 1) == 1;
    }

    public bool CheckCanVibrate()
    {
        return canVibrate;
    }

    public void SetCanVibrate(bool value)
    {
        canVibrate = value;
        PlayerPrefs.SetInt(key_vibrate, canVibrate ? 1 : 0);
    }

    public void CallVibrate()
    {
        if (canVibrate)
            VibrationManager.Vibrate(500);
    }

    /// <summary>
    /// Stores the same key as SetCanVibrate, but also logs vibration_on or vibration_off for the
    /// new state.
    /// </summary>
    public void ToggleVibrate()
    {
        canVibrate = !canVibrate;
        PlayerPrefs.SetInt(key_vibrate, canVibrate ? 1 : 0);
        FirebaseLogEvent.CallFirebaseLogEvent(canVibrate ? "vibration_on" : "vibration_off");
    }

    public void LoadSavedGameInfo()
    {
        // Copies from the shared GameState instance; if SetData has not filled it, this gives
        // isPlaying false and zero counts from a fresh GameState.
        GameState gameState = GameState.GetInstance();

        isPlaying = gameState.isPlaying;
        score = gameState.currentScore;
        numOfMove = gameState.currentNumOfMove;
        gameover = gameState.currentNumOfGameover;
    }

    public void InitGameInfo()
    {
        isPlaying = true;
        score = 0;
        gameover = 0;
        numOfMove = 0;
    }

    void StartGame()
    {
        GetBestScore();

        BoardLogic.instance.PlayGame();

        CanvasMainGame.instance.PlayEffectMagicHat();

        SetUpText();

        if (BoardLogic.instance.isRotateMode)
        {
            FirebaseLogEvent.CallFirebaseLogEvent("startgame_rotate");
        }
        else
        {
            FirebaseLogEvent.CallFirebaseLogEvent("startgame_normal");
        }

        BoardLogic.instance.EnableTouch();
    }

    /// <summary>
    /// The old slot is cleared and the counters zeroed before BoardLogic restarts, and the two
    /// texts are set here directly because SetUpText is not called.
    /// </summary>
    public void RestartGame()
    {
        // Clear tiến trình game đang chơi
        ClearGameState();

        // Khởi tạo lại các giá trị về số điểm, game over hoặc số nước đã đi
        InitGameInfo();

        // Bắt đầu lại game
        BoardLogic.instance.RestartGame();

        // Cập nhật giao diện 
        CanvasMainGame.instance.txtMagicHatQuantity.text = MagicHatManager.instance.GetNumOfMagicHat().ToString();
        CanvasMainGame.instance.txtScore.text = 0.ToString();
    }

    public void GetBestScore()
    {
        bestScore = ScoreManager.GetBestScore();
    }
    public void SetUpText()
    {
        // Reads the count straight from PlayerPrefs with MagicHatManager's default, while
        // RestartGame asks MagicHatManager for it.
        CanvasMainGame.instance.txtMagicHatQuantity.text = PlayerPrefs.GetInt(MagicHatManager.magicHatId, MagicHatManager.defaultValue).ToString();
        CanvasMainGame.instance.txtScore.text = score.ToString();
        CanvasMainGame.instance.txtBestScore.text = bestScore.ToString();
    }

    public void AddScore(int _score)
    {
        // Score rises one point at a time so every intermediate value is checked. For example,
        // with bestScore 50 and score 48, adding 5 reaches 50 on the second step and fires the
        // best-score particles once. With score 998, adding 5 passes 1000, which disables touch
        // and sets the effect flag.
        for (; _score > 0; --_score)
        {
            ++score;
            // nếu sau khi cộng score, số điểm hiện tại == số điểm best 
            // Bắn hạt rain bow
            if (score == bestScore && bestScore != 0)
            {
                CanvasMainGame.instance.CreateParticleBeatBestScore();
            }

            // Khi cộng đủ 1000 điểm
            // Disable tất cả các touch trên board
            // Để chờ show effect 1000
            if (score % 1000 == 0)
            {
                BoardLogic.instance.DisableTouch();
                canCallEffect1000Score = true;
            }
        }
    }

    public void UpdateBestScore()
    {
        // Only raises bestScore in memory; it is stored through ScoreManager.SaveBestScore in
        // SaveGameState.
        if (score > bestScore)
        {
            bestScore = score;
        }
    }

    public void UpdateUIScore(int _score)
    {
        CanvasMainGame.instance.txtScore.text = _score.ToString();

        // Compares the displayed texts rather than the fields, so both labels must hold plain
        // integers for int.Parse.
        if (int.Parse(CanvasMainGame.instance.txtScore.text) > int.Parse(CanvasMainGame.instance.txtBestScore.text))
        {
            CanvasMainGame.instance.txtBestScore.text = _score.ToString();
        }
    }

    /// <summary>
    /// Each call loads the prefab from Resources and spawns a fresh copy at the magic hat button,
    /// removed after 4 seconds.
    /// </summary>
    public void CreateParicleExplosion()
    {
        Vector2 buttonMagicHatPosition = CanvasMainGame.instance.buttonMagicHat.transform.position;
        GameObject particleExplosion = Resources.Load<GameObject>("Prefabs/particle_star_explosion");
        GameObject particleExplosionIns = Instantiate(particleExplosion, buttonMagicHatPosition, Quaternion.identity);
        Destroy(particleExplosionIns, 4f);
    }

}
