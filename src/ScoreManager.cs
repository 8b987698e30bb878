/*
 * Keeps the best score in PlayerPrefs under separate keys for normal and rotate mode. The active
 * mode comes from GameController when one exists, and otherwise from BoardLogic when a
 * GameLogicController exists.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
	public static string key_best_score = "key_best_score";
	public static string key_best_score_rotate = "key_best_score_rotate";

	/// <summary>
	/// Writes back the larger of score and the stored best for the active mode. For example, with
	/// 120 stored, a score of 95 keeps 120 and a score of 150 stores 150. With neither controller
	/// present, nothing is written.
	/// </summary>
	public static void SaveBestScore(int score)
	{
        int bestScore = GetBestScore();
		if (score > bestScore)
		{
			bestScore = score;
		}
		if (GameController.instance)
		{
            if (GameController.instance.isRotateMode)
            {
                PlayerPrefs.SetInt(key_best_score_rotate, bestScore);
            }
            else
            {
                PlayerPrefs.SetInt(key_best_score, bestScore);
            }
        }
        if (GameLogicController.instance)
		{
            if (BoardLogic.instance.isRotateMode)
            {
                PlayerPrefs.SetInt(key_best_score_rotate, bestScore);
            }
            else
            {
                PlayerPrefs.SetInt(key_best_score, bestScore);
            }
        }

    }

    public static int LoadBestScore()
    {
        return GetBestScore();
    }

	public static int GetBestScore()
	{
		if (GameController.instance)
		{
            if (GameController.instance.isRotateMode)
            {
                return PlayerPrefs.GetInt(key_best_score_rotate, 0);
            }
            else
            {
                return PlayerPrefs.GetInt(key_best_score, 0);
            }
        }
        else if (GameLogicController.instance)
		{
            if (BoardLogic.instance.isRotateMode)
            {
                return PlayerPrefs.GetInt(key_best_score_rotate, 0);
            }
            else
            {
                return PlayerPrefs.GetInt(key_best_score, 0);
            }
        }
        // Outside a game (Home) the higher best score of the two modes counts, as Home shows it.
        return Mathf.Max(GetBestScoreNonRotate(), GetBestScoreRotate());
    }

    /// <summary>
    /// Reads the normal-mode key directly, whichever controller is active, and gives 0 if nothing
    /// has been saved yet.
    /// </summary>
    public static int GetBestScoreNonRotate()
    {
        return PlayerPrefs.GetInt(key_best_score, 0);
    }

    public static int GetBestScoreRotate()
    {
        return PlayerPrefs.GetInt(key_best_score_rotate, 0);
    }
}
