/*
 * Offers two full-screen images to a user standing in a trigger zone. While the user is inside,
 * the shared GUI logo is swapped for transparentLabel and a box with two buttons is drawn. Either
 * button picks tempImage or valuationImage, disables camera input and scrPECB, and makes OnGUI
 * draw that image until its exit button reverses those steps. Nothing is drawn while the GUI
 * reports its info menu visible.
 */
using UnityEngine;

public class TemperatureDistributionImageBehaviour : MonoBehaviour {

	// Forward declaration of objects.
	public Texture2D tempImage;
	public Texture2D valuationImage;

	public Texture2D tempIcon;
	public Texture2D valuationIcon;
	public Texture2D exitIcon;

	public Texture2D transparentLabel;

	// Other.
	private GuiBehaviour scrGUIB;
	private MainControllerBehaviour scrMConB;
	private MainCameraBehaviour scrMCamB;
	/// <summary>
	/// Assigned in the Inspector, unlike the references found in Start; disabled while an image is
	/// shown.
	/// </summary>
	public ZennetraExtraContentBehaviour scrPECB;

	private GUIStyle background;
	private GUIStyle button;
	private GUIStyle iconButton;
	private GUIStyle text;

	/// <summary>
	/// Checked before isUserInTheZone, so an open image keeps drawing even after the user leaves
	/// the zone.
	/// </summary>
	private bool isImageVisible = false;
	private bool isUserInTheZone = false;

	private Texture2D image;
	/// <summary>
	/// Saved in Start, before any trigger fires, so OnTriggerExit can put the original logo back.
	/// </summary>
	private Texture originalLogo;

	// On start.
	void Start () {
		GameObject guiC = GameObject.Find("GUI");
		scrGUIB = guiC.GetComponent<GuiBehaviour>();

		originalLogo = scrGUIB.logo;

		GameObject mConC = GameObject.Find("Main Controller");
		scrMConB = mConC.GetComponent<MainControllerBehaviour>();

		GameObject cam = GameObject.Find("Camera");
		scrMCamB = cam.GetComponent<MainCameraBehaviour>();

		// Appearance.

		background = new GUIStyle();
		background.normal.background = (Texture2D)scrGUIB.mainBackground2;
		background.imagePosition = ImagePosition.ImageOnly;
		background.alignment = TextAnchor.MiddleCenter;
		background.stretchWidth = true;
		background.stretchHeight = true;

		button = new GUIStyle();
		button.normal.background = (Texture2D)scrGUIB.mainButton;
		button.normal.textColor = scrGUIB.textActiveColor;
		button.hover.background = (Texture2D)scrGUIB.mainButtonHover;
		button.hover.textColor = scrGUIB.textHoverColor;
		button.font = scrGUIB.textFont;
		button.fontSize = 14;
		button.imagePosition = ImagePosition.ImageLeft;
		button.alignment = TextAnchor.MiddleLeft;

		iconButton = new GUIStyle();
		iconButton.normal.background = (Texture2D)scrGUIB.mainButton;
		iconButton.hover.background = (Texture2D)scrGUIB.mainButtonHover;
		iconButton.imagePosition = ImagePosition.ImageOnly;
		iconButton.alignment = TextAnchor.MiddleCenter;
		iconButton.stretchWidth = true;
		iconButton.stretchHeight = true;

		text = new GUIStyle();
		text.normal.textColor = scrGUIB.textNormalColor;
		text.font = scrGUIB.textFont;
		text.fontSize = 10;
		text.imagePosition = ImagePosition.TextOnly;
		text.alignment = TextAnchor.MiddleLeft;
		text.wordWrap = true;
	}

	// Draws a GUI.
	void OnGUI(){
		GUI.depth = -1;
	
		if(scrGUIB.Drawing3dView() == true){ // Draws this GUI only if there is a 3D view drawn.

			if(scrMConB.IsFlatEditorModeAvailable() == false){

				if(scrGUIB.IsInfoMenuVisible() == false){ // Do not draw when something else is drawn.

					if(isImageVisible == true){
						this.DrawTempImage();
					}else if(isUserInTheZone == true){
						this.DrawTempBox();
					}
				
				}

			}else{
				Debug.LogWarning("Flat editor mode is available but no GUI code for this option was made!");
			}
		}
	}

	void OnTriggerEnter(Collider c){
		// Any entering collider swaps the shared GUI logo.
		scrGUIB.logo = transparentLabel;
		isUserInTheZone = true;
	}

	void OnTriggerExit(Collider c){
		scrGUIB.logo = originalLogo;
		isUserInTheZone = false;
	}

	// Draws small box with images.
	void DrawTempBox(){

		// Background.
		Rect r = Gui.RectPC(0.0f,0.0f,0.26f,0.1f);

		// The whole box rectangle, not just the buttons, is reported to the main controller as
		// GUI.
		if(r.Contains(Event.current.mousePosition)){ // When mouse is over a GUI.
			scrMConB.MouseIsOnGui();
		}

		// Temp button.
		button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("temp_image"),0.032f,button);

		r = Gui.RectPC(0.0f,0.01f,0.26f,0.04f);
		// Drawn first, in the same rect, so the button sits on top of it.
		GUI.Label(r,string.Empty,background); // The background.

		if(GUI.Button(r,new GUIContent(Texts.Get("temp_image"), tempIcon), button)){
			image = tempImage;
			// The exit button in DrawTempImage undoes these three changes in the same order.
			scrMCamB.DisableInput(true);
			scrPECB.enabled = false;
			isImageVisible = true;
		}

		// Valuation button.
		r = Gui.RectPC(0.0f,0.055f,0.26f,0.04f);
		GUI.Label(r,string.Empty,background); // The background.

		if(GUI.Button(r,new GUIContent(Texts.Get("temp_value"), valuationIcon), button)){
			image = valuationImage;
			scrMCamB.DisableInput(true);
			scrPECB.enabled = false;
			isImageVisible = true;
		}
	}

	// Draws image.
	void DrawTempImage(){

		// Image.
		GUI.Label(Gui.RectPC(0.0f,0.0f,1.0f,1.0f),image,background);
		// Called every frame while the image is shown, so the main controller treats all pointer
		// input as GUI.
		scrMConB.MouseIsOnGui();

		// Exit button.
		if(GUI.Button(Gui.RectPC(0.96f,0.01f,0.0267f,0.0457f),exitIcon,iconButton)){
			scrMCamB.DisableInput(false);
			scrPECB.enabled = true;
			isImageVisible = false;
		}
	}
}
