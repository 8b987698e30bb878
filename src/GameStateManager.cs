/*
 * Saves and restores an unfinished game to one of two files under the persistent data path, chosen
 * by GameController.instance.isRotateMode. SaveGameState gathers the score, the three spawn shapes
 * and the board's cell molds from GameController, SpawnManager and Board into a SaveData and
 * writes it. It runs on quit and on pause. LoadGameState reads the same keys back into
 * currentScore, shape1 to shape3 and listOfCellMold, and returns the grid size. Awake must run
 * before either method, because the paths are built there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameStateManager : MonoBehaviour
{
    #region Declarations

    public static GameStateManager instance;
    /// <summary>
    /// Each mode has its own base name, so a rotate-mode game and a normal game are saved side by
    /// side without overwriting each other.
    /// </summary>
    public static string fileName = "TENXGAMEDATA";
    public static string fileNameRotateMode = "TENXGAMEDATAROTATE";
    private string filePath;
    private string filePathRotateMode;
    //Data Save
    public int currentScore;
    public ShapeInfo shape1;
    public ShapeInfo shape2;
    public ShapeInfo shape3;
    /// <summary>
    /// Outer list is the rows of the board and each inner list a row of slot snapshots, as written
    /// under tenx_cellsmold.
    /// </summary>
    public List<List<CellMoldInfo>> listOfCellMold;
    #endregion

    private void Awake()
    {
        // Paths join persistentDataPath with the base name and SaveData.extension.
        filePath = Path.Combine(Application.persistentDataPath, fileName + SaveData.extension);
        filePathRotateMode = Path.Combine(Application.persistentDataPath, fileNameRotateMode + SaveData.extension);
        instance = this;
    }
    private void Start()
    {
        instance = this;
    }
    #region Static Methods

    public Vector2 LoadGameState()
    {
        SaveData data = null;
        // The mode flag picks which file is read, so it must match the mode that wrote the save.
        if (GameController.instance.isRotateMode)
        {
            data = SaveData.Load(filePathRotateMode);
        }
        else
        {
            data = SaveData.Load(filePath);
        }
        
        // These key strings must match the ones written by SaveCurrentScore, SaveShape and
        // SaveCellMold.
        currentScore = data.GetValue<int>("tenx_current_score");
        ShapeInfo shapeInfo1 = data.GetValue<ShapeInfo>("tenx_shape_one");
        ShapeInfo shapeInfo2 = data.GetValue<ShapeInfo>("tenx_shape_two");
        ShapeInfo shapeInfo3 = data.GetValue<ShapeInfo>("tenx_shape_three");
        // Each shape is placed by its own index field, not by the key it was read from. A shape
        // read from tenx_shape_one with index 2 lands in shape3, and an index outside 0 to 2 is
        // dropped.
        AssignShape(shapeInfo1);
        AssignShape(shapeInfo2);
        AssignShape(shapeInfo3);
        listOfCellMold = data.GetValue<List<List<CellMoldInfo>>>("tenx_cellsmold");
        // Rows are the outer list's count and columns the first row's count, so an 8-row grid of
        // 10 slots returns (8, 10). The grid must have at least one row, or listOfCellMold[0]
        // throws.
        return new Vector2(listOfCellMold.Count(), listOfCellMold[0].Count());
    }

    public void AssignShape(ShapeInfo shapeInfo)
    {
        switch (shapeInfo.index)
        {
            case 0:
                shape1 = shapeInfo;
                break;
            case 1:
                shape2 = shapeInfo;
                break;
            case 2:
                shape3 = shapeInfo;
                break;
            default:
                break;
        }
    }

    public void SaveGameState()
    {
        // Nothing is saved or cleared when no GameController exists.
        if (GameController.instance)
        {
            // A game that is not in play leaves no save behind: the current mode's file and its
            // move count are cleared.
            if (!GameController.instance.isPlaying)
            {
                ClearGameState();
                return;
            }
            // In tutorial mode the method neither writes nor deletes.
            if (!GameController.instance.tutorialMode)
            {
                // Only a result of 1 from CheckGameState writes the save; any other result deletes
                // the current mode's file if it exists.
                if (GameController.instance.CheckGameState() == 1)
                {
                    SaveData data = null;
                    if (GameController.instance.isRotateMode)
                    {
                        // An existing file is loaded first, so any keys not rewritten below keep
                        // their stored values.
                        if (IsFileExisting(filePathRotateMode))
                        {
                            Debug.Log("IsFileExisting(filePathRotateMode) true");
                            data = SaveData.Load(filePathRotateMode);
                        }
                        else
                        {
                            Debug.Log("IsFileExisting(filePathRotateMode) false");
                            data = new SaveData(fileNameRotateMode);
                        }
                    }
                    else
                    {
                        if (IsFileExisting(filePath))
                        {
                            Debug.Log("IsFileExisting(filePath) true");
                            data = SaveData.Load(filePath);
                        }
                        else
                        {
                            Debug.Log("IsFileExisting(filePath) false");
                            data = new SaveData(fileName);
                        }
                    }
                    // The move count and best score are stored through GameController and
                    // ScoreManager, outside this SaveData.
                    GameController.instance.SaveNumOfMove();
                    Debug.Log(data.fileName);
                    SaveCurrentScore(data);
                    ScoreManager.SaveBestScore(GameController.instance.score);
                    SaveShape(data);
                    SaveCellMold(data);
                    // The entries set on data above are written out by this single Save call.
                    data.Save();
                }
                else
                {
                    // The parameterless overload checks the same mode-specific path that is then
                    // deleted.
                    if (IsFileExisting())
                    {
                        if (GameController.instance.isRotateMode)
                        {
                            File.Delete(filePathRotateMode);
                        }
                        else
                        {
                            File.Delete(filePath);
                        }
                    }
                }
            }
        }
    }

    public void SaveCellMold(SaveData data)
    {
        // Board converts its live molds into CellMoldInfo rows, the same shape LoadGameState reads
        // back.
        var cellsMold = Board.instance.ConvertCellsMoldToCellsMoldInfo();
        data["tenx_cellsmold"] = cellsMold;
    }

    public void SaveShape(SaveData data)
    {
        // Each key stores one SpawnManager shape's _ShapeInfo, whose index later routes it back
        // through AssignShape.
        data["tenx_shape_one"] = SpawnManager.instance.Shape1._ShapeInfo;
        data["tenx_shape_two"] = SpawnManager.instance.Shape2._ShapeInfo;
        data["tenx_shape_three"] = SpawnManager.instance.Shape3._ShapeInfo;
    }

    public void SaveCurrentScore(SaveData data)
    {
        if (data == null)
        {
            Debug.Log("Data null");
        }
        data["tenx_current_score"] = GameController.instance.score;
    }

    #endregion

    /// <summary>
    /// Chooses the path from the current mode, the same choice LoadGameState makes.
    /// </summary>
    public bool IsFileExisting()
    {
        if (GameController.instance.isRotateMode)
        {
            return File.Exists(filePathRotateMode);
        }
        else
        {
            return File.Exists(filePath);
        }
    }

    public bool IsFileExisting(string _filePath)
    {
        return File.Exists(_filePath);
    }

    public void ClearGameState()
    {
        // The move count is deleted even when no save file exists.
        GameController.instance.DeleteNumOfMove();
        if (GameController.instance.isRotateMode)
        {
            if (IsFileExisting(filePathRotateMode))
            {
                // The game-over counter for the mode is reset only when there is a save file to
                // delete.
                PlayerPrefs.SetInt(GameController.key_quantity_of_gameover_rotate, 0);
                File.Delete(filePathRotateMode);
            }
        }
        else
        {
            if (IsFileExisting(filePath))
            {
                PlayerPrefs.SetInt(GameController.key_quantity_of_gameover, 0);
                File.Delete(filePath);
            }
        }
    }

    /// <summary>
    /// Quitting in the middle of a game saves it, through the same rules as above.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveGameState();
    }

    void OnApplicationPause(bool pause)
    {
        // Saving when the app is paused covers platforms where a suspended app is ended without a
        // quit callback; resuming does nothing.
        if (pause)
        {
            SaveGameState();
        }
        else
        {
        }
    }
}
