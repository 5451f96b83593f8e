/*
 * Connects the configurator to a web service. Each request is a form POST with an act field, sent
 * from a coroutine that waits on a WWW object and decodes the reply with ParseJSON and GetValue.
 * Login state, the pending project id, the save-after-login flag, the slot id and the message text
 * are shared between those coroutines and the immediate-mode drawing methods, which another
 * component calls during its GUI pass. Start checks for an existing session, a successful login
 * then runs any deferred project load or save, and loaded configurations are applied to the active
 * flat through the main controller.
 */
using UnityEngine;
using System.Collections;

public class SylevikDbConnectorBehaviour: MonoBehaviour
{
	//For external script references added in Inspector
	public GUIStyle		mGS;
	public GUIStyle		mButton;
	public Texture2D	texBackground;
	public Texture2D	texTextField;
	public Texture[]	icons;
	
	public enum Message		// Name is used as suffix for error messages read from strings file -> (OnlineError_<name>)
	{
		ERR_INVALID_LOGIN,
		/// <summary>
		/// Success is also reported through OnError, so the message box carries this notice as well
		/// as the errors.
		/// </summary>
		OK_CONF_SAVE,
		ERR_CONF_SAVE,
		ERR_CONF_LOAD,
		ERR_USER_NOT_LOGGED
	}

	private MainControllerBehaviour scrMCB;
	private GuiBehaviour scrGUIB;
	
	private bool isUserLoggedIn;
	private bool showErrorMsg;
	/// <summary>
	/// Set only by the login-first window. Login calls Save after a successful reply and clears
	/// this flag at its end on every path, so a failed or unreachable login drops the pending save.
	/// </summary>
	private bool loginAndSave;
	
	/// <summary>
	/// Starts at 0, is sent with every save and is replaced by the id from each successful save or
	/// load reply.
	/// </summary>
	private int slotID;								//id of current config in DB
	private string errorMessage = string.Empty;		//stores current error message from strings file
	
	private string login = string.Empty;
    private string password = string.Empty;
    private string userName = string.Empty;
	
	/// <summary>
	/// -1 means nothing is pending. A successful Login or IsLoggedIn reply loads this id and resets
	/// it.
	/// </summary>
	private int projectToOpen = -1;					//stores fc id when user wants to open specified fc but hasn't logged in yet
										
	public float startY = 0.1f;						//all below -> positions in percentage of screen size
	public float width = 0.12f;
	public float height = 0.16f;					//height of login panel
	public float heightRegistration = 0.24f;
	public float widthLoggedIn = 0.2f;
	public float heightLoggedIn = 0.2f;

	private void Start()
	{
		// Needs MainControllerBehaviour on the same GameObject and a root object named GUI
		// carrying GuiBehaviour. If no GUI object exists, the next line throws.
		scrMCB = GetComponent<MainControllerBehaviour>();
		
		GameObject GUI = GameObject.Find("/GUI");
		scrGUIB = GUI.GetComponent<GuiBehaviour>();
		
		// The session check sends no credentials, so its answer depends only on the server's view
		// of the current session.
		StartCoroutine(IsLoggedIn());
	}
	
	private void Update()
	{
		
	}
	
	//POST data and login
	//-------------------------------------------------------------------------
	private IEnumerator Login(string email, string password)
	{
		WWW www = null;
		bool isWWWok = true;
		
		WWWForm form = new WWWForm();
		form.AddField("act", "login");
		form.AddField("email", email);
		form.AddField("password", password);
		
		// yield return is not allowed inside a try block that has a catch clause, so a constructor
		// exception is carried out through isWWWok and logged instead of escaping the coroutine.
		try { www = new WWW("https://www.configurator.example/service/api.php", form); }
		catch { isWWWok = false; }
		
		if (isWWWok)
		{
			yield return www;
			
		    if (www.error != null)
		    	Debug.LogError(www.error);
		    else
		    {
				Debug.Log("Login Msg: " + www.text);
				string[,] data = ParseJSON(www.text);
				// GetValue returns NULL for a missing key, so anything but the literal true counts
				// as a failed login and shows the invalid-login message.
				if (GetValue(data, "success") == "true")
				{
					isUserLoggedIn = true;
					showErrorMsg = false;
					userName = GetValue(data, "userName");
					if (projectToOpen >= 0)		// user wants to open specified fc so after login open fc
					{
						StartCoroutine(GetFlatConfiguration(projectToOpen));
						projectToOpen = -1;
					}
					// Save starts its own coroutine, so it can run alongside a project load
					// started just above.
					if (loginAndSave)			// user wants to save fc
						Save();
				}
				else
				{
					isUserLoggedIn = false;
					OnError(Message.ERR_INVALID_LOGIN);
				}
		    }
		}
		else Debug.LogError("Can't open url: https://www.configurator.example/service/api.php");
		
		loginAndSave = false;
	}
	
	//POST data and check if logged in
	//-------------------------------------------------------------------------
	private IEnumerator IsLoggedIn()
	{
		WWW www = null;
		bool isWWWok = true;
		
		WWWForm form = new WWWForm();
		form.AddField("act", "is-logged");
		
		try { www = new WWW("https://www.configurator.example/service/api.php", form); }
		catch { isWWWok = false; }
		
		if (isWWWok)
		{
			yield return www;
			
		    if (www.error != null)
		    	Debug.LogError(www.error);
		    else
		    {
				Debug.Log("IsLoggedIn: " + www.text);
				
				string[,] data = ParseJSON(www.text);
				
				if (GetValue(data, "success") == "true")
				{
					isUserLoggedIn = true;
					showErrorMsg = false;
					userName = GetValue(data, "userName");
					if (projectToOpen >= 0)		// user wanted to open specified fc before session check finished
					{
						StartCoroutine(GetFlatConfiguration(projectToOpen));
						projectToOpen = -1;
					}
				}
				else isUserLoggedIn = false;
		    }
		}
		else Debug.LogError("Can't open url: https://www.configurator.example/service/api.php");
	}
	
	//POST data and logout
	//-------------------------------------------------------------------------
	private IEnumerator Logout()
	{
		WWW www = null;
		bool isWWWok = true;
		
		WWWForm form = new WWWForm();
		form.AddField("act", "logout");

		try { www = new WWW("https://www.configurator.example/service/api.php", form); }
		catch { isWWWok = false; }
		
		if (isWWWok)
		{
			yield return www;
			
		    if (www.error != null)
		    	Debug.LogError(www.error);
		    else
		    {
				Debug.Log("Logout Msg: " + www.text);
				
				// Local state is cleared whenever the server answered at all, even when it reports
				// success false. That case only adds a warning.
				isUserLoggedIn = false;
				showErrorMsg = false;
				
                string[,] data = ParseJSON(www.text);
				if (GetValue(data, "success") == "false")
					Debug.LogWarning("Can't logout user!");
		    }
		}
		else Debug.LogError("Can't open url: https://www.configurator.example/service/api.php");
	}
	
	//POST data and save configuration string
	//-------------------------------------------------------------------------
	private IEnumerator SaveFlatConfiguration(int id, int houseID, string config, string summary, string summaryOrder)
	{
		WWW www = null;
		bool isWWWok = true;
		
		WWWForm form = new WWWForm();
		form.AddField("act", "save-config");
		form.AddField("id", id);
		form.AddField("id_house", houseID);
		// The title is always sent empty. The id carries slotID, so a save with no earlier load or
		// save in this run sends 0.
		form.AddField("title", string.Empty);
		form.AddField("config", config);
		form.AddField("summary", summary);
		form.AddField("summary_order", summaryOrder);
		
		try { www = new WWW("https://www.configurator.example/service/api.php", form); }
		catch { isWWWok = false; }
		
		if (isWWWok)
		{
			yield return www;
			
		    if (www.error != null)
		    	Debug.LogError(www.error);
		    else
		    {
				Debug.Log("SaveFC: " + www.text);
				
				string[,] data = ParseJSON(www.text);
				
				if (GetValue(data, "success") == "true")
				{
					// The reply must contain a numeric id. A missing key yields NULL from
					// GetValue, int.Parse then throws, and the coroutine ends before any message
					// is set.
					slotID = int.Parse(GetValue(data, "id"));
					OnError(Message.OK_CONF_SAVE);
				}
				else OnError(Message.ERR_CONF_SAVE);
		    }
		}
		else Debug.LogError("Can't open url: https://www.configurator.example/service/api.php");
	}
	
	//POST data and get configuration string
	//-------------------------------------------------------------------------
	private IEnumerator GetFlatConfiguration(int id)
	{
		WWW www = null;
		bool isWWWok = true;
		
		WWWForm form = new WWWForm();
		form.AddField("act", "get-config");
		form.AddField("id", id);
		
		try { www = new WWW("https://www.configurator.example/service/api.php", form); }
		catch { isWWWok = false; }
		
		if (isWWWok)
		{
			yield return www;
			
		    if (www.error != null)
		    	Debug.LogError(www.error);
		    else
		    {
				Debug.Log("GetFC: " + www.text);
				
				string[,] data = ParseJSON(www.text);
				
				if (GetValue(data, "success") == "true")
				{
					// Keeps the loaded id so the next Save sends it.
					slotID = int.Parse(GetValue(data, "id"));
					ApplyProject(GetValue(data, "config"));
				}
				else OnError(Message.ERR_CONF_LOAD);
		    }
		}
		else Debug.LogError("Can't open url: https://www.configurator.example/service/api.php");
	}
	
	//-------------------------------------------------------------------------
	public bool IsUserLoggedIn() { return isUserLoggedIn; }
	public bool IsErrorMsgShown() { return showErrorMsg; }
	public void HideErrorMsg() { showErrorMsg = false; }
	
	//Handles presentation of error messages based on strings file
	//-------------------------------------------------------------------------
	private void OnError(Message msg)
	{
		showErrorMsg = true;
		// Builds the lookup key from the enum name, so ERR_CONF_LOAD becomes
		// OnlineError_ERR_CONF_LOAD. Setting showErrorMsg makes DrawOnline and
		// DrawMiddleScreenMessage show errorMessage until it is dismissed.
		errorMessage = Texts.Get("OnlineError_" + msg.ToString());
	}

	//Access scriptable methods
	//-------------------------------------------------------------------------
	public void Save()
	{
		// Reads the flat id, configuration string and both summaries now, then uploads
		// asynchronously. The result arrives later as OK_CONF_SAVE or ERR_CONF_SAVE through
		// OnError.
		int houseID = scrMCB.GetFlatID();
        string config = scrMCB.GetConfigurationString();
		string summary = scrMCB.GetSummaryHTML();
		string summaryOrder = scrMCB.GetSummaryOrderHTML();
        Debug.Log("'" + houseID + "' -> '" + config + "'");
        StartCoroutine(SaveFlatConfiguration(slotID, houseID, config, summary, summaryOrder));
    }

	//Parse method for decoding the server response
	//-------------------------------------------------------------------------
	private string[,] ParseJSON(string json)
	{
		// Handles only flat replies: outer braces and spaces are trimmed, fields are split on
		// commas, and each field is split on colons. Example: {"success":"true","id":"5"} gives
		// fields "success":"true" and "id":"5", which become rows (success, true) and (id, 5). A
		// comma or colon inside a value changes the segment count, and that count decides which
		// branch below handles the field.
		char[] charsToTrim = { '{', '}', ' ' };
        json = json.Trim(charsToTrim);
        string[] array;
        string[] fields = json.Split(',');
        string[,] result = new string[fields.Length, 2];
        
        for (int i = 0; i < fields.Length; i++)
        {
            array = fields[i].Split(':');
            if (array.Length == 2)		//success / err_msg / id / userName 
            {
            	result[i, 0] = array[0].Trim('"');
            	result[i, 1] = array[1].Trim('"');
            }
            else if (array[0].Contains("config") && array.Length == 3)
            {
            	result[i, 0] = array[1].Trim('"', '{');
            	result[i, 1] = array[2].Trim('"');
            }
            else if (array[0].Contains("dt_create") && array.Length == 4)
            {
            	result[i, 0] = array[0].Trim('"');
            	result[i, 1] = array[1].Trim('"') + ":" + array[2] + ":" + array[3].Trim('"');
            }
            else
            {
                // Unrecognised shapes still fill their row, with NULL in both columns, so the
                // table keeps one row per comma-separated field.
                result[i, 0] = "NULL";
            	result[i, 1] = "NULL";
								
				Debug.LogWarning("Unknown data scheme!\n" + fields[i]);
            }
        }
        return result;
    }
	
	//-------------------------------------------------------------------------
	private string GetValue(string[,] data, string key)
	{
		for (int i = 0; i < data.GetLength(0); i++)
	    	if (data[i, 0] == key)
	    		return data[i, 1];
			
		// NULL is the not-found value that callers compare against. When a key repeats, the first
		// matching row wins.
		return "NULL";		// variable not found
	}
	
	//Converts string to flat options wich are used to set flat
	//-------------------------------------------------------------------------
	private void ApplyProject(string data)
	{
		TextParser parser = new TextParser();
		
		Debug.Log("AP: " + data);
		
		parser.LoadFromBuffer(data);
		
		parser.Next();		// just to avoid tags 'flatconfig' and 'hvnr'
		parser.Next();
		
		// read flat version & switch flat if needed
		int version = parser.GetInt();
		if (version != scrMCB.GetActiveFlatTypeNr())
		{
			Debug.Log("Changing house version from " + scrMCB.GetActiveFlatTypeNr() + " to " + version + ".");
			FlatInfo scr_FI = scrMCB.SetActiveFlatType(0, version);
			scrGUIB.SetActiveFlatNrFromOutside(version, scr_FI);
		}
		
		// read options and apply
		while (parser.Next())
		{
			// Only colorOptions entries are acted on, and other tokens are passed over. Each entry
			// is followed by four integers in fixed order: group, element, element part and chosen
			// color.
			if (parser.IsToken("colorOptions"))
			{
				int groupIndex = 0, elementIndex = 0, elementPartIndex = 0, chosenColorNr = 0;
				
				parser.Next();
				groupIndex = parser.GetInt();
				
				parser.Next();
				elementIndex = parser.GetInt();
				
				parser.Next();
				elementPartIndex = parser.GetInt();
				
				parser.Next();
				chosenColorNr = parser.GetInt();
	
				// set color
				GameObject	editElement = scrMCB.GetActiveFlatScript().GetEditElement(groupIndex, elementIndex);
				
				// A missing edit element only logs a warning, so the remaining options are still
				// applied.
				if (editElement != null)
				{
					FlatElementInfo scr_EI = editElement.GetComponentInChildren<FlatElementInfo>();
					scrMCB.ApplyColorOption(scr_EI, elementPartIndex, chosenColorNr);
				}
				else Debug.LogWarning("Can't set color option!\nEdit element is out of range!");
			}
		}
		Debug.Log("Project applied.");
	}
	
	//-------------------------------------------------------------------------
	public IEnumerator OpenStartingProject(int id)
	{
		// When logged in, the caller's coroutine waits for the load to finish. Otherwise the id is
		// parked in projectToOpen, and Login or IsLoggedIn loads it once a session is confirmed.
		// This also covers a call made before the startup session check has answered.
		if (isUserLoggedIn)		// user is logged in?
			yield return StartCoroutine(GetFlatConfiguration(id));
		else
		{
			projectToOpen = id;
			OnError(Message.ERR_USER_NOT_LOGGED);
		}
	}
	
	//Handles drawing of small info boxes 
	//-------------------------------------------------------------------------
	public void DrawOnline()
	{
		// Draws either the login form or the logged-in panel at the left, plus the message box to
		// its right. It uses GUI calls, so it only works during an OnGUI pass.
		if (isUserLoggedIn)
			OnGUI_LoggedIn();
		else OnGUI_Login();
		
    	if (showErrorMsg)			// draw next to login box
		{
			// The box starts 0.01 past the login panel's width. Its background reaches 0.006
			// further left, giving the text a margin.
			float x = width + 0.01f;
			float y = startY;

			mGS.normal.background = texBackground;
    		GUI.Label(Gui.RectPC(x - 0.006f, y, width, 0.138f), string.Empty, mGS);		//background
			if (Gui.RectPC(x - 0.006f, y, width, 0.138f).Contains(Event.current.mousePosition))
    			scrMCB.MouseIsOnGui();
    		y += 0.006f;
    		mGS.normal.background = null;
	    	mGS.alignment = TextAnchor.UpperLeft;	
			GUI.Label(Gui.RectPC(x, y, width - 2 * 0.006f, 0.090f), errorMessage, mGS);
			mGS.alignment = TextAnchor.MiddleLeft;		
			y += 0.094f;
			// icons[0] is used for every button in this class, so the Inspector array needs at
			// least one entry.
			if (GUI.Button(Gui.RectPC(x - 0.006f, y, width, 0.036f), new GUIContent(Texts.Get("OnlineErrorOk"), icons[0]), mButton))
				showErrorMsg = false;
		}
	}
	
	private void OnGUI_Login()
	{
		float x = 0.006f;
		float y = startY;
		float f = height;
			
		// mGS is one style shared and mutated between controls. Each change to background,
		// padding, alignment or font is made right before the control that needs it and reset
		// afterwards, or it carries over to later controls and later frames.
		mGS.normal.background = texBackground;
    	GUI.Label(Gui.RectPC(0, y, width, f), string.Empty, mGS);		                    //background
		if (Gui.RectPC(0, y, width, f).Contains(Event.current.mousePosition))
			scrMCB.MouseIsOnGui();
    		
		mGS.fontSize = 12;
    	mGS.normal.background = null;
		y += 0.006f;
		GUI.Label(Gui.RectPC(x, y, width, 0.03f), Texts.Get("Login") + ":", mGS);
		// y advances by the previous control's height plus a gap. A 0.030 label slot plus 0.002
		// gives 0.032, and a 0.036 field plus 0.004 gives 0.040.
		y += 0.032f;
		mGS.normal.background = texTextField;
		mGS.padding.left = mGS.padding.right = 2;
        // GUI.TextField returns the edited text each frame, so the result must be stored back for
        // typing to persist.
        login = GUI.TextField(Gui.RectPC(x, y, width - 2 * 0.006f, 0.036f), login, mGS);
		mGS.padding.left = mGS.padding.right = 0;
		y += 0.040f;
    	mGS.normal.background = null;
        GUI.Label(Gui.RectPC(x, y, width, 0.03f), Texts.Get("Password") + ":", mGS);
		y += 0.032f;
		mGS.normal.background = texTextField;
		mGS.padding.left = mGS.padding.right = 2;
        password = GUI.PasswordField(Gui.RectPC(x, y, width - 2 * 0.006f, 0.036f), password, '*', mGS);
        mGS.padding.left = mGS.padding.right = 0;
	   	y += 0.046f;
        if (GUI.Button(Gui.RectPC(0, y, width, 0.036f), new GUIContent(Texts.Get("LogInNow"), icons[0]), mButton))
        	StartCoroutine(Login(login, password));
	   	y += 0.042f;
        if (GUI.Button(Gui.RectPC(0, y, width, 0.036f), new GUIContent(Texts.Get("Register"), icons[0]), mButton))
			Application.ExternalCall("OpenWWW", scrMCB.GetLangNr(), 3);	// link to web page with ID=3 = registration
	}
	
	private void OnGUI_LoggedIn()
	{
		float x = 0.006f;
		float y = startY;
		
		mGS.normal.background = texBackground;
    	GUI.Label(Gui.RectPC(0, y, widthLoggedIn, heightLoggedIn), string.Empty, mGS);		//background
		if (Gui.RectPC(0, y, widthLoggedIn, heightLoggedIn).Contains(Event.current.mousePosition))
			scrMCB.MouseIsOnGui();
			
		mGS.fontSize = 12;
    	mGS.normal.background = null;
		y += 0.006f;
		GUI.Label(Gui.RectPC(x, y, widthLoggedIn, 0.03f), Texts.Get("LoggedInAs"), mGS);
		y += 0.030f;
		GUI.Label(Gui.RectPC(x, y, widthLoggedIn, 0.03f), userName, mGS);
		y += 0.030f;
        if (GUI.Button(Gui.RectPC(0, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("LogOutNow"), icons[0]), mButton))
        	StartCoroutine(Logout());
	   	y += 0.046f;
        if (GUI.Button(Gui.RectPC(0, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("SaveProject"), icons[0]), mButton))
        	Save();
	   	y += 0.046f;
        if (GUI.Button(Gui.RectPC(0, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("ProjectsList"), icons[0]), mButton))
        	Application.ExternalCall("OpenWWW", scrMCB.GetLangNr(), 2);		// link to web page with ID=2 = list of projects
	}
	
	/* Draws small message box in middle of screen.
	 * Handles background overlay (prevents stuff happening under it) and sets correct depth. 
	 * @return bool: true -> message not shown, false -> message shown.
	 */
	//-------------------------------------------------------------------------
	public bool DrawMiddleScreenMessage()
	{
    	// Returns false only in the frame the OK button is clicked. While no message is pending,
    	// or while the box stays open, it returns true.
    	if (showErrorMsg)
		{
    		// A lower GUI.depth draws this script's GUI above scripts with higher depth. The
    		// full-screen label behind the box covers everything else.
    		GUI.depth = -1;
    		// 0.5 - width centres a box 2*width wide. With width 0.12 it spans 0.38 to 0.62, and
    		// the background is shifted 0.006 left.
    		float x = 0.5f - width;
			float y = 0.430f;
			
			mGS.normal.background = texBackground;
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Empty, mGS);		//background
			Rect r = Gui.RectPC(x - 0.006f, y, 2 * width, 0.138f);
			GUI.Label(r, string.Empty, mGS);
			Gui.DrawSimpleBorder(r, scrGUIB.interspaceTextures[2], 1.0f);
			if (r.Contains(Event.current.mousePosition))
    			scrMCB.MouseIsOnGui();
    		
    		y += 0.006f;
	    	mGS.fontSize = 14;
	    	mGS.normal.background = null;
	    	mGS.alignment = TextAnchor.UpperLeft;
			GUI.Label(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.090f), errorMessage, mGS);
			mGS.alignment = TextAnchor.MiddleLeft;		
			y += 0.094f;
			if (GUI.Button(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), new GUIContent(Texts.Get("OnlineErrorOk"), icons[0]), mButton))
			{
				showErrorMsg = false;
				return false;
			}
		}
		return true;
	}
	
	//Middle screen box with question if user wants to save changes but then not to save flat.
	//-------------------------------------------------------------------------
	public bool DrawMiddleScreenSureWindow(out bool answer)
	{
		// Drawn unconditionally, so the caller decides when to show it. It returns true while
		// unanswered and false in the frame Yes or No is clicked, with answer holding the choice.
		GUI.depth = -1;
		float x = 0.5f - width;
		float y = 0.430f;
		
		mGS.normal.background = texBackground;
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Empty, mGS);		//background
		Rect r = Gui.RectPC(x - 0.006f, y, 2 * width, 0.140f);
		GUI.Label(r, string.Empty, mGS);
		Gui.DrawSimpleBorder(r, scrGUIB.interspaceTextures[2], 1.0f);
		if (r.Contains(Event.current.mousePosition))
			scrMCB.MouseIsOnGui();
			
		y += 0.006f;
		mGS.fontSize = 14;
		mGS.normal.background = null;
		mGS.alignment = TextAnchor.UpperLeft;
		GUI.Label(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.048f), Texts.Get("SureNotSave"), mGS);
		mGS.alignment = TextAnchor.MiddleLeft;		
		y += 0.054f;
		if (GUI.Button(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), new GUIContent(Texts.Get("Yes"), icons[0]), mButton))
		{
			answer = true;
			return false;
		}
		y += 0.040f;
		if (GUI.Button(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), new GUIContent(Texts.Get("No"), icons[0]), mButton))
		{
			answer = false;
			return false;
		}
		// An out parameter must be assigned on every path, so answer stays false while the window
		// is open.
		answer = false;
		return true;
	}
	
	//Save project/open flat/close flat transfers this window to login window where user can login or register.
	//-------------------------------------------------------------------------
	public bool DrawMiddleScreenLoginFirstMenu(out bool loggedIn)
	{
		// Already logged in: report success and close at once without drawing.
		if (isUserLoggedIn)
		{
			loggedIn = true;
			return false;
		}
		float x = 0.5f - width;
		float y = 0.343f;
		
		mGS.normal.background = texBackground;
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Empty, mGS);		//background
		Rect r = Gui.RectPC(x, y, 2 * width, 0.314f);
		GUI.Label(r, string.Empty, mGS);
		Gui.DrawSimpleBorder(r, scrGUIB.interspaceTextures[2], 1.0f);
		if (r.Contains(Event.current.mousePosition))
			scrMCB.MouseIsOnGui();
			
		mGS.fontSize = 14;
		mGS.fontStyle = FontStyle.Bold;
		mGS.normal.background = null;
		x += 0.006f;
		y += 0.006f;
		GUI.Label(Gui.RectPC(x, y, 2 * width, 0.030f), Texts.Get("LoginFirst"), mGS);
		y += 0.032f;
		mGS.fontSize = 12;
		mGS.fontStyle = FontStyle.Normal;
		GUI.Label(Gui.RectPC(x, y, 2 * width, 0.03f), Texts.Get("Login") + ":", mGS);
		y += 0.032f;
		mGS.normal.background = texTextField;
		mGS.padding.left = mGS.padding.right = 2;
        login = GUI.TextField(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), login, mGS);
		mGS.padding.left = mGS.padding.right = 0;
		y += 0.040f;
    	mGS.normal.background = null;
        GUI.Label(Gui.RectPC(x, y, 2 * width, 0.03f), Texts.Get("Password") + ":", mGS);
		y += 0.032f;
		mGS.normal.background = texTextField;
		mGS.padding.left = mGS.padding.right = 2;
        password = GUI.PasswordField(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), password, '*', mGS);
        mGS.padding.left = mGS.padding.right = 0;
	   	y += 0.046f;

        if (GUI.Button(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), new GUIContent(Texts.Get("LogInNow"), icons[0]), mButton))
        {
			// Flags the pending save before starting Login, so Save runs only after a successful
			// reply. loggedIn is reported true as soon as the request starts, before the server
			// has answered.
			loginAndSave = true;
			loggedIn = true;
			StartCoroutine(Login(login, password));
			return false;
		}
	   	y += 0.042f;
        if (GUI.Button(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), new GUIContent(Texts.Get("Register"), icons[0]), mButton))
			Application.ExternalCall("OpenWWW", scrMCB.GetLangNr(), 3);
	   	y += 0.042f;
        if (GUI.Button(Gui.RectPC(x, y, 2 * width - 2 * 0.006f, 0.036f), new GUIContent(Texts.Get("Cancel"), icons[0]), mButton))
		{
			loggedIn = false;
			return false;
		}
		loggedIn = false;
		return true;
	}
}
