/*
 * Lets the player drag a puzzle piece from its mold slot onto the board, drop it on the magic-hat
 * button to spend a hat, or tap it to rotate it in rotate mode. Unity's OnMouseDown, OnMouseDrag
 * and OnMouseUp callbacks drive this in turn. The press records an offset and lifts the piece, the
 * drag follows the pointer and asks Board for a shadow placement, and the release either starts
 * WaitForCellMovedToCellMold when Board.listCellShadow2 holds cells, or sends the piece back with
 * ShapeMoveBackToMold or SetPositionToDefault. The fields _isClicked, call1Time, offset and
 * _position carry state across the three callbacks. In tutorial scenes a placement also drives
 * guide-hand animations, a summing text display with a Got It button, and scene changes through
 * NextTutorial and CloseTutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class ShapeBehavior : MonoBehaviour
{
	public GameObject cellPrefab;

	/// <summary>
	/// Filled from SpawnManager.instance in Start. Mold1 to Mold3 give the slot a piece returns to,
	/// and numOfShapeOnMold counts the pieces not yet placed.
	/// </summary>
	public SpawnManager SM;

	public MagicHatManager magicHatManager;

	public AudioManager audioManager;
	
	public Board board;
	
	/// <summary>
	/// After Start this refers to the same object as GameController.instance, so the code below
	/// uses the two paths interchangeably.
	/// </summary>
	public GameController gameManager;
	/// <summary>
	/// Local position captured on press. In rotate mode OnMouseDrag compares it with the pointer
	/// minus offset to tell a tap from a drag.
	/// </summary>
	private Vector3 _position;
	/// <summary>
	/// True while the piece follows the pointer. Normal mode sets it on press. Rotate mode sets it
	/// only after the pointer moves past 0.1 units, so a plain tap leaves it false and OnMouseUp
	/// rotates instead.
	/// </summary>
	public bool _isClicked;
	/// <summary>
	/// Set only in the rotate tutorial, from rotationAngle on a tap. HandAnimation1 reads it to
	/// choose between pointing at a board cell and showing the tap animation.
	/// </summary>
	public bool isRotated ;

    public GameObject originalPos;

	/// <summary>
	/// Per-piece gate checked by all three mouse callbacks alongside the global isEnableTouch.
	/// DisableDrag clears it once the piece lands on the board.
	/// </summary>
	public bool canTouchBlock = true;

	/// <summary>
	/// World click point minus the piece's local position, taken on press and used by the
	/// rotate-mode movement test.
	/// </summary>
	public Vector3 offset;

	/// <summary>
	/// Makes the lift sound and lift tween of a rotate-mode drag run once per press. OnMouseUp
	/// resets it first thing.
	/// </summary>
	private bool call1Time = true;

	//Detect when user clicks the piece
	void OnMouseDown()
	{
		// A held right button stops handling, so only a primary-button press can pick up the
		// piece.
		if (Input.GetMouseButton(1)) return;
		if (!gameManager.isEnableTouch || !canTouchBlock)
		{
			return;
		}

		var thisShape = GetComponent<Shape>();
		Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition); 

		_position = gameObject.transform.localPosition;

		offset = clickPoint - _position;

		// In rotate mode the press does not lift the piece, because it may still turn out to be a
		// rotate tap. It only cancels pending hints, and OnMouseDrag does the lift once movement
		// is seen.
		if (GameController.instance.isRotateMode)
		{
			GameController.instance.isWaitingForNextHint = false;
			GameController.instance.ClearListHint();
		}
		else
		{
			AudioManager.instance.PlayAudioWoodPlace();
			_isClicked = true;
			thisShape.SetShapeScaleWhen(ShapeScale.Drag);
			// Lifts the piece to 1.5 world units above the pointer over 0.1 s. OnMouseDrag keeps
			// the same offset.
			gameObject.transform.DOMove(new Vector2(clickPoint.x, clickPoint.y + 1.5f), 0.1f);

			if (gameManager.tutorialMode)
			{
				GameController.instance.DestroyHand();
			}
			else
			{
				// Canvas buttons stay disabled for the drag. OnMouseUp re-enables them when the
				// piece is not placed.
				CanvasMainGame.instance.DisableButtonInteraction();
				CanvasMainGame.instance.DestroyHand();
			}
		}

	}

	void OnMouseDrag()
	{

		if(Input.GetMouseButton(1)) return;

		if (!GameController.instance.isEnableTouch || !canTouchBlock)
		{
			return;
		}
		if (GameController.instance.isRotateMode)
		{
			var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			var thisShape = GetComponent<Shape>();

			// Tap versus drag threshold. With _position (0,0), a pointer-minus-offset of
			// (0.05,0.05) gives about 0.07 and is still a tap. At (0.1,0.1) it gives about 0.14,
			// which exceeds 0.1 and starts the drag.
			if (Vector3.Distance(_position, mousePosition - offset) > 0.1f)
			{
				_isClicked = true;
				if (call1Time)
				{
					AudioManager.instance.PlayAudioWoodPlace();
					call1Time = false;
					gameObject.transform.DOMove(new Vector2(mousePosition.x, mousePosition.y + 1.5f), 0.1f);
				}
				thisShape.SetShapeScaleWhen(ShapeScale.Drag);
				

				if (gameManager.tutorialMode)
				{
					GameController.instance.DestroyHand();
				}
				else
				{
					CanvasMainGame.instance.DisableButtonInteraction();
					CanvasMainGame.instance.DestroyHand();
				}

			}
			else if (GameController.instance.tutorialMode)
			{
				GameController.instance.DestroyHand();

			}

			// Runs on every rotate-mode drag frame, whether or not the threshold was reached, so
			// hints stay cleared while the player holds the piece.
			GameController.instance.isWaitingForNextHint = false;
			GameController.instance.ClearListHint();
			SpawnManager.instance.ClearHintRotate();
		}



		// Runs every frame while the piece follows the pointer. It sets the position directly each
		// frame, again 1.5 units above the pointer.
		if (_isClicked)
		{
			if (GameController.instance.tutorialMode)
			{
				GameController.instance.DestroyHand();
			}
			else
			{
				CanvasMainGame.instance.DestroyHand();
			}
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			gameObject.transform.position = new Vector2(mousePosition.x, mousePosition.y + 1.5f);
			Shape thisShape = GetComponent<Shape>();
			// Board computes the shadow cells for the current position. Its listCellShadow2 is
			// what OnMouseUp checks to decide whether the drop is a placement.
			Board.instance.PutCellShadowOnBoard(thisShape);

			//Display Magic Hat letting user know they select that Magic theme
			if (GameController.instance.tutorialMode)
			{
				Vector3 GamePiecePos = thisShape.gameObject.transform.position;
				if (CanvasTutorial2.instance)
				{
					// Within 0.8 units of the tutorial hat button the piece switches to MagicHat
					// scale and glows. This happens only while the tutorial counter text reads
					// "1", and OnMouseUp sets it to "0" after the hat is used.
					if (Vector2.Distance(CanvasTutorial2.instance.buttonMagicHat.transform.position, GamePiecePos) <= 0.8f)
					{
						if(CanvasTutorial2.instance.textNumOfTutorial.text == "1")
						{
							thisShape.SetShapeScaleWhen(ShapeScale.MagicHat);
							thisShape.ShowLightHat();
						}
					}
					else
					{
						if (CanvasTutorial2.instance.textNumOfTutorial.text == "1")
						{
							thisShape.SetShapeScaleWhen(ShapeScale.Drag);
							thisShape.HideLightHat();
						}
					}
				}
			}
			else
			{
				Vector3 GamePiecePos = gameObject.transform.position;
				// With no hats left, the hover highlight is skipped for the whole frame. Position
				// and shadow were already updated above.
				if (MagicHatManager.instance.GetNumOfMagicHat() <= 0)
				{
					return;
				}

				if (Vector2.Distance(CanvasMainGame.instance.buttonMagicHat.transform.position, GamePiecePos) <= 0.8f)
				{
					thisShape.SetShapeScaleWhen(ShapeScale.MagicHat);
					thisShape.ShowLightHat();
				}
				else
				{
					thisShape.SetShapeScaleWhen(ShapeScale.Drag);
					thisShape.HideLightHat();
				}
			}


		}

	}

	void OnMouseUp()
	{
		// Reset before the early returns, so the next rotate-mode drag plays its lift again even
		// when this release is ignored.
		call1Time = true;
		if (Input.GetMouseButton(1)) return;

		if (!GameController.instance.isEnableTouch || !canTouchBlock)
		{
			return;
		}
		Shape thisShape = GetComponent<Shape>();
		thisShape.HideLightHat();
		if (GameController.instance.isRotateMode)
		{
			// Still false means the pointer never moved past the 0.1 threshold, so the release
			// counts as a tap and rotates the piece.
			if (!_isClicked)
			{

				thisShape.RotateShape();
				SpawnManager.instance.ClearHintRotate();

				if (gameManager.tutorialMode) {
					GameController.instance.DestroyHand();
				}
				else {
					CanvasMainGame.instance.DestroyHand();
				}

				// Single-cell pieces rotate silently in the main game. In the rotate tutorial, the
				// sound further down plays once for every tap.
				if (thisShape.cells.Count > 1 && !CanvasTutorialRotate.instance)
				{
					AudioManager.instance.PlayAudioButton1();
				}

				if (CanvasTutorialRotate.instance)
				{
					// Only an angle of exactly 90 counts as rotated. Any other angle, including
					// further taps past 90, clears the flag again.
					if (thisShape.rotationAngle == 90)
					{
						isRotated = true;
					}
					else
					{
						isRotated = false;
					}

					AudioManager.instance.PlayAudioButton1();
					GameController.instance.DestroyHand();
				}
			}
			// Every rotate-mode release, tap or drag, re-arms the hint wait at 60 in
			// GameController's own units.
			GameController.instance.isWaitingForNextHint = true;
			GameController.instance.timeToWaitForNextHint = 60;
		}
		Board.instance.HideRed();


		//Check if there is a placement then put the piece on board ( both logic and actual )  
		if (Board.instance.listCellShadow2 != null && Board.instance.listCellShadow2.Count > 0)
		{
			// The coroutine animates the cells onto the shadow positions and only then commits
			// them to the board. The move count and click sound happen right away, before the
			// animation ends.
			StartCoroutine(WaitForCellMovedToCellMold());
			
			GameController.instance.numOfMove += 1;
			
			AudioManager.instance.PlayAudioClick();
			
			_isClicked = false;
		}
		//else the user did not put the shape on board, check the MagicHat button  
		else
		{
			// Restores the buttons that OnMouseDown disabled, because this drop did not place the
			// piece.
			if (CanvasMainGame.instance)
			{
				CanvasMainGame.instance.EnableButtonInteraction();
			}
			//Here scenario player not place shape on board but click on someting instead 
			if (GameController.instance.tutorialMode)
			{
				if (CanvasTutorial2.instance)
				{
					Vector3 GamePiecePos = thisShape.gameObject.transform.position;
					// The tutorial drop radius is 1 while the hover glow uses 0.8. A drop at 0.9
					// units shows no glow but still uses the hat.
					if (Vector2.Distance(CanvasTutorial2.instance.buttonMagicHat.transform.position, GamePiecePos) <= 1)
					{
						if(CanvasTutorial2.instance.textNumOfTutorial.text == "1")
						{
							Board.instance.UseMagicHat(thisShape);
							GameController.instance.CreateParicleExplosionForTutorial();
							// Setting the counter to "0" ends the hat demo. Later drops on the
							// button take the else branch and snap back.
							CanvasTutorial2.instance.textNumOfTutorial.text = "0";
							ShapeMoveBackToMold(true);
							_isClicked = false;
						}else
						{
							thisShape.SetPositionToDefault();
							thisShape.SetShapeScaleWhen(ShapeScale.Initial);
							_isClicked = false;
						}
					}
					else
					{
						thisShape.SetPositionToDefault();
						thisShape.SetShapeScaleWhen(ShapeScale.Initial);
						_isClicked = false;
						if (CanvasTutorial2.instance)
						{
							// Invoke by method name with a 0.3 s delay replays the guide hand
							// after the snap-back.
							Invoke("HandAnimation",0.3f);
						}
					}
				}
				else
				{
					thisShape.SetPositionToDefault();
					thisShape.SetShapeScaleWhen(ShapeScale.Initial);
					_isClicked = false;
					if (CanvasTutorial1.instance)
					{
						// Both tutorials share HandAnimation1, which picks its branch from
						// whichever tutorial canvas exists.
						Invoke("HandAnimation1",0.5f);
					}

					if (CanvasTutorialRotate.instance)
					{
						Invoke("HandAnimation1",0.5f);
					}
				}


			}
			else
			{
				Vector3 GamePiecePos = thisShape.gameObject.transform.position;
				
				//scenario user click on magic hat
				if (Vector2.Distance(CanvasMainGame.instance.buttonMagicHat.transform.position, GamePiecePos) <= 0.8f)
				{
					// The hat count is checked again at drop time. At zero the piece just snaps
					// back, matching the skipped hover highlight in OnMouseDrag.
					if (MagicHatManager.instance.GetNumOfMagicHat() > 0 )
					{
						// Spends the hat and refreshes its counter before Board.UseMagicHat acts
						// on the piece.
						UpdateNumberOfMagicHat();
						Board.instance.UseMagicHat(thisShape);
						FirebaseLogEvent.CallFirebaseLogEvent("use_magichat");
						gameManager.CreateParicleExplosion();

                        // Animates the piece from the hat button back to its slot. Touch stays
                        // disabled until that sequence completes.
                        ShapeMoveBackToMold(true);
						_isClicked = false;
					}
					else
					{
						thisShape.SetPositionToDefault();
						thisShape.SetShapeScaleWhen(ShapeScale.Initial);
						_isClicked = false;
					}
				}
				else
				{
						thisShape.SetPositionToDefault();
						thisShape.SetShapeScaleWhen(ShapeScale.Initial);
						_isClicked = false;
				}
			}

		}

		// Runs on every release that passes the touch checks, including rotate taps and failed
		// drops.
		Board.instance.UpdateCounter();
	}

	public void HideRedBGOfAllCounter1()
	{
		board.HideRedBGOfAllCounter1();
	}

	public void HideRedBGOfAllCounter()
	{
	}
	
	public void HideAllRed()
	{
	}

	/// <summary>
	/// Returns the piece to the mold slot chosen by shape.index, 0 to 2, with a DOTween sequence.
	/// With a hat it first jumps to the button, scales the first cell to 0.7 over 0.3 s, pauses 0.2
	/// s, then tweens to the slot over 0.2 s and restores Initial scale when that last tween
	/// starts. Without a hat it only does the 0.2 s move. Touch is disabled on start and re-enabled
	/// on completion. Any other index leaves the sequence with no tweens.
	/// </summary>
	public void ShapeMoveBackToMold(bool isUseMagicHat)
	{
		var shape = GetComponent<Shape>();
		var duration = .2f;
		// defaultEaseType is DOTween's global setting, so every tween created later anywhere also
		// defaults to linear.
		DOTween.defaultEaseType = Ease.Linear;
		var shapeSequence = DOTween.Sequence();
		Tween moveMagicTween = null;
		shapeSequence.OnStart(() => { GameController.instance.DisableTouch(); });
		var targetPos = new Vector3();
		switch (shape.index)
		{
			case 0:
				targetPos = SM.Mold1.transform.position;
				// Z is zeroed so the piece stays on the 2D plane whatever the mold's depth.
				targetPos.z = 0;
				if (isUseMagicHat)
				{
                    if (GameController.instance.tutorialMode)
                    {
                        if (CanvasTutorial2.instance)
                        {
                            gameObject.transform.position = CanvasTutorial2.instance.buttonMagicHat.transform.position;
                        }
                    }
                    else
                    {
                        Vector2 buttonPos = CanvasMainGame.instance.buttonMagicHat.gameObject.transform.position;
                        gameObject.transform.position = buttonPos;
                    }

					shapeSequence.Append(shape.cells[0].gameObject.transform.DOScale(new Vector3(.7f, .7f, 1), .3f));
					// A DOMove to the current position changes nothing and only holds the piece in
					// place for 0.2 s.
					shapeSequence.Append(gameObject.transform.DOMove(gameObject.transform.position, 0.2f));
					// The getter supplies the start value when the tween begins, so the move
					// starts from the button position set just above.
					moveMagicTween = DOTween.To(() => transform.position, x => transform.position = x, targetPos, duration)
						.OnPlay(() => { shape.SetShapeScaleWhen(ShapeScale.Initial); });
					shapeSequence.Append(moveMagicTween);
				}
				else
				{
					moveMagicTween = DOTween.To(() => transform.position, x => transform.position = x, targetPos, duration);
					shapeSequence.Append(moveMagicTween);
				}
				break;
			case 1:
				var targetPos2 = SM.Mold2.transform.position;
				targetPos2.z = 0;
				if (isUseMagicHat)
				{
                    if (GameController.instance.tutorialMode)
                    {
                        gameObject.transform.position = CanvasTutorial2.instance.buttonMagicHat.transform.position;
                    }
                    else
                    {
                        Vector2 buttonPos = CanvasMainGame.instance.buttonMagicHat.gameObject.transform.position;
                        gameObject.transform.position = buttonPos;
                    }

                    shapeSequence.Append(shape.cells[0].gameObject.transform.DOScale(new Vector3(.7f, .7f, 1), .3f));
					shapeSequence.Append(gameObject.transform.DOMove(gameObject.transform.position, 0.2f));
					moveMagicTween = DOTween.To(() => transform.position, x => transform.position = x, targetPos2, duration)
						.OnPlay(() => { shape.SetShapeScaleWhen(ShapeScale.Initial); });
					shapeSequence.Append(moveMagicTween);
				}
				else
				{
					moveMagicTween = DOTween.To(() => transform.position, x => transform.position = x, targetPos2, duration);
					shapeSequence.Append(moveMagicTween);
				}
				break;
			case 2:
				var targetPos3 = SM.Mold3.transform.position;
				targetPos3.z = 0;
				if (isUseMagicHat)
				{
                    if (gameManager.tutorialMode)
                    {
                        gameObject.transform.position = CanvasTutorial2.instance.buttonMagicHat.transform.position;
                    }
                    else
                    {
                        Vector2 buttonPos = CanvasMainGame.instance.buttonMagicHat.gameObject.transform.position;
                        gameObject.transform.position = buttonPos;
                    }

                    shapeSequence.Append(shape.cells[0].gameObject.transform.DOScale(new Vector3(.7f, .7f, 1), .3f));
					shapeSequence.Append(gameObject.transform.DOMove(gameObject.transform.position, 0.2f));
					moveMagicTween = DOTween.To(() => transform.position, x => transform.position = x, targetPos3, duration)
						.OnPlay(() => { shape.SetShapeScaleWhen(ShapeScale.Initial); });
					shapeSequence.Append(moveMagicTween); 
				}
				else
				{
					moveMagicTween = DOTween.To(() => transform.position, x => transform.position = x, targetPos3, duration);
					shapeSequence.Append(moveMagicTween);
				}
				break;
		}
		

			// On completion the piece is released, the guide hand for the current tutorial is
			// scheduled, touch comes back, and the mold shadow is cleared.
			shapeSequence.OnComplete(() =>
			{
				_isClicked = false;
				if (CanvasTutorial2.instance)
				{
					Invoke("HandAnimation", .3f);
				}

				if (CanvasTutorial1.instance)
				{
					Invoke("HandAnimation1", .5f);
				}
				
				if (CanvasTutorialRotate.instance)
				{
					Invoke("HandAnimation1", .5f);
				}
				
				GameController.instance.EnableTouch();
				Board.instance.ClearCellMoldShadow();
			});



	}

	/// <summary>
	/// Spends one hat and shows the new total. For example, 3 becomes 2 both in MagicHatManager and
	/// on the canvas text.
	/// </summary>
	public void UpdateNumberOfMagicHat()
	{
        MagicHatManager.instance.AddMagicHat(-1);
        CanvasMainGame.instance.SetTextQuantityMagicHat(MagicHatManager.instance.GetNumOfMagicHat());
    }

	/// <summary>
	/// Chooses the tutorial 1 guide hand from numOfShapeOnMold. At 3 it points from Mold1 to cell
	/// [2][2]. At 2 and 1 it points from Mold2 or Mold3 to a random unfilled cell. Other counts
	/// draw nothing. Random.Range with ints excludes the upper bound, so the pick is a valid index
	/// when the list is not empty.
	/// </summary>
	public void HandAnimation1()
	{
		List<CellMold> listCell;
		if (GameController.instance.tutorialMode)
		{
			if (CanvasTutorial1.instance)
			{
				switch (SM.numOfShapeOnMold)
				{
					case 3:
						GameController.instance.DrawHand();
						GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
							SpawnManager.instance.Mold1.transform.position, Board.instance.cellsMold[2][2].transform.position);
						break;
					case 2:
						GameController.instance.DrawHand();
						listCell = Board.instance.GetListCellMoldNotFilled();
						GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
							SpawnManager.instance.Mold2.transform.position,
							listCell[UnityEngine.Random.Range(0, listCell.Count())].transform.position);
						break;
					case 1:
						listCell = Board.instance.GetListCellMoldNotFilled();
						GameController.instance.DrawHand();
						GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
							SpawnManager.instance.Mold3.transform.position,
							listCell[UnityEngine.Random.Range(0, listCell.Count())].transform.position);
						break;
					default:
						break;
				}

			}

			if (CanvasTutorialRotate.instance)
			{
				// After the piece reaches 90 degrees the hand shows the drag to a board cell.
				// Before that it shows the tap animation on Shape2.
				if (isRotated)
				{
					GameController.instance.DrawHand();	
					GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
						SpawnManager.instance.Shape2.transform.position, Board.instance.cellsMold[2][1].transform.position);

				}
				else
				{
					GameController.instance.DrawHand();	
					GameController.instance.PlayLoopAnimationChangeSprite(GameController.instance.hand,
						SpawnManager.instance.Shape2.transform.position);
				}
			}
		}
	}

	/// <summary>
	/// In tutorial 2, a single-cell piece at index 0 points the hand at a random unfilled cell,
	/// while a multi-cell piece points from Mold1 to the hat button. Single-cell pieces at indexes
	/// 1 and 2 show no hand.
	/// </summary>
	public void HandAnimation()
	{
		var thisShape = GetComponent<Shape>();
		if (GameController.instance.tutorialMode)
		{
			if (thisShape.cells.Count()==1) {
				switch (thisShape.index)
				{
					case 0:
						var listCell = Board.instance.GetListCellMoldNotFilled();
						GameController.instance.DrawHand();
						GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
							SpawnManager.instance.Shape1.transform.position,
							listCell[UnityEngine.Random.Range(0, listCell.Count())].transform.position);
						break;
					case 1:
					case 2:
						break;
					default:
						break;
				}
			}
			else
			{
				GameController.instance.DrawHand();
				GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
					SpawnManager.instance.Mold1.transform.position,
					CanvasTutorial2.instance.buttonMagicHat.transform.position);
			}
        
			
		}
	}

	public void DisableDrag()
	{
		canTouchBlock = false;
	}

	public void EnableDrag()
	{
		canTouchBlock = true;
	}

	public void DisableCells()
	{
		var thisShape = GetComponent<Shape>();
		foreach (var cell in thisShape.cells)
		{
			// DisableCells and EnableCells differ only in alpha, 0.8 versus 1, so a disabled piece
			// looks faded.
			SpriteHelper.SetColor(cell.gameObject,new Color(255,255,255,0.8f));
		}
	}

	public void EnableCells()
	{
		var thisShape = GetComponent<Shape>();
		foreach (var cell in thisShape.cells)
		{
			SpriteHelper.SetColor(cell.gameObject,new Color(255,255,255,1f));
		}
	}

	/// <summary>
	/// Handles pieces of 1 to 4 cells. Cell i tweens to listCellShadow2[i] in 0.05 s and then
	/// scales to 0.84 over 0.15 s, each cell in its own sequence, so all cells move at once and
	/// finish after 0.2 s. The coroutine waits on the sequence of the last cell, which also
	/// disables touch. Any other count skips the animation and commits directly. listCellShadow2
	/// must hold at least as many entries as the piece has cells.
	/// </summary>
	IEnumerator WaitForCellMovedToCellMold()
	{
		var shape = GetComponent<Shape>();
		Vector3 scale = new Vector3( 0.84f, 0.84f, 1f);
		Tweener tween = null;
		Sequence mySeq = DOTween.Sequence();
		Sequence mySeq1 = DOTween.Sequence();
		Sequence mySeq2 = DOTween.Sequence();
		Sequence mySeq3 = DOTween.Sequence();
		float dur = .05f;

		switch (shape.cells.Count) {
			case 1:
				tween = DOTween.To(()=> shape.cells[0].transform.position, x=> shape.cells[0].transform.position = x, Board.instance.listCellShadow2[0].transform.position, dur);
				mySeq.Append(tween);
				Tweener animScale = shape.cells[0].transform.DOScale(scale, dur * 3);
				mySeq.Append(animScale);
				mySeq.OnPlay(() => {
					gameManager.DisableTouch();
				});

				yield return mySeq.WaitForCompletion();
				break;
			case 2:
				tween = DOTween.To(() => shape.cells[0].transform.position, x => shape.cells[0].transform.position = x, Board.instance.listCellShadow2[0].transform.position, dur);
				mySeq.Append(tween);
				Tweener animScale2 = shape.cells[0].transform.DOScale(scale, dur * 3);
				mySeq.Append(animScale2);

				tween = DOTween.To(() => shape.cells[1].transform.position, x => shape.cells[1].transform.position = x, Board.instance.listCellShadow2[1].transform.position, dur);
				mySeq1.Append(tween);
				Tweener animScale3 = shape.cells[1].transform.DOScale(scale, dur * 3);
				mySeq1.Append(animScale3);
				mySeq1.OnPlay(() => {
					gameManager.DisableTouch();
				});

				yield return mySeq1.WaitForCompletion();
				break;
			case 3:
				tween = DOTween.To(() => shape.cells[0].transform.position, x => shape.cells[0].transform.position = x, Board.instance.listCellShadow2[0].transform.position, dur);
				mySeq.Append(tween);
				Tweener animScale4 = shape.cells[0].transform.DOScale(scale, dur * 3);
				mySeq.Append(animScale4);

				tween = DOTween.To(() => shape.cells[1].transform.position, x => shape.cells[1].transform.position = x, Board.instance.listCellShadow2[1].transform.position, dur);
				mySeq1.Append(tween);
				Tweener animScale5 = shape.cells[1].transform.DOScale(scale, dur * 3);
				mySeq1.Append(animScale5);

				tween = DOTween.To(() => shape.cells[2].transform.position, x => shape.cells[2].transform.position = x, Board.instance.listCellShadow2[2].transform.position, dur);
				mySeq2.Append(tween);
				Tweener animScale6 = shape.cells[2].transform.DOScale(scale, dur * 3);
				mySeq2.Append(animScale6);
				mySeq2.OnPlay(() => {
					gameManager.DisableTouch();
				});

				yield return mySeq2.WaitForCompletion();
				break;
			case 4:
				tween = DOTween.To(() => shape.cells[0].transform.position, x => shape.cells[0].transform.position = x, Board.instance.listCellShadow2[0].transform.position, dur);
				mySeq.Append(tween);
				Tweener animScale7 = shape.cells[0].transform.DOScale(scale, dur * 3);
				mySeq.Append(animScale7);

				tween = DOTween.To(() => shape.cells[1].transform.position, x => shape.cells[1].transform.position = x, Board.instance.listCellShadow2[1].transform.position, dur);
				mySeq1.Append(tween);
				Tweener animScale8 = shape.cells[1].transform.DOScale(scale, dur * 3);
				mySeq1.Append(animScale8);

				tween = DOTween.To(() => shape.cells[2].transform.position, x => shape.cells[2].transform.position = x, Board.instance.listCellShadow2[2].transform.position, dur);
				mySeq2.Append(tween);
				Tweener animScale9 = shape.cells[2].transform.DOScale(scale, dur * 3);
				mySeq2.Append(animScale9);

				tween = DOTween.To(() => shape.cells[3].transform.position, x => shape.cells[3].transform.position = x, Board.instance.listCellShadow2[3].transform.position, dur);
				mySeq3.Append(tween);
				Tweener animScale10 = shape.cells[3].transform.DOScale(scale, dur * 3);
				mySeq3.Append(animScale10);
				mySeq3.OnPlay(() => {
					gameManager.DisableTouch();
				});

				yield return mySeq3.WaitForCompletion();
				break;
		}

		// Commit step: the piece can no longer be dragged, its values go into the board, one fewer
		// piece waits in the molds, and the combo counters reset for the next placement.
		DisableDrag();
		shape.filledOnBoard = true;
		FillShapeInBoard();
		SM.numOfShapeOnMold--;
        Board.instance.numOfMultipleLineDestroy = 0;
        Board.instance.comboStreak = 0;
        // Waits one frame before the tutorial display or the row and column clearing starts.
        yield return 0;
        if (GameController.instance.tutorialMode)
        {
	        HideRedBGOfAllCounter();
	        if (CanvasTutorial1.instance)
	        {
		        int index = 0;
		        List<TextMesh> list = new List<TextMesh>();
		        // Keeps the last column whose counter parses above zero. The index stays 0 if none
		        // does. int.Parse throws if a counter's text is not a number.
		        foreach (var col in Board.instance.listTextColumnCounter)
		        {
			        if (int.Parse(col.textNumber.text) > 0)
			        {
				        index = Board.instance.listTextColumnCounter.IndexOf(col);
			        }
		        }
		        // The summing display appears only after the last piece from the molds is placed.
		        if (SpawnManager.instance.numOfShapeOnMold == 0)
		        {
			        Destroy(GameController.instance.hand);
			        int i = 0;
			        // Builds the sum texts down the column. Cell values 3, 0, 7 give "3", "+",
			        // "7". Zero cells are skipped, and "+" comes before every term after the
			        // first.
			        foreach (var cell in Board.instance.cellsMold[index])
			        {
				        if (cell.value > 0)
				        {
					        if (i > 0)
					        {
						        TextMesh plus = GameController.instance.InstantiateFlyingText(cell.transform.position, "+");
						        plus.gameObject.SetActive(false);
						        list.Add(plus);
					        }
					        TextMesh newCount = GameController.instance.InstantiateFlyingText(cell.transform.position, cell.value.ToString());
					        newCount.gameObject.SetActive(false);
					        list.Add(newCount);
					        i++;
				        }

			        }
			        TextMesh Equal =
				        GameController.instance.InstantiateFlyingText(Board.instance.cellsMold[index].Last().transform.position, "=");
			        Equal.gameObject.SetActive(false);
			        list.Add(Equal);

			        // The total is a fixed label, not computed from the cell values above.
			        TextMesh total = GameController.instance.InstantiateFlyingText(Board.instance.cellsMold[index].Last().transform.position, "  10");
			        total.gameObject.SetActive(false);
			        list.Add(total);
			        
			        // The overlay is centred between the column's first and last cells. The true
			        // flag here contrasts with false for the row overlay in tutorial 2.
			        GameObject overlay = GameController.instance.InstantiateOverlay(Board.instance.GetAverage2Coordinates(Board.instance.cellsMold[index][0].transform.position ,Board.instance.cellsMold[index][Board.instance.cellsMold[index].Count()-1].transform.position),true);

			        StartCoroutine(AnimateText(list, Board.instance.listTextColumnCounter[index],overlay,LocalizationManager.instance.GetLocalizedValue("tenx_tut1_noti")));
			      
		        }

	        }
	        else if (CanvasTutorial2.instance)
            {
	            Debug.Log("Tut2");
                int index = 0;
                List<TextMesh> list = new List<TextMesh>();
                foreach (var row in Board.instance.listTextRowCounter)
                {
                    if (int.Parse(row.textNumber.text) > 0)
                    {
                        index = Board.instance.listTextRowCounter.IndexOf(row);
                    }
                }
                if (SpawnManager.instance.numOfShapeOnMold == 0)
                {
                    Destroy(GameController.instance.hand);
                    int i = 0;
                    // Row variant of the column walk above. It steps across boardSize.x columns at
                    // the chosen row index.
                    for (int j = 0; j < Board.instance.boardSize.x; j++)
                    {
                        var cell = Board.instance.cellsMold[j][index];
                        if (cell.value > 0)
                        {
                            if (i > 0)
                            {
                                TextMesh plus = GameController.instance.InstantiateFlyingText(cell.transform.position, "+");
                                plus.gameObject.SetActive(false);
                                list.Add(plus);
                            }
                            TextMesh newCount = GameController.instance.InstantiateFlyingText(cell.transform.position, cell.value.ToString());
                            newCount.gameObject.SetActive(false);
                            list.Add(newCount);
                            i++;
                        }

                    }
                    TextMesh Equal =
                        GameController.instance.InstantiateFlyingText(Board.instance.cellsMold[(int) Board.instance.boardSize.x-1][index].transform.position, "=");
                    Equal.gameObject.SetActive(false);
                    list.Add(Equal);

                    TextMesh total = GameController.instance.InstantiateFlyingText(Board.instance.cellsMold[(int) Board.instance.boardSize.x-1][index].transform.position, "  10");
                    total.gameObject.SetActive(false);
                    list.Add(total);
                    Debug.Log("EndTut2");
                    GameObject overlay = GameController.instance.InstantiateOverlay(
	                    Board.instance.GetAverage2Coordinates(Board.instance.cellsMold[0][index].transform.position ,Board.instance.cellsMold[(int) Board.instance.boardSize.x-1][index].transform.position),false);
                   
                    StartCoroutine(AnimateText(list, Board.instance.listTextRowCounter[index],overlay,LocalizationManager.instance.GetLocalizedValue("tenx_tut2_noti")));
                }
            }
	        else if (CanvasTutorialRotate.instance)
	        {
		        Debug.Log("Tut2");
		        // The rotate tutorial always highlights row 1 and column 2 rather than searching
		        // the counters.
		        int index = 1;
		        int index1 = 2 ;
		        if (SpawnManager.instance.numOfShapeOnMold == 0)
		        {
			        Destroy(GameController.instance.hand);
			        Debug.Log("EndTutRotate");
			        GameObject overlay = GameController.instance.InstantiateOverlay(
				        Board.instance.GetAverage2Coordinates(Board.instance.cellsMold[0][index].transform.position ,Board.instance.cellsMold[(int) Board.instance.boardSize.x-1][index].transform.position),false);
			        GameObject overlay1 = GameController.instance.InstantiateOverlay1(
				        Board.instance.GetAverage2Coordinates(Board.instance.cellsMold[index1][0].transform.position ,Board.instance.cellsMold[index1][(int) Board.instance.boardSize.y-1].transform.position),true);
			       
			        StartCoroutine(AnimateText(Board.instance.listTextRowCounter[index],Board.instance.listTextColumnCounter[index1],overlay,overlay1,LocalizationManager.instance.GetLocalizedValue("tenx_tutr_excellent")));
		        }
	        }
        }
        else
        {
            // Outside tutorials, Board checks for full rows and columns right away. In tutorials
            // this is deferred to CanClearRowCol, invoked after Got It.
            StartCoroutine(Board.instance.CanClearRowCol());
        }
        if (!GameController.instance.tutorialMode)
        {
	        // Outside tutorials the placed piece's object is destroyed after 5 s. FillShapeInBoard
	        // already hid its cell sprites.
	        Destroy(gameObject, 5);   
        }
		List<Vector3> listPos = new List<Vector3>();
		if (GameController.instance.tutorialMode)
		{
			if (CanvasTutorial1.instance) {
				// Tutorial 1 unlocks pieces in order. After piece 0 it enables Shape2 and points
				// the hand from it. After piece 1 it enables Shape3. After piece 2 it only
				// restores touch.
				switch (shape.index)
				{
					case 0:
						SpawnManager.instance.Shape2.GetComponent<ShapeBehavior>().EnableDrag();
						GameController.instance.EnableTouch();
						SpawnManager.instance.Shape2.GetComponent<ShapeBehavior>().EnableCells();
						listPos = Board.instance.FindPositionForHandTutorial();
						GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
							SpawnManager.instance.Shape2.transform.position,
							listPos[UnityEngine.Random.Range(0, listPos.Count)]);
						break;
					case 1:
						SM.Shape3.GetComponent<ShapeBehavior>().EnableDrag();
						GameController.instance.EnableTouch();
						SM.Shape3.GetComponent<ShapeBehavior>().EnableCells();
						var listCell = Board.instance.GetListCellMoldNotFilled();
						GameController.instance.PlayLoopAnimationMove(GameController.instance.hand,
							SpawnManager.instance.Shape3.transform.position,
							listCell[UnityEngine.Random.Range(0, listCell.Count())].transform.position);
						break;
					case 2:
						GameController.instance.EnableTouch();
						break;
				}	
			}else
			{
				GameController.instance.EnableTouch();
			}
			
		}
	}

	/// <summary>
	/// Reveals the sum texts left to right, 0.3 units apart, one every 0.1 s. It then turns the
	/// counter red with an endless pulse and shows a Got It button. The click slides the texts off
	/// and the message in, and about 0.75 s later removes the button, fades the overlay, clears
	/// rows and columns after 1.5 s, and moves on after 3 s.
	/// </summary>
	IEnumerator AnimateText(List<TextMesh> list,RowColCounter counter, GameObject overlay, string msg)
	{
		Vector3 scale = new Vector3(1.3f, 1.3f, 1.3f);
		float distance = 0.3f;
		Vector3 pos = Board.instance.cellsMold[0][0].transform.position;
		if(CanvasTutorial1.instance)
		{
			// Start x depends on the item count. Nine or fewer start at -1.2, so nine items end at
			// -1.2 + 8 × 0.3 = 1.2. More start at -1.5, so eleven items span -1.5 to 1.5.
			if (list.Count() <= 9)
			{
				// Texts sit 1 unit below the first cell row in tutorial 1 and 0.4 units below it
				// otherwise.
				pos = new Vector3(-distance * 4, pos.y - 1f,pos.z);
			}
			else
			{
				pos = new Vector3(-distance * 5, pos.y - 1f,pos.z);
			}
			
		}
		else
		{
			if (list.Count() <= 9)
			{
				pos = new Vector3(-distance * 4, pos.y - 0.4f,pos.z);
			}
			else
			{
				pos = new Vector3(-distance * 5, pos.y - 0.4f,pos.z);
			}
		}
		foreach (var text in list)
		{
			text.gameObject.SetActive(true);
			text.color = new Color(1f, 1f, 1f, 1f);
			text.transform.DOMove(pos, 0.1f);
			pos.x += distance;
			yield return new WaitForSeconds(0.1f);
		}
        counter.isRedNumber = true;
        counter.textNumber.color = new Color(228f / 255, 54f / 255, 25f / 255, 1f);
        // The id lets DOTween calls such as Kill target this endless yoyo pulse.
        counter.transform.DOScale(scale, 0.25f).SetId("tut_anim").SetLoops(-1, LoopType.Yoyo);
		ButtonTutorial btnGotIt = GameController.instance.InstantiateButtonGotIt(new Vector3(0f,pos.y-1f,-3));
		// Puts the button's renderers in one sorting group at order 2 so they draw as a unit.
		btnGotIt.gameObject.AddComponent(typeof(SortingGroup));
		btnGotIt.GetComponent<SortingGroup>().sortingOrder = 2;
		// The message starts at x = width and slides to x = 0 only when Got It is pressed.
		TextMesh txt = GameController.instance.InstantiateFlyingText(new Vector3(NotificationBoardManager.width, pos.y), msg);
		btnGotIt.buttonClickDelegate += () =>
		{
			if (CanvasTutorial1.instance)
			{
				CanvasTutorial1.instance.DisableButton();
			}

			if (CanvasTutorial2.instance)
			{
				CanvasTutorial2.instance.DisableButton();
			}
			txt.color = new Color(1f, 1f, 1f, 1f);
			//for text (ten)
			foreach (var text in list)
			{
				text.transform.DOMoveX(-NotificationBoardManager.width, 0.25f);
			}
			var sq = DOTween.Sequence();
			
			//for notification text
			Tweener tweenTxtMoveIn = txt.transform.DOMoveX(0f, 0.25f).OnStart(() =>
			{
				btnGotIt.gameObject.SetActive(false);
			});
			sq.Append(tweenTxtMoveIn);

			Tweener tweenTxtShow = txt.transform.DOMoveX(0f, 0.5f);
			sq.Append(tweenTxtShow);

			sq.OnComplete(() =>
			{
				Destroy(btnGotIt.gameObject);
				//for overlay
				overlay.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.5f)
					.SetDelay(0.5f).OnStart(() =>
					{
						Destroy(txt.gameObject);
					}).OnComplete(()=>
					{
						Destroy(overlay);
					});
				// for text(ten)
				foreach (var text in list)
				{
					Destroy(text.gameObject, 1);
				}

				// for row/col
				Invoke("CanClearRowCol", 1.5f);
				if (CanvasTutorial1.instance)
				{
					Invoke("NextTutorial",3);
				}
				else
				{
					Invoke("CloseTutorial",3);
				}
			});
		};
	}
	
	public void CanClearRowCol()
	{
		StartCoroutine(Board.instance.CanClearRowCol());
	}
	
	/// <summary>
	/// Rotate tutorial variant that pulses both a row and a column counter red. The message shows
	/// at once. Got It slides it off to the left, brings the got-it text in, then fades the
	/// overlay, destroys both overlays, clears rows and columns after 1.5 s and calls NextTutorial
	/// after 3 s.
	/// </summary>
	IEnumerator AnimateText(RowColCounter counterRow,RowColCounter counterCol, GameObject overlay,GameObject overlay1, string msg)
	{
		Vector3 scale = new Vector3(1.3f, 1.3f, 1.3f);
		Vector3 pos = Board.instance.cellsMold[0][0].transform.position;
		yield return 0;
		pos = new Vector3(0, pos.y - 1f, pos.z);
		counterRow.isRedNumber = true;
		counterCol.isRedNumber = true;
		counterRow.textNumber.color = new Color(228f / 255, 54f / 255, 25f / 255, 1f);
		counterCol.textNumber.color = new Color(228f / 255, 54f / 255, 25f / 255, 1f);
		counterCol.transform.DOScale(scale, 0.25f).SetLoops(-1, LoopType.Yoyo);
		counterRow.transform.DOScale(scale, 0.25f).SetLoops(-1, LoopType.Yoyo);
		
		ButtonTutorial btnGotIt = GameController.instance.InstantiateButtonGotIt(new Vector3(0f,pos.y-1f,-1f));
		btnGotIt.gameObject.AddComponent(typeof(SortingGroup));
		btnGotIt.GetComponent<SortingGroup>().sortingOrder = 2;
		TextMesh txt = GameController.instance.InstantiateFlyingText(new Vector3(0f, pos.y), msg);
		TextMesh txtUGotIt = GameController.instance.InstantiateFlyingText(new Vector3(NotificationBoardManager.width, pos.y), LocalizationManager.instance.GetLocalizedValue("tenx_tutr_gotit"));
		txt.color = new Color(1f, 1f, 1f, 1f);
		txtUGotIt.color = new Color(1f, 1f, 1f, 1f);
		btnGotIt.buttonClickDelegate += () =>
		{
			if (CanvasTutorialRotate.instance)
			{
				CanvasTutorialRotate.instance.DisableButton();
			}

			var sq = DOTween.Sequence();
			
			//for notification text
			Tweener tweenTxtMoveIn = txt.transform.DOMoveX(-NotificationBoardManager.width, 0.25f).OnStart(() =>
			{
				btnGotIt.gameObject.SetActive(false);
			});
			 txtUGotIt.transform.DOMoveX(0f, 0.25f);
			sq.Append(tweenTxtMoveIn);

			Tweener tweenTxtShow = txtUGotIt.transform.DOMoveX(0f, 0.7f);
			sq.Append(tweenTxtShow);

			sq.OnComplete(() =>
			{
				Destroy(btnGotIt.gameObject);
				//for overlay
				overlay.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.5f)
					.SetDelay(0.5f).OnStart(() =>
					{
						Destroy(txtUGotIt.gameObject);
					}).OnComplete(()=>
					{
						Destroy(overlay);
						Destroy(overlay1);
					});

				Invoke("CanClearRowCol", 1.5f);
				Invoke("NextTutorial",3);
			});
		};
	}

	/// <summary>
	/// The scene order depends on key_first_open_rotate. From tutorial 1, 0 loads Tutorial2 and
	/// anything else loads TutorialRotate. From the rotate tutorial, 0 sets the flag to 1 and loads
	/// the rotate main game, otherwise Tutorial2.
	/// </summary>
	public void NextTutorial()
	{
		if (CanvasTutorial1.instance)
		{
			if (PlayerPrefs.GetInt(CanvasHome.key_first_open_rotate, 0) == 0)
			{
				SceneManager.LoadScene("Tutorial2");
			}
			else
			{
				SceneManager.LoadScene("TutorialRotate");
			}
		}

		if (CanvasTutorialRotate.instance)
		{
			if (PlayerPrefs.GetInt(CanvasHome.key_first_open_rotate, 0) == 0)
			{
				PlayerPrefs.SetInt(CanvasHome.key_first_open_rotate, 1);
				SceneManager.LoadScene("MainGameRotateNewLogic");
			}
			else
			{
				SceneManager.LoadScene("Tutorial2");
			}
		}
	}

	/// <summary>
	/// When tutorial 2 was opened from a main game, it returns only if previousScene matches one of
	/// the two game scenes, and any other value loads nothing. Otherwise the first open sets
	/// key_first_open and enters the main game, and later opens go to Home.
	/// </summary>
	public void CloseTutorial()
	{
		if (CanvasTutorial2.instance)
		{
			if (CanvasTutorial2.instance.isCallFromMainGame)
			{
				if (CanvasBackground.instance.previousScene == "MainGameNewLogic")
				{
					SceneManager.LoadScene("MainGameNewLogic");
				}

				if (CanvasBackground.instance.previousScene == "MainGameRotateNewLogic")
				{
					SceneManager.LoadScene("MainGameRotateNewLogic");
				}
			}
			else
			{
				if (PlayerPrefs.GetInt(CanvasHome.key_first_open, 0) == 0)
				{
					PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
					SceneManager.LoadScene("MainGameNewLogic");
				}
				else
				{
					SceneManager.LoadScene("Home");	
				}
			}
		}
	}

	public void SetOffsetPanelInGame()
    {
    }

    /// <summary>
    /// Writes the piece's values into the board through Board, then hides the sprites of the
    /// piece's own cells.
    /// </summary>
    public void FillShapeInBoard()
	{
        Shape shape = GetComponent<Shape>();
		Board.instance.FillValueToCellMold(shape);
        foreach (var cell in shape.cells)
        {
            cell.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    public void CheckGameCanContinue()
	{
        gameManager.CheckGameCanContinue();
    }

	/// <summary>
	/// Caches the singletons. The mouse callbacks that use gameManager or SM depend on this having
	/// run, and any inspector values are overwritten here.
	/// </summary>
	private void Start()
	{
		magicHatManager = MagicHatManager.instance;
		gameManager = GameController.instance;
		audioManager = AudioManager.instance;
		SM = SpawnManager.instance;
		board = Board.instance;
	}
}
