/*
 * Shows a slide-in panel for buying magic hats, extending CanvasGame with its own start, hide and
 * show handling. Start lifts the shapes via SpawnManager, copies the background colour and fills
 * in the price and title. Once the slide-in ends, the canvas is moved onto the main camera. Back
 * key, OK and overlay taps each hide the panel once, guarded by isPressedBackButton. The hide ends
 * by restoring shape sorting and touch, clearing the reopen key and destroying the object. Pointer
 * handlers nudge the buy button's label and price while it is the selected object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CanvasBuyMagichHat : CanvasGame {
	public static CanvasBuyMagichHat instance;
	public Text txtTitle;
	public Text txtPriceBuyMagicHat;
	public GameObject labelButton;
	public GameObject backgroungPrice;

	public GameObject selectedGameobject;
	public int value = 7;
	Vector3 imagePos = new Vector3(73f,29f,0f);
	Vector3 imagePosHover = new Vector3(73f,34f,0f);
	Vector3 textPos = new Vector3(0f,3f,0f);
	Vector3 textPosHover = new Vector3(0f,8f,0f);
	public string nameButtonBuyMagicHat = "Button_BuyMagicHat";


	private void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	public override void Start () {
		AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
		// These are set again here because this Start replaces base.Start without calling it.
		originalPos 		= new Vector3(Screen.width*0.5f, Screen.height*0.5f);
		hidePos 			= GetHidePos();

		if(SpawnManager.instance)
			SpawnManager.instance.SetSortingLayerAllAvailableShape(true);
		panelBgr.GetComponent<Image>().color = CanvasBackground.instance.background.color;

		// The price is set only when online; otherwise the text keeps whatever the prefab shows.
		if(NetWorkState.IsOnline())
			Purchaser.instance.SetPrice(txtPriceBuyMagicHat, Purchaser.kProductID3MagicHats);
		txtTitle.text = LocalizationManager.instance.GetLocalizedValue("tenx_buy_magicbox");
		if(transitionWhenInit)
		{
			ShowPanelMain();
		}
	}

	// Update is called once per frame
	void Update () {
	if (Input.GetKeyDown(KeyCode.Escape)) {
        // handle button back ...
         ButtonBack();
   		}
	}

	void ButtonBack()
	{
		ButtonOk();
	}

	public override void HidePanelMain()
	{
		// Repeated taps or back presses during the 0.3 s slide are ignored, and because the object
		// is destroyed at the end, the flag is never reset.
		if(isPressedBackButton)
			return;
		isPressedBackButton = true;
		Canvas ownCanvas    = this.gameObject.GetComponent<Canvas>();
		// Dropping the world camera before the slide detaches the canvas from Camera.main, which
		// DidShowPanelMain attached.
		ownCanvas.worldCamera 	= null;
		AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
		Sequence panelMainSeq = DOTween.Sequence();
		panelMainSeq.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType));
		panelMainSeq.AppendCallback(delegate {
			DidHidePanelMain();
		});
		panelMainSeq.Play();
	}

	public override void TapToHidePanel()
	{
		// Tapping the overlay uses its own hide path, which keeps the canvas camera while it slides
		// out.
		EventTrigger trigger 			= panelBgr.AddComponent<EventTrigger>();
		EventTrigger.Entry entry 		= new EventTrigger.Entry();
		entry.eventID 					= EventTriggerType.PointerClick;
		entry.callback.AddListener( (eventData) => { HidePanelMainAfterTapOverlay(); });
		trigger.triggers.Add(entry);
	}

	// This fix when reopen panel buy magic hat
	public void HidePanelMainAfterTapOverlay()
	{
		if(isPressedBackButton)
			return;
		isPressedBackButton = true;
		AudioManager.instance.PlayAudio(AudioManager.instance.audioWhosh);
		Sequence panelMainSeq = DOTween.Sequence();
		panelMainSeq.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType));
		panelMainSeq.AppendCallback(delegate {
			DidHidePanelMainAfterTapOverlay();
		});
		panelMainSeq.Play();
	}
	public void DidHidePanelMainAfterTapOverlay()
	{
		// The same restore as a hide from back or OK: sorting, touch and the reopen flag, so the
		// main game does not show this panel again.
		DidHidePanelMain();
	}

	public override void DidHidePanelMain()
	{
		if(SpawnManager.instance)
			SpawnManager.instance.SetSortingLayerAllAvailableShape(false);
		if(GameController.instance)
			GameController.instance.EnableTouch();
		if(GameLogicController.instance)
			BoardLogic.instance.EnableTouch();
		PlayerPrefs.SetInt(CanvasMainGame.key_reopen_panel, 0);
		Destroy(this.gameObject);
	}

	public void ButtonTutorial()
	{
		AudioManager.instance.PlayAudioButton1();
		SceneManager.LoadScene("Tutorial3");
		FirebaseLogEvent.CallFirebaseLogEvent("quick_help");
	}

	public void ButtonBuyMagicHat()
	{
		AudioManager.instance.PlayAudioButton1();
		Purchaser.instance.Buy3MagicHats();
		FirebaseLogEvent.CallFirebaseLogEvent("button_buy_magic_hat");
	}

	public void ButtonOk()
	{
		// OK does nothing while a CanvasGift instance exists, and since ButtonBack routes here,
		// the back key is blocked too.
		if(CanvasGift.instance)
		{
			return;
		}
		AudioManager.instance.PlayAudioButton1();
		HidePanelMain();
	}
	/// <summary>
	/// On press, the label and price drop 5 units (y 34 to 29 and 8 to 3), and OnPointerUp raises
	/// them back to the hover positions. Both act only when the selected object's name equals
	/// nameButtonBuyMagicHat.
	/// </summary>
	public void OnPointerDown()
	{
		if(selectedGameobject == null)
		{
			return;
		}
		if(selectedGameobject.name == nameButtonBuyMagicHat)
		{
			labelButton.transform.localPosition = imagePos;
			backgroungPrice.transform.localPosition = textPos;
		}
	}
	public void OnPointerUp()
	{
		if(selectedGameobject == null)
		{
			return;
		}
		if(selectedGameobject.name == nameButtonBuyMagicHat)
		{
			labelButton.transform.localPosition = imagePosHover;
			backgroungPrice.transform.localPosition = textPosHover;
		}
	}
	public void OnSelect(GameObject obj)
	{
		Debug.Log("OnSelect");
		selectedGameobject = obj;
	}
	/// <summary>
	/// Clears both the EventSystem selection and the stored object, so later pointer events do
	/// nothing until OnSelect runs again.
	/// </summary>
	public void ClearSelectedGameObject()
	{
		if(selectedGameobject == null)
		{
			return;
		}
		EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);
		selectedGameobject = null;
	}
	/// <summary>
	/// This is called from the show sequence's callback after panelMain reaches the centre, and
	/// HidePanelMain later sets worldCamera back to null.
	/// </summary>
	public override void DidShowPanelMain()
	{
		Canvas ownCanvas    = this.gameObject.GetComponent<Canvas>();
		ownCanvas.worldCamera 	= Camera.main;
		ownCanvas.planeDistance = 1f;
		ownCanvas.sortingLayerName = "Default";
		ownCanvas.sortingOrder = 2;
	}
}
