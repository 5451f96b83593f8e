/*
 * Shows an info panel at each stop of a camera animation. MainCameraBehaviour's PauseInPointEvent
 * sets the stop number and opens the panel. OnGUI draws a header, a text and a start or next
 * button, all keyed by that number, and the button resumes the animation. Update closes the panel
 * whenever the animation is not paused, so the panel only stays up during a pause.
 */
using UnityEngine;

/*
	This script is only for the TORRONIX System House.
*/

public class TorronixSystemExtraContentBehaviour : MonoBehaviour
{
	private MainCameraBehaviour scrMCamB;
	private MainControllerBehaviour scrMConB;
	private GuiBehaviour scrGUIB;

	public Texture2D nextIcon;

	private bool drawGUI;

	private GUIStyle background;
	private GUIStyle button;
	private GUIContent gC;
	private GUIStyle text;
	/// <summary>
	/// Panel height from the previous DrawGUI call, used to size the background before the contents
	/// are laid out.
	/// </summary>
	float windowHeight;
	float elemHeight;
	float yPos;

	private int pointNr;

	void Start()
	{
		GameObject obj = GameObject.Find("/Main Camera/Camera");
		scrMCamB = obj.GetComponent<MainCameraBehaviour>();
		scrMCamB.PauseInPointEvent += OnPauseInPoint;
		obj = GameObject.Find("Main Controller");
		scrMConB = obj.GetComponent<MainControllerBehaviour>();
		obj = GameObject.Find("GUI");
		scrGUIB = obj.GetComponent<GuiBehaviour>();

		background = new GUIStyle();
		background.normal.background = (Texture2D)scrGUIB.mainBackground;
		background.stretchWidth = true;
		background.stretchHeight = true;

		button = new GUIStyle();
		button.normal.background = (Texture2D)scrGUIB.mainButton;
		button.normal.textColor = scrGUIB.textNormalColor;
		button.hover.background = (Texture2D)scrGUIB.mainButtonHover;
		button.hover.textColor = scrGUIB.textHoverColor;
		button.font = scrGUIB.textFont;
		button.fontSize = 14;
		button.imagePosition = ImagePosition.ImageLeft;
		button.alignment = TextAnchor.MiddleLeft;

		text = new GUIStyle();
		text.normal.textColor = scrGUIB.textNormalColor;
		text.font = scrGUIB.textFont;
		text.fontSize = 12;
		text.imagePosition = ImagePosition.TextOnly;
		text.alignment = TextAnchor.MiddleLeft;
		text.wordWrap = true;

		pointNr = 0;
		// The panel starts open for stop 0, but the first Update closes it if the animation is not
		// paused at that moment.
		drawGUI = true;
	}
	
	void Update()
	{
		if(drawGUI == true && scrMCamB.IsAnimationPaused() == false)
		{
			drawGUI = false;
		}
	}

	void OnGUI()
	{
		if(drawGUI == true)
		{
			DrawGUI();
		}
	}

	void OnPauseInPoint(int nr)
	{
		pointNr = nr;
		windowHeight = 0.0f;	//	force recalculating window height
		drawGUI = true;
	}

	void DrawGUI()
	{
		GUI.depth = -1;
		yPos = 0.005f;
		Rect pRect = Gui.RectPC(0.585f, yPos, 0.41f, windowHeight);
		if(pRect.Contains(Event.current.mousePosition) == true)
		{
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(pRect, string.Empty, background);
		Gui.DrawSimpleBorder(pRect, scrGUIB.mainBorder, 1.0f);
		yPos += 0.005f;

		text.fontStyle = FontStyle.Bold;
		text = Gui.CalcFontSizeBasedOnHeight(Texts.Get("animPoint_header_" + pointNr), 0.028f, text);
		pRect = Gui.RectPC(0.59f, yPos, 0.4f, 0.03f);
		GUI.Label(pRect, Texts.Get("animPoint_header_" + pointNr), text);
		text.fontStyle = FontStyle.Normal;
		yPos += 0.035f;

		elemHeight = Gui.CalcContentHeightPC(new GUIContent(Texts.Get("animPoint_info_" + pointNr)), 0.4f, text);
		pRect = Gui.RectPC(0.59f, yPos, 0.4f, elemHeight);
		GUI.Label(pRect, Texts.Get("animPoint_info_" + pointNr), text);
		yPos += elemHeight + 0.01f;

		button.fontSize = text.fontSize;
		pRect = Gui.RectPC(0.59f, yPos, 0.4f, 0.03f);
		// Stop 0 labels the button as a start, and every other stop labels it as next.
		if(pointNr == 0)
		{
			gC = new GUIContent(Texts.Get("animPoint_start"), nextIcon);
		}
		else
		{
			gC = new GUIContent(Texts.Get("animPoint_next"), nextIcon);
		}
		if(GUI.Button(pRect, gC, button) == true)
		{
			// Resuming hides the panel at once rather than waiting for Update to see the animation
			// running.
			scrMCamB.PlayAnimationCamera();
			drawGUI = false;
		}
		yPos += 0.035f;

		windowHeight = yPos;
	}

}
