/*
 * Base for popup canvases. Start records the screen centre and an off-screen point, then by
 * default slides panelMain in over 0.3 s. Hiding slides it back and calls DidHidePanelMain, which
 * destroys the object. Subclasses override the Did hooks and may replace Start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CanvasGame : MonoBehaviour {

	public GameObject panelBgr;
	public GameObject panelMain;

	public enum AppearanceFrom
	{
		None,
		Left,
		Right,
	}
	public Vector3 originalPos;
	public Vector3 hidePos;
	public AppearanceFrom appearanceFrom = AppearanceFrom.Left;
	public bool transitionWhenInit = true;
	public Ease transitionInType = Ease.Linear;
	public Ease transitionOutType = Ease.Linear;

	public bool isPressedBackButton = false;

	// Use this for initialization
	public virtual void Start () {
		originalPos 		= new Vector3(Screen.width*0.5f, Screen.height*0.5f);
		hidePos 			= GetHidePos();
		if(transitionWhenInit)
		{
			ShowPanelMain();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public Vector3 GetHidePos()
	{
		// For example, with width 1080 and height 1920 the centre is (540, 960). Left gives (-540,
		// 960) and Right gives (1620, 960), while None stays at the centre so the panel does not
		// move.
		Vector3 pos 		= new Vector3(Screen.width*0.5f, Screen.height*0.5f);
		if(appearanceFrom == AppearanceFrom.Right)
		{
			float rightPosX	= Screen.width;
			pos += new Vector3(rightPosX, 0f);
		}
		else if(appearanceFrom == AppearanceFrom.Left)
		{
			float rightPosX	= Screen.width;
			pos -= new Vector3(rightPosX, 0f);
		}
		return pos;
	}

	public virtual void ShowPanelMain()
	{
		Debug.Log("ShowPanelMain");
		// Snapping to hidePos first relies on Start having set it; if called earlier, hidePos
		// still holds its serialized value.
		panelMain.transform.position = hidePos;
        panelBgr.SetActive(true);
		Sequence panelMainSeq = DOTween.Sequence();
		panelMainSeq.Append(panelMain.transform.DOMove(originalPos, 0.3f).SetEase(transitionOutType));
		panelMainSeq.AppendCallback(delegate {
			DidShowPanelMain();
		});
		panelMainSeq.Play();
	}

	public virtual void HidePanelMain()
	{
		Sequence panelMainSeq = DOTween.Sequence();
		panelMainSeq.Append(panelMain.transform.DOMove(hidePos, 0.3f).SetEase(transitionInType));
		panelMainSeq.AppendCallback(delegate {
			DidHidePanelMain();
		});
		panelMainSeq.Play();
	}

	public virtual void TapToHidePanel()
	{
		// Each call adds another EventTrigger component, and each one calls HidePanelMain on a
		// click.
		EventTrigger trigger 			= panelBgr.AddComponent<EventTrigger>();
		EventTrigger.Entry entry 		= new EventTrigger.Entry();
		entry.eventID 					= EventTriggerType.PointerClick;
		entry.callback.AddListener( (eventData) => { HidePanelMain(); });

		trigger.triggers.Add(entry);
	}

	public virtual void DidHidePanelMain()
	{
		Destroy(this.gameObject);
	}

	public virtual void DidShowPanelMain()
	{
	}
}
