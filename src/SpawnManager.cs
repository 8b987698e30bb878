/*
 * Spawns three shapes from one prefab under three molds, either with randomized cell counts or
 * from saved ShapeInfo data, slides them onto the molds with DOTween, and answers queries about
 * which shapes can still be used. Each DrawShapePrefab overload instantiates the shapes, fills
 * their cells and sets numOfShapeOnMold. It then starts ShapeMoveToMold and snaps the first shape
 * with at least two cells onto the board's first two mold cells, which sets
 * GameController.distanceOfCellWhenDrag. The tween callbacks lock touch and buttons while the
 * shapes move, then unlock them and place rotate hints when the shapes land. Shape1, Shape2 and
 * Shape3 are the shared state that every query reads, and most queries ignore a shape once its
 * filledOnBoard is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// Both Awake and Start assign this, so it refers to whichever SpawnManager ran either of them
    /// last.
    /// </summary>
    public static SpawnManager instance;
    public GameObject ShapePrefab;
    public GameObject Mold1, Mold2, Mold3;

    /// <summary>
    /// These are the current shapes on molds one to three. DrawShapePrefab replaces them, ClearMold
    /// destroys them, and the queries read them in the fixed order Shape1, Shape2, Shape3.
    /// </summary>
    public Shape Shape1;
    public Shape Shape2;
    public Shape Shape3;
    /// <summary>
    /// Counts the shapes still waiting on the molds. The random draws set it to 3, while the saved
    /// draw counts only shapes whose info is not filled on the board.
    /// </summary>
    public int numOfShapeOnMold;
    /// <summary>
    /// Holds the cell counts for Shape1, Shape2 and Shape3 at indexes 0, 1 and 2, and is rebuilt by
    /// GenerateListShapeCount before each random draw.
    /// </summary>
    List<int> listShapeCount;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        instance = this;
    }

    #region Instatiate Shape

    /// <summary>
    /// Random draw whose touch and button locking follows the parameterless ShapeMoveToMold.
    /// </summary>
    public void DrawShapePrefab()
    {
        var Mold1BetterPos = Mold1.transform.position;
        var Mold2BetterPos = Mold2.transform.position;
        var Mold3BetterPos = Mold3.transform.position;

        // Each shape spawns 1% of the screen width in pixels to the right of its mold, added
        // straight to world x; on a 1080-pixel-wide screen the offset is 10.8 units.
        // ShapeMoveToMold then slides the shapes onto the mold positions.
        Mold1BetterPos.x += 1f * Screen.width / 100f;
        Mold2BetterPos.x += 1f * Screen.width / 100f;
        Mold3BetterPos.x += 1f * Screen.width / 100f;

        // Each shape is parented to its mold, so DeleteChildObject on that mold also destroys the
        // shape.
        Shape1 = Instantiate(ShapePrefab, Mold1BetterPos, Quaternion.identity, Mold1.transform).GetComponent<Shape>();
        Shape2 = Instantiate(ShapePrefab, Mold2BetterPos, Quaternion.identity, Mold2.transform).GetComponent<Shape>();
        Shape3 = Instantiate(ShapePrefab, Mold3BetterPos, Quaternion.identity, Mold3.transform).GetComponent<Shape>();


        // GenerateListShapeCount calls RandomCellCount on the shapes, so it can only run once all
        // three exist. The index written to each shape is what GetAnyShapeOnMold maps back to a
        // mold.
        GenerateListShapeCount();
        Shape1.index = 0;
        Shape1.DrawCells(listShapeCount[0]);
        Shape2.index = 1;
        Shape2.DrawCells(listShapeCount[1]);
        Shape3.index = 2;
        Shape3.DrawCells(listShapeCount[2]);

        
        //Avoid Random Shape block all board
        if(Shape1.cells.Where(cell => cell.value == 0).Count() == Shape1.cells.Count)
        {
            if(Shape2.cells.Where(cell => cell.value == 0).Count() == Shape2.cells.Count)
            {
                if (Shape3.cells.Where(cell => cell.value == 0).Count() == Shape3.cells.Count)
                {
                    // This is reached only when every cell of all three shapes has value 0.
                    // Random.Range with int bounds excludes its upper bound, so it picks indexes 0
                    // to 5 and gives each Shape3 cell a value from 1 to 6.
                    List<int> list = new List<int>{
                        1,2,3,4,5,6
                    };
                    foreach (var cell in Shape3.cells)
                    {
                        cell.value = list[UnityEngine.Random.Range(0, list.Count)];
                        // The sprite is read from the current skin at the new value, so the skin's
                        // sprite array needs an entry at every index up to 6.
                        SpriteHelper.ChangeSprite(cell.gameObject, SkinManager.instance.GetCurrentSkin()[cell.value]);
                    }
                    // in case of 4 cells at One,Two, 
                    if (Shape3.cells.Count == 4) Shape3.ClearDeathBlocks();
                }
            }
        }

        // Set to 3 here regardless of the shapes, unlike the saved draw, which counts only
        // unfilled shapes.
        numOfShapeOnMold = 3;
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        ShapeMoveToMold();

        // The first shape with at least two cells, checked in the order Shape1, Shape2, Shape3, is
        // snapped onto board mold cells [0][0] and [0][1] to measure the drag spacing. If all
        // three shapes have a single cell, distanceOfCellWhenDrag keeps its previous value.
        if (Shape1.cells.Count >= 2)
        {
            var listCells = Shape1.cells;

            listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
            listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;

            // The distance is read from localPosition after the snap. Reading it after
            // SetPositionAllCellWithoutRandom would measure the rearranged layout instead.
            GameController.instance.distanceOfCellWhenDrag = Shape1.Vector2Distance(listCells[0].transform.localPosition,
                listCells[1].transform.localPosition);

            Shape1.SetPositionAllCellWithoutRandom();
        }
        else if (Shape2.cells.Count >= 2)
        {
            var listCells = Shape2.cells;

            listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
            listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;

            GameController.instance.distanceOfCellWhenDrag = Shape2.Vector2Distance(listCells[0].transform.localPosition,
                listCells[1].transform.localPosition);

            Shape2.SetPositionAllCellWithoutRandom();
        }
        else if (Shape3.cells.Count >= 2)
        {
            var listCells = Shape3.cells;

            listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
            listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;

            GameController.instance.distanceOfCellWhenDrag = Shape3.Vector2Distance(listCells[0].transform.localPosition,
                listCells[1].transform.localPosition);

            Shape3.SetPositionAllCellWithoutRandom();
        }
    }

    /// <summary>
    /// Same random draw as the parameterless overload, except that canShowNoti is passed on to
    /// ShapeMoveToMold, which changes how buttons and touch are unlocked.
    /// </summary>
    public void DrawShapePrefab(bool canShowNoti)
    {
       
        var Mold1BetterPos = Mold1.transform.position;
        var Mold2BetterPos = Mold2.transform.position;
        var Mold3BetterPos = Mold3.transform.position;

        Mold1BetterPos.x += 1f * Screen.width / 100f;
        Mold2BetterPos.x += 1f * Screen.width / 100f;
        Mold3BetterPos.x += 1f * Screen.width / 100f;

        Shape1 = Instantiate(ShapePrefab, Mold1BetterPos, Quaternion.identity, Mold1.transform).GetComponent<Shape>();
        Shape2 = Instantiate(ShapePrefab, Mold2BetterPos, Quaternion.identity, Mold2.transform).GetComponent<Shape>();
        Shape3 = Instantiate(ShapePrefab, Mold3BetterPos, Quaternion.identity, Mold3.transform).GetComponent<Shape>();

        GenerateListShapeCount();
        Shape1.index = 0;
        Shape1.DrawCells(listShapeCount[0]);
        Shape2.index = 1;
        Shape2.DrawCells(listShapeCount[1]);
        Shape3.index = 2;
        Shape3.DrawCells(listShapeCount[2]);

        //Avoid Random Shape block all board
                if(Shape1.cells.Where(cell => cell.value == 0).Count() == Shape1.cells.Count)
                {
                    if(Shape2.cells.Where(cell => cell.value == 0).Count() == Shape2.cells.Count)
                    {
                        if (Shape3.cells.Where(cell => cell.value == 0).Count() == Shape3.cells.Count)
                        {
                            List<int> list = new List<int>{
                                1,2,3,4,5,6
                            };
                            foreach (var cell in Shape3.cells)
                            {
                                cell.value = list[UnityEngine.Random.Range(0, list.Count)];
                                SpriteHelper.ChangeSprite(cell.gameObject, SkinManager.instance.GetCurrentSkin()[cell.value]);
                            }
                            // in case of 4 cells at One,Two, 
                            if (Shape3.cells.Count == 4) Shape3.ClearDeathBlocks();
                        }
                    }
                }

        numOfShapeOnMold = 3;
        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        ShapeMoveToMold(canShowNoti);

        if (Shape1.cells.Count >= 2)
        {
            var listCells = Shape1.cells;

            listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
            listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;
            

            GameController.instance.distanceOfCellWhenDrag = Shape1.Vector2Distance(listCells[0].transform.localPosition,
                listCells[1].transform.localPosition);

            Shape1.SetPositionAllCellWithoutRandom();
        }
        else if (Shape2.cells.Count >= 2)
        {
            var listCells = Shape2.cells;

            listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
            listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;


            GameController.instance.distanceOfCellWhenDrag = Shape2.Vector2Distance(listCells[0].transform.localPosition,
                listCells[1].transform.localPosition);

            Shape2.SetPositionAllCellWithoutRandom();
        }
        else if (Shape3.cells.Count >= 2)
        {
            var listCells = Shape3.cells;

            listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
            listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;


            GameController.instance.distanceOfCellWhenDrag = Shape3.Vector2Distance(listCells[0].transform.localPosition,
                listCells[1].transform.localPosition);

            Shape3.SetPositionAllCellWithoutRandom();
        }
    }

    /// <summary>
    /// Rerolls all three counts until fewer than three shapes have three or more cells and fewer
    /// than two have exactly four. For example, 3, 4, 4 gives three large shapes and two four-cell
    /// ones and is rerolled, while 1, 4, 3 gives two and one and is kept. Shape1 to Shape3 must
    /// already be assigned.
    /// </summary>
    public void GenerateListShapeCount()
    {
        this.listShapeCount = new List<int>();
        int numOfShapeOver2Cells = 0, numOfShape4Cells = 0;

        // Handle cruel random
        do
        {
            numOfShapeOver2Cells    = 0;
            numOfShape4Cells    = 0;
            this.listShapeCount = new List<int>();
            this.listShapeCount.Add(Shape1.RandomCellCount());
            this.listShapeCount.Add(Shape2.RandomCellCount());
            this.listShapeCount.Add(Shape3.RandomCellCount());
            foreach (var item in this.listShapeCount)
            {
                if(item >= 3 )
                    numOfShapeOver2Cells++;
                if(item == 4)
                    numOfShape4Cells++;
            }
        } while (numOfShapeOver2Cells >= 3 || numOfShape4Cells >= 2);
    }

    /// <summary>
    /// Forwards SetScaleCell to all three shapes, so all three fields must be assigned.
    /// </summary>
    public void SetScaleCellOnShape()
    {
        Shape1.SetScaleCell();
        Shape2.SetScaleCell();
        Shape3.SetScaleCell();
    }

    /// <summary>
    /// Restore path that rebuilds three shapes from saved info; no cell values are rerolled and
    /// there is no all-zero check.
    /// </summary>
    public void DrawShapePrefab(ShapeInfo shapeInfo1, ShapeInfo shapeInfo2, ShapeInfo shapeInfo3)
    {
        // Starts at zero and gains one for each ShapeInfo not filled on the board; if only
        // shapeInfo1 is filled, the result is 2. A filled shape still spawns and slides in, but
        // its dragging is disabled.
        numOfShapeOnMold = 0;
        var Mold1BetterPos = Mold1.transform.position;
        var Mold2BetterPos = Mold2.transform.position;
        var Mold3BetterPos = Mold3.transform.position;

        Mold1BetterPos.x += 1f * Screen.width / 100f;
        Mold2BetterPos.x += 1f * Screen.width / 100f;
        Mold3BetterPos.x += 1f * Screen.width / 100f;

        Shape1 = Instantiate(ShapePrefab, Mold1BetterPos, Quaternion.identity, Mold1.transform).GetComponent<Shape>();
        Shape2 = Instantiate(ShapePrefab, Mold2BetterPos, Quaternion.identity, Mold2.transform).GetComponent<Shape>();
        Shape3 = Instantiate(ShapePrefab, Mold3BetterPos, Quaternion.identity, Mold3.transform).GetComponent<Shape>();

        // Each ShapeInfo is attached before DrawSavedCells runs on that shape. index is not
        // written here, so GetAnyShapeOnMold uses whatever index the shape already holds.
        Shape1._ShapeInfo = shapeInfo1;
        Shape2._ShapeInfo = shapeInfo2;
        Shape3._ShapeInfo = shapeInfo3;

        Shape1.DrawSavedCells();
        Shape2.DrawSavedCells();
        Shape3.DrawSavedCells();

        if (shapeInfo1.filledOnBoard == false)
        {
            numOfShapeOnMold++;
        }
        else
        {
            Shape1.GetComponent<ShapeBehavior>().DisableDrag();
        }
        if (shapeInfo2.filledOnBoard == false)
        {
            numOfShapeOnMold++;
        }
        else
        {
            Shape2.GetComponent<ShapeBehavior>().DisableDrag();
        }
        if (shapeInfo3.filledOnBoard == false)
        {
            numOfShapeOnMold++;
        }
        else
        {
            Shape3.GetComponent<ShapeBehavior>().DisableDrag();
        }

        AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
        ShapeMoveToMold();

        // Any exception during the snap and measurement is caught and only logged, so the restore
        // carries on. In that case the rest of the branch is skipped and distanceOfCellWhenDrag
        // may keep its old value.
        try
        {
            if (Shape1.cells.Count >= 2)
            {
                var listCells = Shape1.cells;

                listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
                listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;

                GameController.instance.distanceOfCellWhenDrag = Shape1.Vector2Distance(listCells[0].transform.localPosition,
                    listCells[1].transform.localPosition);

                Shape1.SetPositionAllCellWithoutRandom();
            }
            else if (Shape2.cells.Count >= 2)
            {
                var listCells = Shape2.cells;

                listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
                listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;

                GameController.instance.distanceOfCellWhenDrag = Shape2.Vector2Distance(listCells[0].transform.localPosition,
                    listCells[1].transform.localPosition);

                Shape2.SetPositionAllCellWithoutRandom();
            }
            else if (Shape3.cells.Count >= 2)
            {
                var listCells = Shape3.cells;

                listCells[0].transform.position = Board.instance.cellsMold[0][0].transform.position;
                listCells[1].transform.position = Board.instance.cellsMold[0][1].transform.position;

                GameController.instance.distanceOfCellWhenDrag = Shape3.Vector2Distance(listCells[0].transform.localPosition,
                    listCells[1].transform.localPosition);

                Shape3.SetPositionAllCellWithoutRandom();
            }
        }
        catch (Exception) { 
            Debug.Log("Error");  
        }
    }

    #endregion

    /// <summary>
    /// Slides all three shapes onto their molds over 0.25 s, and Shape1's tween gets the id
    /// "shape1" so DOTween can address it by that id. Only Shape3's tween carries callbacks;
    /// because all durations match, its start and end line up with the other two.
    /// </summary>
    public void ShapeMoveToMold()
    {
        //ShapeMove
        Shape1.transform.DOMove(Mold1.transform.position, 0.25f)
             .SetId("shape1");
        Shape2.transform.DOMove(Mold2.transform.position, 0.25f);
        Shape3.transform.DOMove(Mold3.transform.position, 0.25f)
         .OnStart(() =>
         {
             // Touch, and buttons when the canvas exists, are locked for the length of the slide.
             GameController.instance.DisableTouch();
             if (CanvasMainGame.instance)
             {
                  CanvasMainGame.instance.DisableButtonInteraction();
             }
         })
         .OnComplete(() =>
         {
             // Outside tutorial mode, touch and buttons come back only when IsGameCanContinue is
             // true; otherwise they stay locked from OnStart.
             if (!GameController.instance.tutorialMode)
             {
                 if (GameController.instance.IsGameCanContinue())
                 {
                     if (CanvasMainGame.instance)
                     {
                          CanvasMainGame.instance.EnableButtonInteraction();
                     }
                     GameController.instance.EnableTouch();
                 }
                 if (GameController.instance.isRotateMode)
                 {
                     var listShapeCanRotate = GetShapeCanRotate();
                     // GetShapeCanRotate returns null rather than an empty list when no unfilled
                     // shape has more than one cell. The wait flag is then raised and the callback
                     // ends.
                     if (listShapeCanRotate == null)
                     {
                        
                         GameController.instance.isWaitingForNextHint = true;
                         return;
                     }
                     foreach (var shapeCanRotate in listShapeCanRotate)
                     {
                         ShowHint(shapeCanRotate, shapeCanRotate.cells.Count);
                     }
                 }
             }
             else
             {      
                // In tutorial mode, touch returns without any game-state check, buttons stay as
                // OnStart left them, and only Shape2 can get a rotate hint.
                GameController.instance.EnableTouch();         
                if (GameController.instance.isRotateMode)
                {
                    ShowHint(Shape2, Shape2.cells.Count);
                }
             }
         });

    }

    /// <summary>
    /// In this variant, buttons are locked and unlocked only when canShowNoti is false. It calls
    /// CheckGameCanContinue instead of gating on IsGameCanContinue, and touch is re-enabled at the
    /// end on every path.
    /// </summary>
    public void ShapeMoveToMold(bool canShowNoti)
    {
        //ShapeMove
        Shape1.transform.DOMove(Mold1.transform.position, 0.25f)
               .SetId("shape1");
        Shape2.transform.DOMove(Mold2.transform.position, 0.25f);
        Shape3.transform.DOMove(Mold3.transform.position, 0.25f)
         .OnStart(() =>
         {
             GameController.instance.DisableTouch();
             if (CanvasMainGame.instance && !canShowNoti)
             {
                  CanvasMainGame.instance.DisableButtonInteraction();
             }
         })
         .OnComplete(() =>
         {
             if (!GameController.instance.tutorialMode)
             {
                 GameController.instance.CheckGameCanContinue();
                 //check if not game over -> show auto-hint rotate
                 if (GameController.instance.isRotateMode)
                 {
                     var listShapeCanRotate = GetShapeCanRotate();
                     // A null list raises isWaitingForNextHint, but unlike the parameterless
                     // version, execution continues to the unlocking below.
                     if (listShapeCanRotate == null)
                     {
                        
                         GameController.instance.isWaitingForNextHint = true;
                     }
                     else
                     {
                         foreach (var shapeCanRotate in listShapeCanRotate)
                         {
                             ShowHint(shapeCanRotate, shapeCanRotate.cells.Count);
                         }
                     }
                 }
             }
             else
             {
                 if (GameController.instance.isRotateMode)
                 {
                     ShowHint(Shape2, Shape2.cells.Count);
                 }
             }

            if (CanvasMainGame.instance && !canShowNoti) 
            {
                CanvasMainGame.instance.EnableButtonInteraction(); 
            }

            GameController.instance.EnableTouch();
        });

    }

    /// <summary>
    /// Places one rotate hint at the shape's position as a child of this manager, skipping shapes
    /// with one cell or already filled on the board. The prefab is loaded from Resources on every
    /// call.
    /// </summary>
    public void ShowHint(Shape shape, int count)
    {
        if (count <= 1 || shape.filledOnBoard)
        {
            return;
        }

        var hintPrefab = Resources.Load<GameObject>("Prefabs/hint_rotate_object");
        Instantiate(hintPrefab, shape.transform.position, Quaternion.identity, this.gameObject.transform);
    }

    public void ClearHintRotate()
    {
        // This matches the name Unity gives each instance of the hint prefab, which is the prefab
        // name followed by (Clone).
        DeleteChildObject(this.gameObject, "hint_rotate_object(Clone)");
    }

    //Clear mold to avoid bug when draw new shape on mold
    public void ClearMold()
    {
        // Destroy is deferred to the end of the frame, so mold childCount and the shape fields
        // still see the old objects until then. The null checks below use Unity's overloaded
        // comparison, which is also true for a destroyed object. Destroying the shape fields
        // directly also reaches a shape that is no longer under its mold.
        DeleteChildObject(Mold1);
        DeleteChildObject(Mold2);
        DeleteChildObject(Mold3);

        //Destroy cells of shape
        if (Shape1 != null)
        {
            Destroy(Shape1.gameObject);
        }
        if (Shape2 != null)
        {
            Destroy(Shape2.gameObject);
        }
        if (Shape3 != null)
        {
            Destroy(Shape3.gameObject);
        }
    }

    //Delete all child object of parent
    public void DeleteChildObject(GameObject parent)
    {
        // GetComponentsInChildren includes the parent's own Transform and, by default, only active
        // objects. IsChildOf is true for the parent itself, so the parent survives while every
        // active descendant is destroyed.
        var allChild = parent.GetComponentsInChildren<Transform>();
        foreach (var child in allChild)
        {
            if (!parent.transform.IsChildOf(child.transform))
            {
                Destroy(child.gameObject);
            }            
        }
    }

    /// <summary>
    /// Same walk, but only descendants at any depth whose name matches exactly are destroyed.
    /// </summary>
    public void DeleteChildObject(GameObject parent, string name)
    {
        var allChild = parent.GetComponentsInChildren<Transform>();
        foreach (var child in allChild)
        {
            if (!parent.transform.IsChildOf(child.transform))
            {
                if(child.name == name) Destroy(child.gameObject);
            }            
        }
    }

    //kiểm tra khi click lên mold
    public bool IsMoldClear(int idx) //index of mold
    {
        // For mold 1, 2 or 3, returns true only when the other two molds have no direct children;
        // any other idx returns false. Objects passed to Destroy this frame still count as
        // children.
        bool res = false;
        switch (idx)
        {
            case 1:
                {
                    if (Mold2.transform.childCount == 0 && Mold3.transform.childCount == 0)
                    {
                        Debug.Log("Case1");
                        res = true;
                    }
                }
                break;
            case 2:
                {
                    if (Mold1.transform.childCount == 0 && Mold3.transform.childCount == 0)
                    {
                        Debug.Log("Case2");
                        res = true;
                    }
                }
                break;
            case 3:
                {
                    if (Mold1.transform.childCount == 0 && Mold2.transform.childCount == 0)
                    {
                        Debug.Log("Case3");
                        res = true;
                    }
                }
                break;
            default:
                break;

        }

        return res;
    }

    /// <summary>
    /// The same local scale goes to all three molds, and it also scales the shapes parented under
    /// them.
    /// </summary>
    public void SetMoldScale(Vector3 scale)
    {
        Mold1.transform.localScale = scale;
        Mold2.transform.localScale = scale;
        Mold3.transform.localScale = scale;
    }

    /// <summary>
    /// Returns the mold holding the unfilled shape with the most cells, preferring the
    /// lowest-numbered shape on a tie; counts 2, 4, 4 pick Shape2, whose index 1 maps to Mold2. At
    /// least one shape must be unfilled, since Max throws on an empty list.
    /// </summary>
    public GameObject GetAnyShapeOnMold()
    {
        //getany shape by calc 
        List<Shape> listShapes = new List<Shape>();
        if (Shape1 != null && !Shape1.filledOnBoard)
        {
            listShapes.Add(Shape1);
        }
        if (Shape2 != null && !Shape2.filledOnBoard)
        {
            listShapes.Add(Shape2);
        }
        if (Shape3 != null && !Shape3.filledOnBoard)
        {
            listShapes.Add(Shape3);
        }

        int maxCellCount = listShapes.Max(shape => shape.cells.Count);

        Shape BigShape = listShapes.Where(s => s.cells.Count == maxCellCount).FirstOrDefault();

        switch (BigShape.index)
        {
            case 0:
                return Mold1.gameObject;
            case 1:
                return Mold2.gameObject;
            case 2:
                return Mold3.gameObject;
            default:
                return Mold1.gameObject;             
        }

    }

    /// <summary>
    /// Returns the ShapeBehavior of the first unfilled shape, in order Shape1 to Shape3, whose
    /// _isClicked is set, or null when there is none.
    /// </summary>
    public ShapeBehavior GetShapeOnDrag()
    {
        List<Shape> listShapes = new List<Shape>();
        if (Shape1 != null && !Shape1.filledOnBoard)
        {
            listShapes.Add(Shape1);
        }
        if (Shape2 != null && !Shape2.filledOnBoard)
        {
            listShapes.Add(Shape2);
        }
        if (Shape3 != null && !Shape3.filledOnBoard)
        {
            listShapes.Add(Shape3);
        }

        foreach (var shape in listShapes)
        {
            if (shape.GetComponent<ShapeBehavior>()._isClicked)
            {
               return shape.GetComponent<ShapeBehavior>();
            }
        }

        return null;
    }

    /// <summary>
    /// Lists the unfilled shapes with more than one cell, and returns null instead of an empty
    /// list, which callers test for.
    /// </summary>
    public List<Shape> GetShapeCanRotate()
    {
        List<Shape> listShapes = new List<Shape>();
        if (Shape1 != null && !Shape1.filledOnBoard && Shape1.cells.Count > 1)
        {
            listShapes.Add(Shape1);
        }
        if (Shape2 != null && !Shape2.filledOnBoard && Shape2.cells.Count > 1)
        {
            listShapes.Add(Shape2);
        }
        if (Shape3 != null && !Shape3.filledOnBoard && Shape3.cells.Count > 1)
        {
            listShapes.Add(Shape3);
        }

        return listShapes.Count == 0 ? null : listShapes;
        
    }

    /// <summary>
    /// Unlike GetShapeCanRotate, this returns an empty list, never null, when no shape is
    /// available.
    /// </summary>
    public List<Shape> GetListShapeAvailable()
    {
        List<Shape> listShapes = new List<Shape>();
        if (Shape1 != null && !Shape1.filledOnBoard)
        {
            listShapes.Add(Shape1);
        }
        if (Shape2 != null && !Shape2.filledOnBoard)
        {
            listShapes.Add(Shape2);
        }
        if (Shape3 != null && !Shape3.filledOnBoard)
        {
            listShapes.Add(Shape3);
        }    

        return listShapes;
    }

    /// <summary>
    /// When isHide is true, every cell sprite of the unfilled shapes moves to the Default sorting
    /// layer; otherwise it moves to GamePlay. Filled shapes are left unchanged, and each cell must
    /// carry a SpriteRenderer.
    /// </summary>
    public void SetSortingLayerAllAvailableShape(bool isHide)
    {
        if (isHide)
        {
                foreach (var shape in GetListShapeAvailable())
                {
                    foreach (var cell in shape.cells)
                    {
                        cell.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                    }
                }
        }
        else
        {
            foreach (var shape in GetListShapeAvailable())
            {
                foreach (var cell in shape.cells)
                {
                    cell.GetComponent<SpriteRenderer>().sortingLayerName = "GamePlay";
                }
            }
        }
    }


}
