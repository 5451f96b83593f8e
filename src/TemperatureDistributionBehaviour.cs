/*
 * Lets a user inside this object's trigger zone swap houseWalls for tempWall through an on-screen
 * button, shown only in view modes 1 and 2 of the 3D view. Start finds the GUI, main controller
 * and camera scripts by scene object name and builds the styles from the GUI's textures and
 * colours. OnGUI decides each frame whether to draw the box, the trigger callbacks track zone
 * presence, and ShowHouseWalls keeps the two wall states exclusive. Leaving the zone or switching
 * to another view mode puts houseWalls back.
 */
using UnityEngine;

public class TemperatureDistributionBehaviour : MonoBehaviour {

	// Forward declaration of objects.
	public GameObject[] houseWalls;
	/// <summary>
	/// Hidden in Start and active only while houseWalls are hidden.
	/// </summary>
	public GameObject tempWall;

	public Texture iconOn;
	public Texture iconOff;

	// Other.
	private GuiBehaviour scrGUIB;
	private MainControllerBehaviour scrMConB;
	private MainCameraBehaviour scrMCamB;

	private GUIStyle background;
	private GUIStyle button;
	private GUIStyle text;

	/// <summary>
	/// Set by any collider entering or leaving the trigger; the collider is not checked.
	/// </summary>
	private bool isUserInTheZone = false;
	private bool areHouseWallsVisible = true;

	// On start.
	void Start () {
		GameObject guiC = GameObject.Find("GUI");
		scrGUIB = guiC.GetComponent<GuiBehaviour>();

		GameObject mConC = GameObject.Find("Main Controller");
		scrMConB = mConC.GetComponent<MainControllerBehaviour>();

		GameObject cam = GameObject.Find("Camera");
		scrMCamB = cam.GetComponent<MainCameraBehaviour>();

		// Appearance.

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
		text.fontSize = 10;
		text.imagePosition = ImagePosition.TextOnly;
		text.alignment = TextAnchor.MiddleLeft;
		text.wordWrap = true;

		// Starts with tempWall hidden so the scene matches areHouseWallsVisible being true.
		tempWall.SetActive(false);
	}

	// Draws a GUI.
	void OnGUI(){
		// A lower depth draws over GUI code that uses a higher depth.
		GUI.depth = -1;
	
		if(scrGUIB.Drawing3dView() == true){ // Draws this GUI only if there is a 3D view drawn.

			if(scrMConB.IsFlatEditorModeAvailable() == false){

				if(scrMCamB.GetViewModeNr() == 1 || scrMCamB.GetViewModeNr() == 2){ // Indoor and outdoor views.
					// Other view modes call DrawGUI(false), which restores hidden walls instead of
					// drawing nothing.
					this.DrawGUI(true);
				}else{
					this.DrawGUI(false);
				}

			}else{
				Debug.LogWarning("Flat editor mode is available but no GUI code for this option was made!");
			}
		}
	}

	void OnTriggerEnter(Collider c){
		isUserInTheZone = true;
	}

	void OnTriggerExit(Collider c){
		isUserInTheZone = false;

		// Restores the walls so they are not left hidden once the user walks out.
		if(areHouseWallsVisible == false){
			this.ShowHouseWalls(true);
		}
	}

	// Draws all elements of a GUI.
	void DrawGUI(bool draw){
		if(draw == true){
			/* Draw temp strip only if user is in the zone. */
			if(isUserInTheZone == true){
				this.DrawTempBox();
			}
		}else if(areHouseWallsVisible == false){
			this.ShowHouseWalls(true);
		}
	}

	// Draws small box with images.
	void DrawTempBox(){

		// Background.
		Rect r = Gui.RectPC(0.786f,0.73f,0.215f,0.175f);

		if(r.Contains(Event.current.mousePosition)){ // When mouse is over a GUI.
			scrMConB.MouseIsOnGui();
		}

		GUI.Label(r,string.Empty,background);
		Gui.DrawSimpleBorder(r,scrGUIB.mainBorder,1.0f);

		// Texts and icons.
		button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("temp_off"),0.026f,button);
		// The text label copies the button's fitted font size so both scale together.
		text.fontSize = button.fontSize;

		GUIContent buttonContent;

		// Label and icon name the action a click takes: temp_off while walls are visible, temp_on
		// while they are hidden.
		if(areHouseWallsVisible == true){
			buttonContent = new GUIContent(Texts.Get("temp_off"), iconOff); // Text and image.
		}else{
			buttonContent = new GUIContent(Texts.Get("temp_on"), iconOn); // Text and image.
		}

		r = Gui.RectPC(0.791f,0.735f,0.205f,0.03f);

		if(GUI.Button(r,buttonContent,button)){

			if(areHouseWallsVisible == true){
				this.ShowHouseWalls(false);
			}else{
				this.ShowHouseWalls(true);
			}
		}

		r = Gui.RectPC(0.791f,0.77f,0.205f,0.13f);
		GUI.Label(r,Texts.Get("temp_info"),text);
	}

	// Shows or hides house walls.
	void ShowHouseWalls(bool show){
		areHouseWallsVisible = show;

		if(show == true){
			for(int i = 0; i < houseWalls.Length; i ++){
				houseWalls[i].SetActive(true);
			}

			tempWall.SetActive(false);
		}else{
			tempWall.SetActive(true);

			for(int i = 0; i < houseWalls.Length; i ++){
				houseWalls[i].SetActive(false);
			}
		}
	}


} // TemperatureDistributionBehaviour class.
