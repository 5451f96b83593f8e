using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;

public class TextsController : MonoBehaviour {

	private static TextsController instance = null;
	List<string> keys;
	List<string> texts;
	int iTemp = -1;

	/* Returns the single instance of the controller. */
	public static TextsController Get{
		get {
			return instance;
		}
	}

	void Awake(){

		// Singleton.
		if(instance == null){
			instance = this;
		}else{
			Debug.LogWarning("Component 'TextsController' is duplicated!");
			GameObject.Destroy (this);
		}

		// Init.
		keys = new List<string>();
		texts = new List<string>();
	}

	void OnDestroy(){
		if(instance == this){
			instance = null;
		}
	}

	public IEnumerator LoadTexts(string _pathToXML) {

		WWW _stream = null;
		bool _isStreamOK = true;

		if ( MainControllerLite.Get.IsOnline == true ) {
			_pathToXML = _pathToXML + "?fakeParam=" + Random.Range ( 0, 10000000 );
		}
		
		try { // Opens the file.
			if ( MainControllerLite.Get.IsOnline == true ) {
				_stream = new WWW ( _pathToXML );
			} else if(Application.isEditor){
				_stream = new WWW ( "file://" + _pathToXML );
			} else {
				if(Application.platform == RuntimePlatform.WindowsPlayer){
					_stream = new WWW  ( "file:///" + _pathToXML );
				}else{
					_stream = new WWW  ( _pathToXML );
				}
			}

		} catch {
			_isStreamOK = false;
		}

		if ( _isStreamOK == true )
		{
			yield return _stream;
			
			if ( _stream.error != null ) {
				Debug.Log ( _stream.error );
			}else{
				this.ParseTextsFromXML(_stream.text);
			}
		}else{
			Debug.LogError("ERROR: can't download file with startup texts!");
		}
	}

	// Parses XML file with texts.
	private void ParseTextsFromXML(string _xml){
		XmlDocument _xmlDoc = new XmlDocument();
		_xmlDoc.XmlResolver = null; // No external entities.
		_xmlDoc.LoadXml(_xml);

		_xmlDoc.InnerXml = Regex.Replace(_xmlDoc.InnerXml,("(<!--.*?-->)"),string.Empty,RegexOptions.Singleline); // Removes comments.
		XmlNode parentNode = _xmlDoc.SelectSingleNode("TEXTS"); // Split by elements.

		if(parentNode != null && parentNode.ChildNodes.Count > 0){ // Need at least one text. Even if it is not used :)
			for(int i = 0; i < parentNode.ChildNodes.Count; i ++){
				string key = parentNode.ChildNodes[i].Attributes["KEY"].Value;
				string text = parentNode.ChildNodes[i].InnerText;
							
				this.AddText(key,text);
			}
		}else{
			Debug.LogError("ERROR: xml data file with texts is empty!");
		}
	}
	
	// This function adds text to the system. Texts are used to display information on the GUI.
	private void AddText(string key, string text){

		if(this.Exist(key) == true){ // Update the text if it is already in the system.
			this.texts[this.keys.IndexOf(key)] = text;
		}else{ // If it is not in the system then add it.
			this.keys.Add(key);
			this.texts.Add(text);
		}
	}


	public string GetText(string key){
		this.iTemp = this.keys.IndexOf (key);

		if(this.iTemp < 0){ // If there is no such element, return the key between hashes to indicate that.
			return "#" + key + "#";
		}else{
			return this.texts [iTemp];
		}
	}

	public string GetText(int key){
		this.iTemp = this.keys.IndexOf (key.ToString ());
		
		if(this.iTemp < 0){ // If there is no such element, return the key between hashes to indicate that.
			return "#" + key + "#";
		}else{
			return this.texts [iTemp];
		}
	}

	public bool Exist(string key){ // Checks if there is such key.
		return this.keys.IndexOf (key) >= 0;
	}

	// Fully clear the system with texts.
	public void ResetTexts(){
		this.keys.Clear();
		this.texts.Clear();
	}

} // TextsController.
