/*
 * Connects the configurator to a remote account service. Users register or log in through an
 * immediate-mode panel, and each request runs as a coroutine that posts a form with a "prm"
 * operation code to a single endpoint. A successful login stores a session id and fetches the
 * saved configurations for the active flat, which are parsed from XML into flatConfs. Saving puts
 * a timestamped entry at the front of the local list and posts it to the server. Choosing a load
 * slot replays the stored text onto the scene through MainControllerBehaviour, while the drawing
 * methods read the flags the coroutines set.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class QuasatroDbConnectorBehaviour : MonoBehaviour
{
    /// <summary>
    /// Outcomes shown to the user; each name is also the suffix of the localized text key built in
    /// OnMessage.
    /// </summary>
    public enum Message
    {
        ERR_USER_EXIST,
        ERR_INVALID_EMAIL,
        ERR_PASS_TOO_SHORT,
        OK_USER_REGISTERED,
        ERR_INVALID_LOGIN,
        OK_CONF_SAVE,
        ERR_CONF_SAVE,
        OK_CONF_UPDATE,
        ERR_CONF_LOAD,
        ERR_USER_NOT_LOGGED,
    }

    /// <summary>
    /// One saved configuration: its display name, taken from the server's config_name attribute or
    /// the save timestamp, and the raw text later passed to ApplyProject.
    /// </summary>
    private struct ConfigData
    {
        public string name, config;
    }

    private MainControllerBehaviour scrMCB;
    private GuiBehaviour scrGUIB;

    /// <summary>
    /// Localized text of the last outcome, drawn while showMesssage is true.
    /// </summary>
    private string message = string.Empty;
    /// <summary>
    /// Bound to the form text fields on each GUI pass; Register fills them after a successful
    /// registration, so the login form is prefilled.
    /// </summary>
    private string login = string.Empty;
    private string password = string.Empty;

    private string userName = string.Empty;
    /// <summary>
    /// Set from the login reply and sent as sid with every configuration request; cleared by
    /// Logout.
    /// </summary>
    private string sessionID = string.Empty;

    /// <summary>
    /// These flags choose which panel and which form DrawOnline draws.
    /// </summary>
    private bool isUserLoggedIn = false;
    private bool showMesssage = false;
    private bool showRegistrationForm = false;
    private bool showLoadSlots = false;

    /// <summary>
    /// Layout values in the units Gui.RectPC takes; width also offsets the message box to the right
    /// of the login panel.
    /// </summary>
    public float startY = 0.1f;
    public float width = 0.12f, height = 0.16f;
    public float heightRegistration = 0.24f;
    public float widthLoggedIn = 0.2f, heightLoggedIn = 0.2f;

    public GUIStyle mGS, mButton;
    public Texture2D texBackground, texTextField;
    public Texture[] icons;
    /// <summary>
    /// Null until the server list arrives after login, and again after Logout; the save and load
    /// buttons stay disabled while it is null.
    /// </summary>
    private ConfigData[] flatConfs;
    private Vector2 loadScroll = Vector2.zero;
    /// <summary>
    /// slotsHeight is the visible scroll area, capped at 0.5, and slotsRealHeight is the full list
    /// height; both, like loadHeight, are measured during one GUI pass and used on the next.
    /// </summary>
    private float slotsHeight = 0.0f;
    private float slotsRealHeight = 0.0f;
    private float loadHeight = 0.0f;

    /// <summary>
    /// Expects MainControllerBehaviour on the same object and a root object named GUI that carries
    /// GuiBehaviour; the drawing and project code use both references.
    /// </summary>
    private void Start()
    {
        scrMCB = GetComponent<MainControllerBehaviour>();
        GameObject oGUI = GameObject.Find("/GUI");
        scrGUIB = oGUI.GetComponent<GuiBehaviour>();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Posts the reg operation and maps the exact reply text to a message. Registration never logs
    /// the user in; on success it closes the form and copies the credentials into the login fields,
    /// so the user only has to press the login button.
    /// </summary>
    private IEnumerator Register(string email, string pass)
    {
        WWW www = null;
        bool isWWWok = true;

        WWWForm form = new WWWForm();
        form.AddField("prm", "reg");
        form.AddField("email", email);
        form.AddField("pass", pass);

        // If the WWW constructor throws, the flag skips the yield and the failure is logged
        // instead; the yield cannot sit inside this try, because C# forbids yield return in a try
        // block that has a catch clause.
        try
        {
            www = new WWW("https://www.configurator.example/api/op.php", form);
        }
        catch
        {
            isWWWok = false;
        }

        if (isWWWok)
        {
            // Suspends the coroutine until the request finishes; error is non-null when the
            // request failed.
            yield return www;

            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else
            {
                Debug.Log("Register() resp.: " + www.text);

                if (www.text == "ERR_USER_EXIST")
                {
                    isUserLoggedIn = false;
                    OnMessage(Message.ERR_USER_EXIST);
                }
                else if (www.text == "ERR_INVALID_EMAIL")
                {
                    isUserLoggedIn = false;
                    OnMessage(Message.ERR_INVALID_EMAIL);
                }
                else if (www.text == "ERR_PASS_TOO_SHORT")
                {
                    isUserLoggedIn = false;
                    OnMessage(Message.ERR_PASS_TOO_SHORT);
                }
                else if (www.text == "OK_USER_REGISTERED")
                {
                    isUserLoggedIn = false;
                    showRegistrationForm = false;
                    login = email;
                    password = pass;
                    OnMessage(Message.OK_USER_REGISTERED);
                }
                else
                {
                    // Unrecognized replies are only logged, and no message box opens.
                    Debug.LogWarning("Register() - unknown response from server:\n" + www.text);
                }
            }
        }
        else
        {
            Debug.LogError("Register() - can't open URL:\nhttps://www.configurator.example/api/op.php");
        }
    }

    /// <summary>
    /// Posts the log operation. Only ERR_INVALID_LOGIN is matched exactly; any other reply that
    /// contains OK counts as success.
    /// </summary>
    private IEnumerator Login(string email, string pass)
    {
        WWW www = null;
        bool isWWWok = true;

        WWWForm form = new WWWForm();
        form.AddField("prm", "log");
        form.AddField("email", email);
        form.AddField("pass", pass);

        try
        {
            www = new WWW("https://www.configurator.example/api/op.php", form);
        }
        catch
        {
            isWWWok = false;
        }

        if (isWWWok)
        {
            yield return www;

            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else
            {
                Debug.Log("Login() resp. received.");

                if (www.text == "ERR_INVALID_LOGIN")
                {
                    isUserLoggedIn = false;
                    OnMessage(Message.ERR_INVALID_LOGIN);
                }
                else if (www.text.Contains("OK"))
                {
                    isUserLoggedIn = true;
                    showMesssage = false;
                    showRegistrationForm = false;
                    userName = email;
                    // The session id is everything after the first colon, so a reply such as
                    // OK:abc123 gives abc123. With no colon, IndexOf returns -1, the start index
                    // becomes 0 and the whole reply is kept.
                    sessionID = (www.text).Substring((www.text).IndexOf(":") + 1);

                    // Fetches the saved configurations grouped under the active flat's id string;
                    // flatConfs stays null until that reply is parsed.
                    StartCoroutine(GetAllFlatConfigurations(sessionID, scrMCB.GetFlatIdString()));
                }
                else
                {
                    Debug.LogWarning("Login() - unknown response from server:\n" + www.text);
                }
            }
        }
        else
        {
            Debug.LogError("Login() - can't open URL:\nhttps://www.configurator.example/api/op.php");
        }
    }

    /// <summary>
    /// Resets state locally and sends no request; clearing flatConfs keeps save and load disabled
    /// after the next login until the list arrives again.
    /// </summary>
    private void Logout()
    {
        isUserLoggedIn = false;
        showMesssage = false;
        showRegistrationForm = false;
        userName = string.Empty;
        sessionID = string.Empty;
        flatConfs = null;
    }

    /// <summary>
    /// Posts add with the flat id as the group name. The server's two name-validation errors both
    /// map to ERR_CONF_SAVE, and only an exact OK reply reports success.
    /// </summary>
    private IEnumerator SaveFlatConfiguration(string sid, string groupName, string configName, string config)
    {
        WWW www = null;
        bool isWWWok = true;

        WWWForm form = new WWWForm();
        form.AddField("prm", "add");
        form.AddField("sid", sid);
        form.AddField("group_name", groupName);
        form.AddField("config_name", configName);
        form.AddField("user_data", config);

        try
        {
            www = new WWW("https://www.configurator.example/api/op.php", form);
        }
        catch
        {
            isWWWok = false;
        }

        if (isWWWok)
        {
            yield return www;

            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else
            {
                Debug.Log("SaveFC() resp: " + www.text);

                if (www.text == "ERR_INVALID_GROUP_NAME")
                {
                    OnMessage(Message.ERR_CONF_SAVE);
                    Debug.LogError("SaveFC() - group name is empty! Can't save flat configuration!");
                }
                else if (www.text == "ERR_INVALID_CONFIG_NAME")
                {
                    OnMessage(Message.ERR_CONF_SAVE);
                    Debug.LogError("SaveFC() - config name is empty! Can't save flat configuration!");
                }
                else if (www.text == "OK")
                {
                    OnMessage(Message.OK_CONF_SAVE);
                }
                else
                {
                    Debug.LogWarning("SaveFC() - unknown response from server:\n" + www.text);
                }
            }
        }
        else
        {
            Debug.LogError("SaveFC() - can't open URL:\nhttps://www.configurator.example/api/op.php");
        }
    }

    /// <summary>
    /// Sends the same fields as SaveFlatConfiguration but with the upd operation; only an exact OK
    /// reply produces a message, and anything else is just logged.
    /// </summary>
    private IEnumerator UpdateFlatConfiguration(string sid, string groupName, string configName, string config)
    {
        WWW www = null;
        bool isWWWok = true;

        WWWForm form = new WWWForm();
        form.AddField("prm", "upd");
        form.AddField("sid", sid);
        form.AddField("group_name", groupName);
        form.AddField("config_name", configName);
        form.AddField("user_data", config);

        try
        {
            www = new WWW("https://www.configurator.example/api/op.php", form);
        }
        catch
        {
            isWWWok = false;
        }

        if (isWWWok)
        {
            yield return www;

            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else
            {
                Debug.Log("UpdateFC() resp: " + www.text);

                if (www.text == "OK")
                {
                    OnMessage(Message.OK_CONF_UPDATE);
                }
                else
                {
                    Debug.LogWarning("UpdateFC() - unknown response from server:\n" + www.text);
                }
            }
        }
        else
        {
            Debug.LogError("UpdateFC() - can't open URL:\nhttps://www.configurator.example/api/op.php");
        }
    }

    /// <summary>
    /// Posts get for one group and hands the reply body straight to the XML reader, which replaces
    /// flatConfs.
    /// </summary>
    private IEnumerator GetAllFlatConfigurations(string sid, string groupName)
    {
        WWW www = null;
        bool isWWWok = true;

        WWWForm form = new WWWForm();
        form.AddField("prm", "get");
        form.AddField("sid", sid);
        form.AddField("group_name", groupName);

        try
        {
            www = new WWW("https://www.configurator.example/api/op.php", form);
        }
        catch
        {
            isWWWok = false;
        }

        if (isWWWok)
        {
            yield return www;

            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else
            {
                Debug.Log("GetAllFCs: " + www.text);
                ReadFlatConfigurationsFromXML(www.text);
            }
        }
        else
        {
            Debug.LogError("GetAFC() - can't open URL:\nhttps://www.configurator.example/api/op.php");
        }
    }

    /// <summary>
    /// Takes the document's last top-level node as the list container, and each of its child nodes
    /// becomes one entry, named by its config_name attribute and holding its inner text. An empty
    /// container gives an empty array rather than null, which leaves save enabled and load
    /// disabled.
    /// </summary>
    private void ReadFlatConfigurationsFromXML(string xml)
    {
        XmlDocument doc = new XmlDocument();
        // Leaves external references in the reply unresolved.
        doc.XmlResolver = null;
        doc.LoadXml(xml);
        XmlNode node = doc.LastChild;

        flatConfs = new ConfigData[node.ChildNodes.Count];

        for (int i = 0; i < node.ChildNodes.Count; i++)
        {
            flatConfs[i].name = node.ChildNodes[i].Attributes["config_name"].Value;
            flatConfs[i].config = node.ChildNodes[i].InnerText;
        }
    }

    public bool IsUserLoggedIn()
    {
        return isUserLoggedIn;
    }

    /// <summary>
    /// Builds the text key from the enum name, so Message.ERR_CONF_SAVE looks up
    /// Message_ERR_CONF_SAVE, and opens the message box that DrawOnline draws.
    /// </summary>
    private void OnMessage(Message msg)
    {
        showMesssage = true;
        message = Texts.Get("Message_" + msg);
    }

    /// <summary>
    /// Requires flatConfs to be non-null, and the logged-in panel only offers the button then. The
    /// new entry is named by the current local time and placed at index 0, so the newest save is
    /// listed first; the local list changes before the server reply arrives and whatever that reply
    /// is.
    /// </summary>
    public void Save()
    {
        // The timestamp is both the list label and the config_name sent to the server.
        string name = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        string config = scrMCB.GetConfigurationString();

        ConfigData[] oldFlatConfs = flatConfs;
        flatConfs = new ConfigData[oldFlatConfs.Length + 1];
        flatConfs[0].name = name;
        flatConfs[0].config = config;
        for (int i = 0; i < oldFlatConfs.Length; i++)
        {
            flatConfs[i + 1].name = oldFlatConfs[i].name;
            flatConfs[i + 1].config = oldFlatConfs[i].config;
        }

        StartCoroutine(SaveFlatConfiguration(sessionID, scrMCB.GetFlatIdString(), name, config));
    }

    /// <summary>
    /// Replays a stored configuration onto the scene. It first reads the house version and switches
    /// the active flat type when it differs, then applies every colorOptions record. Each record is
    /// the token followed by four integers (open level, element id, item id and color id), so
    /// colorOptions 0 3 1 2 applies item 1 with color 2 to element 3 on level 0.
    /// </summary>
    private void ApplyProject(string data)
    {
        TextParser tp = new TextParser();
        FlatInfo flat;
        FlatElementInfo fe;
        int houseVer, openLevel, elementId, itemId, colorId;

        Debug.Log("AP: " + data);

        tp.LoadFromBuffer(data);

        // The first token is skipped, and the house version is read from the value the second step
        // reaches.
        tp.Next();
        tp.Next();
        houseVer = tp.GetInt();

        if (houseVer != scrMCB.GetActiveFlatTypeNr())
        {
            Debug.Log("Changing house version from " + scrMCB.GetActiveFlatTypeNr() + " to " + houseVer + ".");
            // Switching first matters because the color records look up edit elements in the newly
            // active flat.
            flat = scrMCB.SetActiveFlatType(0, houseVer);
            scrGUIB.SetActiveFlatNrFromOutside(houseVer, flat);
        }

        while (tp.Next())
        {
            if (tp.IsToken("colorOptions"))
            {
                tp.Next();
                openLevel = tp.GetInt();
                tp.Next();
                elementId = tp.GetInt();
                tp.Next();
                itemId = tp.GetInt();
                tp.Next();
                colorId = tp.GetInt();

                GameObject editElement = scrMCB.GetActiveFlatScript().GetEditElement(openLevel, elementId);
                // Lookups that return null are logged and skipped, so the remaining records still
                // apply.
                if (editElement != null)
                {
                    fe = editElement.GetComponentInChildren<FlatElementInfo>();
                    scrMCB.ApplyColorOption(fe, itemId, colorId);
                }
                else
                {
                    Debug.LogWarning("Can't set color option!\nEdit element is out of range!");
                }
            }
        }

        Debug.Log("Project applied.");
    }

    /// <summary>
    /// Must be called during a GUI pass, since it uses GUI calls and Event.current; it draws the
    /// panel for the current login state, then the message box beside it.
    /// </summary>
    public void DrawOnline()
    {
        if (isUserLoggedIn)
        {
            OnGUI_LoggedIn();
        }
        else
        {
            OnGUI_Login();
        }

        if (showMesssage)
        {
            float x = width + 0.01f;
            float y = startY;
            mGS.normal.background = texBackground;
            // The empty label with the background texture draws the box, and hovering over it
            // tells MainControllerBehaviour that the mouse is over the GUI.
            Rect rGUI = Gui.RectPC(x - 0.006f, y, width, 0.138f);
            GUI.Label(rGUI, string.Empty, mGS);
            if (rGUI.Contains(Event.current.mousePosition))
                scrMCB.MouseIsOnGui();
            y += 0.006f;
            // mGS is shared by every control, so its background and alignment are set back after
            // this label for the controls that follow.
            mGS.normal.background = null;
            mGS.alignment = TextAnchor.UpperLeft;
            GUI.Label(Gui.RectPC(x, y, width - 0.012f, 0.09f), message, mGS);
            mGS.alignment = TextAnchor.MiddleLeft;
            y += 0.094f;
            if (GUI.Button(Gui.RectPC(x - 0.006f, y, width, 0.036f), new GUIContent(Texts.Get("Message_Ok"), icons[0]), mButton))
                showMesssage = false;
        }
    }

    /// <summary>
    /// Draws either the registration form or the login form in the same box. Both forms bind their
    /// fields directly to login and password, and the buttons start the coroutines or toggle
    /// showRegistrationForm.
    /// </summary>
    private void OnGUI_Login()
    {
        float x = 0.006f;
        float y = startY;

        mGS.normal.background = texBackground;
        Rect rGUI = Gui.RectPC(0.0f, y, width, height);
        GUI.Label(rGUI, string.Empty, mGS);
        if (rGUI.Contains(Event.current.mousePosition))
            scrMCB.MouseIsOnGui();
        mGS.fontSize = 12;
        mGS.normal.background = null;
        y += 0.006f;

        if (showRegistrationForm)
        {
            GUI.Label(Gui.RectPC(x, y, width, 0.03f), Texts.Get("NewLogin"), mGS);
            y += 0.032f;
            mGS.normal.background = texTextField;
            // Text fields get two pixels of horizontal padding, which is reset to zero so the
            // labels stay flush.
            mGS.padding.right = mGS.padding.left = 2;
            login = GUI.TextField(Gui.RectPC(x, y, width - 0.012f, 0.036f), login, mGS);
            mGS.padding.right = mGS.padding.left = 0;
            y += 0.04f;
            mGS.normal.background = null;
            GUI.Label(Gui.RectPC(x, y, width, 0.03f), Texts.Get("NewPassword"), mGS);
            y += 0.032f;
            mGS.normal.background = texTextField;
            mGS.padding.right = mGS.padding.left = 2;
            // Registration uses a plain TextField, so the new password is visible while typed,
            // unlike the masked field in the login form.
            password = GUI.TextField(Gui.RectPC(x, y, width - 0.012f, 0.036f), password, mGS);
            mGS.padding.right = mGS.padding.left = 0;
            y += 0.046f;
            if (GUI.Button(Gui.RectPC(0.0f, y, width, 0.036f), new GUIContent(Texts.Get("RegisterNow"), icons[0]), mButton))
                StartCoroutine(Register(login, password));
            y += 0.042f;
            if (GUI.Button(Gui.RectPC(0.0f, y, width, 0.036f), new GUIContent(Texts.Get("Cancel"), icons[0]), mButton))
                showRegistrationForm = false;
        }
        else
        {
            GUI.Label(Gui.RectPC(x, y, width, 0.03f), Texts.Get("Login"), mGS);
            y += 0.032f;
            mGS.normal.background = texTextField;
            mGS.padding.right = mGS.padding.left = 2;
            login = GUI.TextField(Gui.RectPC(x, y, width - 0.012f, 0.036f), login, mGS);
            mGS.padding.right = mGS.padding.left = 0;
            y += 0.04f;
            mGS.normal.background = null;
            GUI.Label(Gui.RectPC(x, y, width, 0.03f), Texts.Get("Password"), mGS);
            y += 0.032f;
            mGS.normal.background = texTextField;
            mGS.padding.right = mGS.padding.left = 2;
            password = GUI.PasswordField(Gui.RectPC(x, y, width - 0.012f, 0.036f), password, '*', mGS);
            mGS.padding.right = mGS.padding.left = 0;
            y += 0.046f;
            if (GUI.Button(Gui.RectPC(0.0f, y, width, 0.036f), new GUIContent(Texts.Get("LogInNow"), icons[0]), mButton))
                StartCoroutine(Login(login, password));
            y += 0.042f;
            if (GUI.Button(Gui.RectPC(0.0f, y, width, 0.036f), new GUIContent(Texts.Get("Register"), icons[0]), mButton))
                showRegistrationForm = true;
        }
    }

    /// <summary>
    /// Shows either the list of load slots or the account panel with logout, save and load buttons.
    /// </summary>
    private void OnGUI_LoggedIn()
    {
        float x = 0.006f;
        float y = startY;

        if (showLoadSlots)
        {
            mGS.normal.background = texBackground;
            Rect rGUI = Gui.RectPC(0.0f, y, widthLoggedIn, loadHeight);
            GUI.Label(rGUI, string.Empty, mGS);
            if (rGUI.Contains(Event.current.mousePosition))
                scrMCB.MouseIsOnGui();
            mGS.fontSize = 12;
            mGS.normal.background = null;
            y += 0.006f;
            GUI.Label(Gui.RectPC(x, y, widthLoggedIn, 0.03f), Texts.Get("LoadInfo"), mGS);
            y += 0.03f;

            // Each row is 0.036 high. With 5 entries the list is 0.18 tall and fully shown; with
            // 20 it is 0.72 tall, the visible area stops at 0.5 and the list scrolls.
            float w = widthLoggedIn - 0.015f, h = 0.0f;
            loadScroll = GUI.BeginScrollView(Gui.RectPC(x, y, widthLoggedIn, slotsHeight), loadScroll, Gui.RectPC(0.0f, 0.0f, w, slotsRealHeight));
            for (int i = 0; i < flatConfs.Length; i++)
            {
                if (GUI.Button(Gui.RectPC(0.0f, h, w, 0.036f), flatConfs[i].name, mButton))
                {
                    // The project is applied inside the GUI pass when its row is clicked, and the
                    // list stays open.
                    ApplyProject(flatConfs[i].config);
                }
                h += 0.036f;
            }
            slotsRealHeight = h;
            if (h < 0.5f)
                slotsHeight = h;
            else
                slotsHeight = 0.5f;

            GUI.EndScrollView();
            y += slotsHeight + 0.006f;

            if (GUI.Button(Gui.RectPC(0.0f, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("Cancel"), icons[0]), mButton))
                showLoadSlots = false;
            y += 0.036f;

            // The background drawn at the top of this branch uses this value, so it lags one pass
            // behind and is zero on the first pass.
            loadHeight = y - startY;
        }
        else
        {
            mGS.normal.background = texBackground;
            Rect rGUI = Gui.RectPC(0.0f, y, widthLoggedIn, heightLoggedIn);
            GUI.Label(rGUI, string.Empty, mGS);
            if (rGUI.Contains(Event.current.mousePosition))
                scrMCB.MouseIsOnGui();
            mGS.fontSize = 12;
            mGS.normal.background = null;
            y += 0.006f;
            GUI.Label(Gui.RectPC(x, y, widthLoggedIn, 0.03f), Texts.Get("LoggedInAs"), mGS);
            y += 0.03f;
            GUI.Label(Gui.RectPC(x, y, widthLoggedIn, 0.03f), userName, mGS);
            y += 0.03f;

            if (GUI.Button(Gui.RectPC(0.0f, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("LogOutNow"), icons[0]), mButton))
                Logout();
            y += 0.046f;

            // While the list is unknown, a grey button whose click is ignored stands in, and the
            // colour goes back to white so later controls are not tinted.
            if (flatConfs != null)
            {
                if (GUI.Button(Gui.RectPC(0.0f, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("SaveProject"), icons[0]), mButton))
                    Save();
            }
            else
            {
                GUI.color = Color.grey;
                GUI.Button(Gui.RectPC(0.0f, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("SaveProject"), icons[0]), mButton);
                GUI.color = Color.white;
            }
            y += 0.042f;

            // Load also needs at least one entry.
            if ((flatConfs != null) && (flatConfs.Length > 0))
            {
                if (GUI.Button(Gui.RectPC(0.0f, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("LoadProject"), icons[0]), mButton))
                    showLoadSlots = true;
            }
            else
            {
                GUI.color = Color.grey;
                GUI.Button(Gui.RectPC(0.0f, y, widthLoggedIn, 0.036f), new GUIContent(Texts.Get("LoadProject"), icons[0]), mButton);
                GUI.color = Color.white;
            }
        }
    }
}
