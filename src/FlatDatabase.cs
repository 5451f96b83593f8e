using UnityEngine;
using System.Collections;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;


/// <summary> Class with flat types data and sketches data. </summary>
public class FlatDatabase : MonoBehaviour
{
    #region Static members, enums, structs, variables...

    /// <summary> The singleton part: instance of the class. </summary>
    static FlatDatabase instance = null;


    /// <summary> Enumeration with flat's elements type. </summary>
    public enum FlatElementType
    {
        Wall,               // 0
        Floor,              // 1
        Ceiling,            // 2
        Roof,               // 3
        Window,             // 4
        StaticObject,       // 5
        Door,               // 6
        Info                // 7
    };


    /// <summary> Enumeration with types of flat's options. </summary>
    public enum FlatOptionType
    {
        Color,              // 0
        WallTile,           // 1
        FloorPanel,         // 2
        FloorTile,          // 3
        RoofTile,           // 4
        WindowFoil,         // 5
        Object,             // 6
        Texture,            // 7
        Elevation,          // 8
        ColorOptions,       // 9
        DyeOptions          // 10
    };


    /// <summary> Startup flat's set data variables structure. </summary>
    struct StartData
    {
        /// <summary> The language ini file name. </summary>
        public string[] langIniName;
        /// <summary> The application and flat's settings ini file name. </summary>
        public string settingsIniName;
        /// <summary> The flat types ini file name. </summary>
        public string flatTypesIniName;
        /// <summary> The color options ini file name. </summary>
        public string colorOptionsIniName;
        /// <summary> The dye options ini file name. </summary>
        public string dyeOptionsIniName;
        /// <summary> The static objects ini file name. </summary>
        public string staticObjectsIniName;
    };

    /// <summary> Flat type data variables structure. </summary>
    struct FlatTypeData
    {
        /// <summary> The icon - GUI image. </summary>
        public Texture icon;
        /// <summary> Prefab of the flat. </summary>
        public GameObject flat;
        /// <summary> The controller. </summary>
        public FlatController controller;
        /// <summary> Start point of the FPP camera. </summary>
        public GameObject fppPoint;
        /// <summary> Point of rotation of the orbit camera. </summary>
        public GameObject orbitPoint;
        /// <summary> An animation mode animated object. </summary>
        public GameObject animModeParent;
        /// <summary> The gizmo point game object in the hierarchy. </summary>
        public GameObject gizmoPoint;
        /// <summary> The gizmo setter - object which allows set gizmo on gizmo point. </summary>
        public GameObject gizmoSetter;
        /// <summary> Full name of the flat shown in the application GUI. </summary>
        public string fullName;
    };

    /// <summary> Color option variables structure. </summary>
    struct ColorOptionData
    {
        /// <summary> GUI color image (preview). </summary>
        public Texture icon;
        /// <summary> Model textures. </summary>
        public Material[] materials;
    };

    /// <summary> Elevation variables structure. </summary>
    struct ElevationData
    {
        /// <summary> GUI elevation image (preview). </summary>
        public Texture icon;
        /// <summary> Elevation's materials. </summary>
        public Material[] materials;
        /// <summary> Numbers of elements which need change texture when the elevation change. </summary>
        public int[] elevationElementsNr;
        /// <summary> Mapping of indexes of additional materials. </summary>
        public int[] elevationsElementsMaterialIndex;
        /// <summary> Additional elevation's materials. </summary>
        public Material[] elevationElementsMaterials;
    };

    /// <summary> Dye element variables structure. </summary>
    struct DyeData
    {
        /// <summary> The icon - GUI image. </summary>
        public Texture icon;
        /// <summary> Color of the dye. </summary>
        public Color color;
    };

    /// <summary> Flat sketches variables structure. </summary>
    struct FlatSketchesData
    {
        /// <summary> Flag indicates are flat sketches available. </summary>
        public bool areAvailable;
        /// <summary> Flag indicates are flat sketches disabled. </summary>
        public bool areDisabled;
        /// <summary> Sketches scheme data. </summary>
        public SketchesScheme sketchesScheme;
        /// <summary> Cached sketches data to omit repeated downloading when owner of the script is changed. </summary>
        public SketchData[][] sketchesData;
    };

    /// <summary> Sketches scheme enumeration. </summary>
    public enum SketchesScheme
    {
        /// <summary> There's only one set, available on one floor. </summary>
        OneSingle,
        /// <summary> There are two sets but only one is available, only on one floor - data source port is shown on the camera. </summary>
        ManySingle,
        /// <summary> There are two sets and they're both available. There are two UI data source switches. </summary>
        Double,
        /// <summary> There are various sets - more then 2 or 2 sets with different number of elements. There's one UI data source switch with combobox. </summary>
        Various
    };

    /// <summary> Sketches data structure. </summary>
    struct SketchData
    {
        /// <summary> The icon image. </summary>
        public Texture icon;
        /// <summary> The sketch image. </summary>
        public Texture sketch;
        /// <summary> URL of sketch's icon image. </summary>
        public string iconURL;
        /// <summary> URL of sketch's image. </summary>
        public string sketchURL;
        /// <summary> URL of printable sketch's image. </summary>
        public string printableSketchURL;

        /// <summary> Flag indicates icon is downloading. </summary>
        public bool isIconDownloading;
        /// <summary> Flag indicates sketch is downloading. </summary>
        public bool isSketchDownloading;
    };

    /// <summary> Flat visuals variables structure. </summary>
    struct FlatVisualsData
    {
        /// <summary> Flag indicates flat visuals are available. </summary>
        public bool areAvailable;
        /// <summary> Flag indicates flat visuals are disabled. </summary>
        public bool areDisabled;
        /// <summary> Flat visuals table cached to omit repeated downloading when flat type ids changed. </summary>
        public VisualsData[][] visualsData;
    };


    /// <summary> Visuals data structure. </summary>
    struct VisualsData
    {
        /// <summary> Image of the visual. </summary>
        public Texture visual;
        /// <summary> URL of the visual's image. </summary>
        public string visualURL;

        /// <summary> Flag indicates visual is downloading. </summary>
        public bool isDownloading;
    };


    /// <summary> Static object database structure. </summary>
    struct StaticObjectData
    {
        /// <summary> The icon image - preview. </summary>
        public Texture icon;
        /// <summary> The static object prefab. </summary>
        public GameObject prefab;
    };
    #endregion

    #region Private variables

    /// <summary> Array with startup informations. </summary>
    StartData[] startUpData;

    /// <summary> Flag indicatings is startup data ready. </summary>
    bool startUpDataReady = false;

    /// <summary> Tables with flat type information (language-indipendent). </summary>
    static FlatTypeData[][] flatTypeDB;

    /// <summary> Flat sketches data. </summary>
    static FlatSketchesData flatSketchesDB;
    
    /// <summary> Flat visuals data. </summary>
    static FlatVisualsData flatVisualsDB;

    /// <summary> Table with elevation options. </summary>
    static ElevationData[][] elevationDB;

    /// <summary> Table with color options. </summary>
    static ColorOptionData[][] colorOptionsDB;

    /// <summary> Total number of color options. </summary>
    int totalColorOptionsCount;

    /// <summary> Number of ready color options ready. </summary>
    int readyColorOptionsCount;

    /// <summary> Table with color options. </summary>
    DyeData[][] dyeDB;

    /// <summary> Table with static objects options. </summary>
    StaticObjectData[][] staticObjectDB;


    /// <summary> Downloaded ini file from SDContent or local path while offline. </summary>
    string downloadedXML = string.Empty;

    /// <summary> Downloaded asset bundle with flat types. </summary>
    AssetBundle downloadedBundle;

    /// <summary> Downloaded texture for elevations. </summary>
    Texture downloadedImage;
    #endregion


    #region Public variables

    /// <summary> Standart flat's material. </summary>
    public Material standardMaterial;

    /// <summary> Use mipmaps. </summary>
    public bool useMipMaps = false;
	
	#endregion
	
    #region Properties

    /// <summary> The singleton property.</summary>
    public static FlatDatabase Get
    {
        get
        {
            return instance;
        }
    }


    /// <summary> Flag indicatings is startup data ready. </summary>
    public bool StartUpDataReady
    {
        get
        {
            return startUpDataReady;
        }
    }


    /// <summary> Gets a total number of color options. </summary>
    /// <value> The total number of color options. </value>
    public int TotalColorOptionsCount
    {
        get
        {
            return totalColorOptionsCount;
        }
    }


    /// <summary> Gets a total number of color options ready. </summary>
    /// <value> The ready number of color options. </value>
    public int ReadyColorOptionsCount
    {
        get
        {
            return readyColorOptionsCount;
        }
    }
    #endregion
	
    #region Methods

    /// <summary> Called when the object will be created. </summary>
    void Awake()
    {
        // Only the first instance becomes the singleton. A later duplicate removes just this
        // component and leaves its GameObject in place.
        if ( instance == null )
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning( "Component 'MainCameraLite' is duplicated!" );
            Destroy( this );
        }
    }


    /// <summary> Called when this object will be destroyed. </summary>
    void OnDestroy()
    {
        // Only the instance reference is cleared. The static tables keep their data after this
        // object is destroyed.
        if (instance == this)
        {
            instance = null;
        }
    }


    /// <summary> Loads an all start up data from one ini file. </summary>
    /// <param name="path"> The full path of the ini file. </param>
    public IEnumerator LoadStartUpData( string path )
    {
        // DownloadXML writes its result into downloadedXML, and a failed download leaves it null
        // or empty.
        yield return StartCoroutine( DownloadXML( path ) );
        if ( ! string.IsNullOrEmpty( downloadedXML ) )
        {
            ParseAllStartUpData( downloadedXML );
        }
        else
        {
            Debug.LogError( "Can't download start up INI file!" );
        }
    }


    /// <summary> Parses the informations from xml data file. </summary>
    /// <param name="xml"> The xml content. </param>
    void ParseAllStartUpData( string xml )
    {
        XmlNode xmlNode, sourceNode, dataText;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml( xml );

        // The start-up file is read from the document's first child. Each child of that node is
        // one start-up set, indexed from 0 in document order.
        xmlNode = xmlText.FirstChild;
        if ( xmlNode != null && xmlNode.ChildNodes.Count != 0 )
        {
            // Fields whose tags are missing stay null.
            startUpData = new StartData[xmlNode.ChildNodes.Count];

            for ( int i = 0; i < xmlNode.ChildNodes.Count; i++ )
            {
                sourceNode = xmlNode.ChildNodes[i];

                dataText = sourceNode.SelectSingleNode( "./LANG_INI" );
                if ( dataText != null )
                {
                    // Every child of LANG_INI is one language file name, in language index order.
                    startUpData[i].langIniName = new string[dataText.ChildNodes.Count];
                    for ( int j = 0; j < dataText.ChildNodes.Count; j++ )
                    {
                        startUpData[i].langIniName[j] = dataText.ChildNodes[j].InnerText;
                    }
                }
                dataText = sourceNode.SelectSingleNode( "./SETTINGS_INI_NAME" );
                if ( dataText != null )
                {
                    startUpData[i].settingsIniName = dataText.InnerText;
                }
                dataText = sourceNode.SelectSingleNode( "./FLAT_INI_NAME" );
                if ( dataText != null )
                {
                    startUpData[i].flatTypesIniName = dataText.InnerText;
                }
                dataText = sourceNode.SelectSingleNode( "./COLOR_OPTIONS_INI_NAME" );
                if ( dataText != null )
                {
                    startUpData[i].colorOptionsIniName = dataText.InnerText;
                }
                dataText = sourceNode.SelectSingleNode( "./DYE_OPTIONS_INI_NAME" );
                if ( dataText != null )
                {
                    startUpData[i].dyeOptionsIniName = dataText.InnerText;
                }
                dataText = sourceNode.SelectSingleNode( "./STATIC_OBJECTS_INI_NAME" );
                if ( dataText != null )
                {
                    startUpData[i].staticObjectsIniName = dataText.InnerText;
                }
            }

            // The ready flag is set only after every set has been parsed. An empty file leaves it
            // false.
            startUpDataReady = true;
        }
        else
        {
            Debug.LogError( "Start Up Xml data file is empty!" );
        }
    }


    /// <summary> Gets a full language ini file name's. </summary>
    /// <param name="pickedFlatNr"> The picked flat nr. </param>
    /// <param name="langNr"> The lang nr. </param>
    /// <returns> The language initialise file name. </returns>
    public string GetLangFileName( int pickedFlatNr, int langNr )
    {
        // A pickedFlatNr or langNr past the end of the arrays gives null instead of throwing.
        if ( ( startUpData != null ) && ( startUpData.Length > pickedFlatNr ) && ( startUpData[pickedFlatNr].langIniName.Length > langNr ) )
        {
            return startUpData[pickedFlatNr].langIniName[langNr];
        }
        else
        {
            return null;
        }
    }


    /// <summary> Gets a full settings file name. </summary>
    /// <param name="pickedFlatNr"> The picked flat nr. </param>
    /// <returns> The settings initialise file name. </returns>
    public string GetSettingsFileName( int pickedFlatNr )
    {
        // A pickedFlatNr past the end gives null.
        if ( ( startUpData != null ) && ( startUpData.Length > pickedFlatNr ) )
        {
            return startUpData[pickedFlatNr].settingsIniName;
        }
        else
        {
            return null;
        }
    }


    /// <summary> Loads the flat's data from startup xml file. </summary>
    /// <param name="_pickedFlatNr"> The picked flat nr. </param>
    /// <param name="_dataPath"> Full path to SDContent folder. </param>
    /// <param name="_loadFlatFromBundle"> Is the model loaded from a bundle. </param>
    /// <returns> Iterator. </returns>
    public IEnumerator LoadFlatsData( int _pickedFlatNr, string _dataPath, bool _loadFlatFromBundle = true )
    {
        // Each options file is optional. The name "NULL", in any case, skips it silently, while an
        // empty or missing name logs an error.
        if ( ! string.IsNullOrEmpty( startUpData[_pickedFlatNr].colorOptionsIniName ) )
        {
            if ( startUpData[_pickedFlatNr].colorOptionsIniName.ToUpper() != "NULL" )
            {
                // Files are loaded strictly one after another because all downloads share
                // downloadedXML. Each file is parsed before the next download overwrites it.
                yield return StartCoroutine( DownloadXML( _dataPath + "/XMLs/" + startUpData[_pickedFlatNr].colorOptionsIniName ) );

                if ( ! string.IsNullOrEmpty( downloadedXML ) )
                {
                    yield return StartCoroutine( LoadColorOptionsDatabase( downloadedXML, _dataPath ) );
                }
                else
                {
                    Debug.LogError( "Can't download color options ini file!" );
                }
            }
        }
        else
        {
            Debug.LogError( "Color options DB file name is empty!" );
        }

        if ( ! string.IsNullOrEmpty( startUpData[_pickedFlatNr].dyeOptionsIniName ) )
        {
            if ( startUpData[_pickedFlatNr].dyeOptionsIniName.ToUpper() != "NULL" )
            {
                yield return StartCoroutine( DownloadXML( _dataPath + "/XMLs/" + startUpData[_pickedFlatNr].dyeOptionsIniName ) );

                if ( ! string.IsNullOrEmpty( downloadedXML ) )
                {
                    LoadDyeOptionsDatabase( downloadedXML );
                }
                else
                {
                    Debug.LogError( "Can't download dye options ini file!" );
                }
            }
        }
        else
        {
            Debug.LogError( "Dye options DB file name is empty!" );
        }

        if ( ! string.IsNullOrEmpty( startUpData[_pickedFlatNr].staticObjectsIniName ) )
        {
            if ( startUpData[_pickedFlatNr].staticObjectsIniName.ToUpper() != "NULL" )
            {
                yield return StartCoroutine( DownloadXML( _dataPath + "/XMLs/" + startUpData[_pickedFlatNr].staticObjectsIniName ) );

                if ( !string.IsNullOrEmpty( downloadedXML ) )
                {
                    yield return StartCoroutine( LoadStaticObjectsDatabase( downloadedXML ) );
                }
                else
                {
                    Debug.LogError( "WD: can't download static objects ini file!" );
                }
            }
        }
        else
        {
            Debug.LogError( "WD: static objects DB file name is empty!" );
        }

        // Flat types are loaded last and have no "NULL" skip, so every picked set must name a flat
        // types file.
        if ( startUpData[_pickedFlatNr].flatTypesIniName != string.Empty )
        {
            yield return StartCoroutine( DownloadXML( _dataPath + "/XMLs/" + startUpData[_pickedFlatNr].flatTypesIniName ) );

            if ( ! string.IsNullOrEmpty( downloadedXML ) )
            {
                yield return StartCoroutine( LoadFlatTypesDatabase( downloadedXML, _dataPath, _loadFlatFromBundle ) );
            }
            else
            {
                Debug.LogError( "ERROR: can't download flat types ini file!" );
            }
        }
        else
        {
            Debug.LogError( "Flat types file name is empty!" );
        }
    }
	#endregion
	
    #region Private functions

    /// <summary> Loads flat types data from xml file. </summary>
    /// <param name="_xml"> The text with xml content. </param>
    /// <param name="_dataPath"> Full path to SDContent folder. </param>
    /// <param name="_loadFlatFromBundle"> Load flat types from asset bundle. </param>
    /// <returns> Iterator. </returns>
    IEnumerator LoadFlatTypesDatabase( string _xml, string _dataPath, bool _loadFlatFromBundle )
    {
        // variables needed to create flat type data
        GameObject _prefab = null;
        // _icon, _prefab and _flatFullName are declared outside the loop. An entry that lacks
        // ICON, PREFAB or FULL_NAME therefore keeps the values of the previous flat.
        Texture _icon = null;
        string _flatFullName = string.Empty;
        string _bundleName = string.Empty;

        XmlDocument _xmlText = new XmlDocument();
        _xmlText.XmlResolver = null;
        _xmlText.LoadXml( _xml );
        // Comments are stripped after loading because XmlDocument keeps them as child nodes, and
        // every loop below indexes ChildNodes by position. A comment left between two SETS entries
        // would count as a set, and reading its SCENE or PREFAB child would then fail.
        _xmlText.InnerXml = Regex.Replace( _xmlText.InnerXml, @"(<!--.*?-->)", string.Empty, RegexOptions.Singleline );

        XmlNode _xmlNode = _xmlText.LastChild;
        if ( _xmlNode != null && _xmlNode.ChildNodes.Count != 0 )
        {
            /* first download bundle file, second
             * load scenes from xml file and finally
             * load flats prefabs and their textures */

            XmlNode _dataNode;
            if ( _loadFlatFromBundle )
            {
                _dataNode = _xmlNode.SelectSingleNode( "./BUNDLE" );
                _bundleName = _dataNode.InnerText;
                yield return StartCoroutine( DownloadBundle( _dataPath + "/Bundles/" + _bundleName ) );
                if ( downloadedBundle == null )
                {
                    Debug.LogError( "Can't download flat types asset bundle!" );
                    yield return null;
                }
            }

            _xmlNode = _xmlNode.SelectSingleNode( "./SETS" );

            // here's read all data about base flats
            InitFlatTypeDatabase( _xmlNode.ChildNodes.Count );
            for ( int i = 0; i < _xmlNode.ChildNodes.Count; i++ )
            {
                _dataNode = _xmlNode.ChildNodes[i];

                InitFlatTypeDatabaseSet( i, _dataNode.ChildNodes.Count );
                for ( int j = 0; j < _dataNode.ChildNodes.Count; j++ )
                {
                    // first: load object from scene to show in Unity's hierarchy
                    XmlNode _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./SCENE" );
                    if ( _tempNode != null )
                    {
                        // The flat's scene is loaded additively so that already loaded flats stay
                        // in memory. The coroutine waits for the load before the scene can be made
                        // active.
                        yield return SceneManager.LoadSceneAsync( _tempNode.InnerText, LoadSceneMode.Additive );
                        // Making the new scene active means that objects created from here on are
                        // placed in it.
                        SceneManager.SetActiveScene( SceneManager.GetSceneByName( _tempNode.InnerText ) );

                        _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./PREFAB" );
                        if ( _tempNode != null )
                        {
                            string _prefabName = _tempNode.InnerText;
                            _prefab = GameObject.Find( _prefabName );
                        }
                    }
                    else if ( _loadFlatFromBundle )
                    {
                        _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./PREFAB" );
                        if ( _tempNode != null )
                        {
                            // second if there's no scene load the prefab and get texture
                            string _prefabName = _tempNode.InnerText;
                            // The prefab is loaded asynchronously so that a large model does not
                            // block the frame. The coroutine resumes only when the request is
                            // done.
                            AssetBundleRequest aBR = downloadedBundle.LoadAssetAsync( _prefabName, typeof( GameObject ) );
                            yield return aBR;
                            _prefab = aBR.asset as GameObject;
                            // The database keeps a live instance, not the bundle asset. SetActive,
                            // GetComponent and hierarchy searches below therefore act on an object
                            // in the scene.
                            _prefab = Instantiate( _prefab ) as GameObject;

                            // The ICON node is required whenever PREFAB is given. The icon is
                            // loaded while the bundle is still open, before the Unload below.
                            string _iconName = _dataNode.ChildNodes[j].SelectSingleNode( "./ICON" ).InnerText;
                            _icon = ( Texture )downloadedBundle.LoadAsset( _iconName );
                        }
                    }

                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./FULL_NAME" );
                    if ( _tempNode != null )
                    {
                        _flatFullName = _tempNode.InnerText;
                    }

                    // third: get names of gizmo's points if they are defined
                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./ORBIT_POINT_NAME" );
                    string _orbitPointName = _tempNode != null ? _tempNode.InnerText : string.Empty;

                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./ANIMATION_MODE_PARENT_NAME" );
                    string _animModeParentName;
                    if ( _tempNode != null )
                    {
                        _animModeParentName = _tempNode.InnerText;
                    }
                    else
                    {
                        _animModeParentName = string.Empty;
                    }

                    // fourth: create flat's data
                    AddFlatTypeToDatabase( i, j, _icon, _prefab, _flatFullName, _orbitPointName, _animModeParentName, string.Empty, string.Empty );

                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./HIDE_OBJECTS" );
                    if ( _tempNode != null && _tempNode.ChildNodes.Count != 0 )
                    {
                        // The hide options array is sized before SetFlatTypeHideObject fills it by
                        // index k. When HIDE_OBJECTS is absent, the size-0 call below still
                        // initialises the data.
                        InitFlatTypeHideOptions( i, j, _tempNode.ChildNodes.Count );

                        for ( int k = 0; k < _tempNode.ChildNodes.Count; k++ )
                        {
                            // initialization, inside variables
                            int obNb = _tempNode.ChildNodes[k].SelectSingleNode( "./GO_NAMES" ).ChildNodes.Count;
                            string[] objNames = new string[obNb];
                            for ( int l = 0; l < obNb; l++ )
                            {
                                objNames[l] = _tempNode.ChildNodes[k].SelectSingleNode( "./GO_NAMES" ).ChildNodes[l].InnerText;
                            }

                            if ( _tempNode.ChildNodes[k].SelectSingleNode( "./SCRAP_OBJECTS" ) == null )
                            {
                                obNb = 0;
                            }
                            else
                            {
                                obNb = _tempNode.ChildNodes[k].SelectSingleNode( "./SCRAP_OBJECTS" ).ChildNodes.Count;
                            }
                            string[] scrapObjNames = new string[obNb];
                            for ( int l = 0; l < obNb; l++ )
                            {
                                scrapObjNames[l] = _tempNode.ChildNodes[k].SelectSingleNode( "./SCRAP_OBJECTS" ).ChildNodes[l].InnerText;
                            }

                            bool _isActive, _daytimeOnly;
                            int _exceptive;
                            // EXCEPTIVE_HO defaults to -1 when it is absent. When it is present it
                            // must be an integer, because int.Parse throws on anything else.
                            if ( _tempNode.ChildNodes[k].Attributes["EXCEPTIVE_HO"] != null )
                            {
                                _exceptive = int.Parse( _tempNode.ChildNodes[k].Attributes["EXCEPTIVE_HO"].Value );
                            }
                            else
                            {
                                _exceptive = -1;
                            }
                            // Only the exact uppercase value "FALSE" turns the option off by
                            // default. "false" or any other text leaves it active.
                            if ( ( _tempNode.ChildNodes[k].Attributes["ACTIVE"] != null ) && _tempNode.ChildNodes[k].Attributes["ACTIVE"].Value == "FALSE" )
                            {
                                _isActive = false;
                            }
                            else
                            {
                                _isActive = true;
                            }
                            // DAYTIME_ONLY is compared case-insensitively, unlike ACTIVE, so both
                            // "true" and "TRUE" enable it.
                            if ( _tempNode.ChildNodes[k].Attributes["DAYTIME_ONLY"] != null && _tempNode.ChildNodes[k].Attributes["DAYTIME_ONLY"].Value.ToLower() == "true" )
                            {
                                _daytimeOnly = true;
                            }
                            else
                            {
                                _daytimeOnly = false;
                            }
                            SetFlatTypeHideObject( i, j, k, objNames, scrapObjNames, _exceptive, _isActive, _daytimeOnly );
                        }
                    }
                    else
                    {
                        // An empty hide options array is still created so that the controller
                        // never holds uninitialised hide data.
                        InitFlatTypeHideOptions( i, j, 0 );
                    }

                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./EDIT_OBJECTS" );
                    if ( _tempNode != null && _tempNode.ChildNodes.Count != 0 )
                    {
                        bool _isOutdoor = false;
                        int _order = -1;
                        // Groups are sized first, then each group is sized by its element count,
                        // then its elements are filled. InitFlatEditGroupsLocations runs only
                        // after all groups are complete.
                        InitFlatEditGroups( i, j, _tempNode.ChildNodes.Count );
                        for ( int k = 0; k < _tempNode.ChildNodes.Count; k++ )
                        {
                            // init
                            if ( _tempNode.ChildNodes[k].Attributes["OUTDOOR"] != null && _tempNode.ChildNodes[k].Attributes["OUTDOOR"].Value.ToLower() == "true" )
                            {
                                _isOutdoor = true;
                            }
                            else
                            {
                                _isOutdoor = false;
                            }
                            // This resets the default for every group, so one group's ORDER never
                            // carries over to the next.
                            _order = k;
                            if ( _tempNode.ChildNodes[k].Attributes["ORDER"] != null )
                            {
                                // ORDER falls back to the group's position k when the attribute is
                                // missing. When it is present but not an integer, TryParse still
                                // overwrites _order with 0, so ORDER="x" gives 0, not k.
                                int.TryParse( _tempNode.ChildNodes[k].Attributes["ORDER"].Value, out _order );
                            }

                            InitFlatEditGroup( i, j, k, _tempNode.ChildNodes[k].ChildNodes.Count, _isOutdoor, _order );

                            // object's names
                            for ( int l = 0; l < _tempNode.ChildNodes[k].ChildNodes.Count; l++ )
                            {
                                string _objName = _tempNode.ChildNodes[k].ChildNodes[l].InnerText;
                                SetFlatEditElement( i, j, k, l, _objName );
                            }
                        }

                        // Locations are set up only after every group and element has been added.
                        InitFlatEditGroupsLocations( i, j );
                    }
                    else
                    {
                        // A flat without EDIT_OBJECTS still gets an empty group array.
                        InitFlatEditGroups( i, j, 0 );
                    }

                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./SURROUNDINGS" );
                    if ( _tempNode != null && _tempNode.ChildNodes.Count != 0 )
                    {
                        XmlNode surroundingNode = _tempNode.SelectSingleNode( "./FLAT_OBJECTS" );
                        XmlNode hideNode = _tempNode.SelectSingleNode( "./HIDE_OBJECTS" );

                        // create base structure of linesets
                        if ( ( surroundingNode != null && surroundingNode.ChildNodes.Count != 0 ) || ( hideNode != null && hideNode.ChildNodes.Count != 0 ) )
                        {
                            InitFlatSurroundings( i, j );

                            // first: temporary tables and dataNode;
                            int tempArrayLength = 0, tempArrayLength2 = 0;
                            if ( surroundingNode != null )
                            {
                                tempArrayLength = surroundingNode.ChildNodes.Count;
                            }
                            if ( hideNode != null )
                            {
                                tempArrayLength2 = hideNode.ChildNodes.Count;
                            }
                            string[] tempNames = new string[tempArrayLength];
                            int[] tempNumbers = new int[tempArrayLength2];

                            // second: download data
                            for ( int k = 0; k < tempArrayLength; k++ )
                            {
                                tempNames[k] = surroundingNode.ChildNodes[k].InnerText;
                            }
                            for ( int k = 0; k < tempArrayLength2; k++ )
                            {
                                // Surrounding hide entries are hide option numbers written as
                                // integers, and int.Parse throws on other text.
                                tempNumbers[k] = int.Parse( hideNode.ChildNodes[k].InnerText );
                            }

                            // third: fill table with linesets data
                            SetFlatSurroundings( i, j, tempNames, tempNumbers );
                        }
                        else
                        {
                            Debug.LogError( "SURROUNDINGS is available but data is incomplete!" );
                        }
                    }

                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./FIRST_FLOOR" );
                    // The first floor is read only when AVAILABLE is exactly "TRUE" in uppercase
                    // and the node has children. Any other value skips the whole block.
                    if ( _tempNode != null && _tempNode.Attributes["AVAILABLE"] != null && _tempNode.Attributes["AVAILABLE"].Value == "TRUE" && _tempNode.ChildNodes.Count != 0 )
                    {       
                        string[] flatElements = null;
                        int[] hideElementsNumbers = null;
                        string[][] scrapElements = null;
                        // A border height of 2.85 is used when FLOORS_BORDER_FROM_GROUND is
                        // absent.
                        float floorsBorderFromGround = 2.85f;

                        XmlNode temporaryNode, temporaryNode2;

                        // The first floor data is allocated before the gathered arrays are stored.
                        InitFlatFirstFloor( i, j );

                        // we get names of game objects needed to activate when the first floor is set to be active
                        temporaryNode = _tempNode.SelectSingleNode( "./FLAT_OBJECTS" );
                        if ( temporaryNode != null && temporaryNode.ChildNodes.Count != 0 )
                        {
                            flatElements = new string[temporaryNode.ChildNodes.Count];

                            for ( int k = 0; k < temporaryNode.ChildNodes.Count; k++ )
                            {
                                flatElements[k] = temporaryNode.ChildNodes[k].InnerText;
                            }
                        }
                        else
                        {
                            // Missing lists become empty arrays, never null, so SetFlatFirstFloor
                            // can read .Length on all of them.
                            flatElements = new string[0];
                        }

                        // we get names of game objects needed to can to be active through first floor activation
                        temporaryNode = _tempNode.SelectSingleNode( "./HIDE_OBJECTS" );
                        if ( temporaryNode != null && temporaryNode.ChildNodes.Count != 0 )
                        {
                            hideElementsNumbers = new int[temporaryNode.ChildNodes.Count];

                            for ( int k = 0; k < temporaryNode.ChildNodes.Count; k++ )
                            {
                                // First floor hide entries are integer hide option numbers.
                                hideElementsNumbers[k] = int.Parse( temporaryNode.ChildNodes[k].InnerText );
                            }
                        }
                        else
                        {
                            hideElementsNumbers = new int[0];
                        }

                        // additional questionable elements
                        temporaryNode = _tempNode.SelectSingleNode( "./SCRAP_OBJECTS" );
                        if ( temporaryNode != null && temporaryNode.ChildNodes.Count != 0 )
                        {
                            scrapElements = new string[temporaryNode.ChildNodes.Count][];

                            for ( int k = 0; k < temporaryNode.ChildNodes.Count; k++ )
                            {
                                temporaryNode2 = temporaryNode.ChildNodes[k];
                                scrapElements[k] = new string[temporaryNode2.ChildNodes.Count];
                                for ( int l = 0; l < temporaryNode2.ChildNodes.Count; l++ )
                                {
                                    scrapElements[k][l] = temporaryNode2.ChildNodes[l].InnerText;
                                }
                            }
                        }
                        else
                        {
                            scrapElements = new string[0][];
                        }

                        // at least - high of border
                        temporaryNode = _tempNode.SelectSingleNode( "./FLOORS_BORDER_FROM_GROUND" );
                        if ( temporaryNode != null )
                        {
                            floorsBorderFromGround = float.Parse( temporaryNode.InnerText, CultureInfo.InvariantCulture );
                        }

                        // save gathered information
                        SetFlatFirstFloor(i, j, flatElements, hideElementsNumbers, scrapElements, floorsBorderFromGround);
                    }

                    // garden mode data
                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./GARDEN_MODE" );
                    if ( _tempNode != null && _tempNode.ChildNodes.Count != 0 )
                    {
                        XmlNode tempNode = null;
                        // Garden and colour scheme data go to the FlatController on the flat
                        // instance kept for this entry.
                        FlatController fC = _prefab.GetComponent<FlatController>();

                        // fence data
                        tempNode = _tempNode.SelectSingleNode( "./DEFAULT_FENCE" );
                        if ( tempNode != null && tempNode.ChildNodes.Count != 0 )
                        {
                            XmlNode itemNode = tempNode.SelectSingleNode( "./POST" );
                            if ( itemNode != null )
                            {
                                // POST and BASE need integer SET, NR and MATERIAL_NR attributes. A
                                // missing attribute throws.
                                fC.InitPostData( int.Parse( itemNode.Attributes["SET"].Value ), int.Parse( itemNode.Attributes["NR"].Value ), int.Parse( itemNode.Attributes["MATERIAL_NR"].Value ) );
                            }

                            itemNode = tempNode.SelectSingleNode( "./BASE" );
                            if ( itemNode != null )
                            {
                                fC.InitBaseData( int.Parse( itemNode.Attributes["SET"].Value ), int.Parse( itemNode.Attributes["NR"].Value ), int.Parse( itemNode.Attributes["MATERIAL_NR"].Value ) );
                            }
                        }

                        tempNode = _tempNode.SelectSingleNode( "./OBJECTS_TO_DELETE" );
                        if ( tempNode != null && tempNode.ChildNodes.Count != 0 )
                        {
                            // The array is sized first and then filled by position k.
                            fC.InitObjectsToDelete( tempNode.ChildNodes.Count );

                            for ( int k = 0; k < tempNode.ChildNodes.Count; k++ )
                            {
                                fC.AddObjectToDeleteName( k, tempNode.ChildNodes[k].InnerText );
                            }
                        }
                    }

                    // color schemes data
                    _tempNode = _dataNode.ChildNodes[j].SelectSingleNode( "./COLOR_SCHEMES" );
                    if ( _tempNode != null && _tempNode.ChildNodes.Count != 0 )
                    {
                        XmlNode tempNode = null, itemNode = null;
                        FlatController fC = _prefab.GetComponent<FlatController>();

                        // data for references to edit objects
                        tempNode = _tempNode.SelectSingleNode( "./OBJECTS" );
                        if ( tempNode != null && tempNode.ChildNodes.Count != 0 )
                        {
                            fC.InitColorSchemesObjects( tempNode.ChildNodes.Count );

                            for ( int k = 0; k < tempNode.ChildNodes.Count; k++ )
                            {
                                fC.AddColorSchemesObject( k, int.Parse( tempNode.ChildNodes[k].Attributes["GROUP"].Value ), int.Parse( tempNode.ChildNodes[k].Attributes["NR"].Value ) );
                            }
                        }
                        else
                        {
                            Debug.LogError( "There's no EDIT OBJECTS set in COLOR SCHEMES!" );
                        }

                        // data for schemes
                        tempNode = _tempNode.SelectSingleNode( "./SCHEMES" );
                        if ( tempNode != null && tempNode.ChildNodes.Count != 0 )
                        {
                            fC.InitColorSchemes( tempNode.ChildNodes.Count );

                            // elements
                            for ( int k = 0; k < tempNode.ChildNodes.Count; k++ )
                            {
                                for ( int l = 0; l < tempNode.ChildNodes[k].ChildNodes.Count; l++ )
                                {
                                    // color option trigger
                                    itemNode = tempNode.ChildNodes[k].ChildNodes[l].SelectSingleNode( "./COLOR_OPTION" );
                                    if ( itemNode != null )
                                    {
                                        // COLOR_OPTION and the dye triggers are independent, so
                                        // one element can set both a colour option and a dye.
                                        fC.AddColorSchemesColorOption( k, l, int.Parse( itemNode.Attributes["SET"].Value ), int.Parse( itemNode.Attributes["NR"].Value ) );
                                    }

                                    // dye trigger
                                    itemNode = tempNode.ChildNodes[k].ChildNodes[l].SelectSingleNode( "./DYE" );
                                    if ( itemNode != null )
                                    {
                                        // DYE takes precedence. CUSTOM_DYE is looked at only when
                                        // DYE is absent, and its R, G and B values are integers.
                                        fC.AddColorSchemesDye( k, l, int.Parse( itemNode.Attributes["SET"].Value ), int.Parse( itemNode.Attributes["NR"].Value ) );
                                    }
                                    else
                                    {
                                        // custom dye trigger
                                        itemNode = tempNode.ChildNodes[k].ChildNodes[l].SelectSingleNode( "./CUSTOM_DYE" );
                                        if ( itemNode != null )
                                        {
                                            // Custom dye channels are handed over as integers,
                                            // unlike the dye database, which divides by 255 here.
                                            fC.AddColorSchemesCustomDye( k, l, int.Parse( itemNode.Attributes["R"].Value ), int.Parse( itemNode.Attributes["G"].Value ), int.Parse( itemNode.Attributes["B"].Value ) );
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Debug.LogError( "There's no SCHEMES set in COLOR SCHEMES!" );
                        }
                    }

                    // Every flat is loaded hidden and stays hidden until it is picked.
                    SetFlatActive( i, j, false );
                }
            }

            // The bundle is released once every flat is loaded. The loaded scenes, GameObject
            // instances and icons remain usable afterwards.
            if ( _loadFlatFromBundle && downloadedBundle != null )
            {
                downloadedBundle.Unload( false );
            }

            // here's read all data about sketches
            _xmlNode = _xmlText.LastChild.SelectSingleNode( "SKETCHES" );
            // Sketches are read only when the AVAILABLE attribute is exactly "TRUE". When the
            // attribute is missing from an existing SKETCHES node, reading .Value throws.
            if ( _xmlNode != null && _xmlNode.Attributes["AVAILABLE"].Value == "TRUE" )
            {
                SetSketchesDatabaseAvailability( true, _xmlNode.ChildNodes.Count );

                // Only the first two sets fit the two floor rows.
                for ( int i = 0; i < _xmlNode.ChildNodes.Count && i < 2; i++ )
                {
                    _dataNode = _xmlNode.ChildNodes[i];

                    if ( _dataNode != null && _dataNode.ChildNodes.Count != 0 )
                    {
                        InitSketchesCountInFloor( i, _dataNode.ChildNodes.Count );

                        for ( int j = 0; j < _dataNode.ChildNodes.Count; j++ )
                        {
                            string _iURL = _dataNode.ChildNodes[j].SelectSingleNode( "./ICON" ).InnerText;
                            string _sURL = _dataNode.ChildNodes[j].SelectSingleNode( "./IMAGE" ).InnerText;
                            string _pURL = _dataNode.ChildNodes[j].SelectSingleNode( "./PRINT" ).InnerText;
                            AddSketchesURLs( i, j, _iURL, _sURL, _pURL );
                        }
                    }
                    else
                    {
                        InitSketchesCountInFloor( i, 0 );
                    }
                }

                // The scheme is derived only after every floor row has been filled.
                AddingSketchesDataIsDone();
            }
            else
            {
                // With sketches off, the sketchesData array from an earlier load is kept.
                SetSketchesDatabaseAvailability( false, 0 );
            }

            // here's read all data about visuals
            _xmlNode = _xmlText.LastChild.SelectSingleNode( "VISUALS" );
            // Visuals follow the same AVAILABLE == "TRUE" rule as sketches.
            if ( _xmlNode != null && _xmlNode.Attributes["AVAILABLE"].Value == "TRUE" )
            {
                SetVisualsDatabaseAvailability( true );

                // This also clears the disabled flag, so reloading visuals enables them again.
                InitVisualsSetsCount( _xmlNode.ChildNodes.Count );

                for ( int i = 0; i < _xmlNode.ChildNodes.Count; i++ )
                {
                    _dataNode = _xmlNode.ChildNodes[i];

                    if ( _dataNode != null && _dataNode.ChildNodes.Count != 0 )
                    {
                        InitVisualsPerSetCount( i, _dataNode.ChildNodes.Count );

                        for ( int j = 0; j < _dataNode.ChildNodes.Count; j++ )
                        {
                            string _url = _dataNode.ChildNodes[j].InnerText;
                            AddVisualURL( i, j, _url );
                        }
                    }
                    else
                    {
                        InitVisualsPerSetCount( i, 0 );
                    }
                }

            }
            else
            {
                // Turning visuals off leaves any visuals data from an earlier load in place.
                SetVisualsDatabaseAvailability( false );
            }
        }
        else
        {
            Debug.LogError( "Xml data file with flat types data is empty!" );
        }
    }


    /// <summary> Loads color option data from xml file. </summary>
    /// <param name="_xml"> The text with xml content. </param>
    /// <param name="_dataPath"> Full path to SDContent folder. </param>
    /// <returns> Iterator. </returns>
    IEnumerator LoadColorOptionsDatabase( string _xml, string _dataPath )
    {
        string iconName = string.Empty;
        Texture icon = null;
        string materialName = string.Empty;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml( _xml );
        // Comments are removed for the same reason as in the flat types file. Set and option
        // indexes come straight from ChildNodes positions, so each comment would shift every later
        // index by one.
        xmlText.InnerXml = Regex.Replace( xmlText.InnerXml, @"(<!--.*?-->)", string.Empty, RegexOptions.Singleline );

        XmlNode xmlNode = xmlText.LastChild;
        if ( xmlNode != null && xmlNode.ChildNodes.Count != 0 )
        {
            string _bundleName = string.Empty;
            string _path = string.Empty;

            // texture mapping scale (m)
            float _mappingScale = 100;   // meters - 1m * 100 = 100m mapping

            // bundle file
            XmlNode dataNode = xmlNode.SelectSingleNode( "./BUNDLE" );
            if ( dataNode != null )
            {
                _bundleName = dataNode.InnerText;
            }
            dataNode = xmlNode.SelectSingleNode( "./PATH" );
            if ( dataNode != null )
            {
                _path = dataNode.InnerText;
            }
            dataNode = xmlNode.SelectSingleNode( "./SCALE_MULTIPLIER" );
            if ( dataNode != null )
            {
                _mappingScale *= float.Parse( dataNode.InnerText, CultureInfo.InvariantCulture );
            }

            // data about number of color options
            dataNode = xmlNode.SelectSingleNode( "./SETS" );
            for ( int i = 0; i < dataNode.ChildNodes.Count; i++ )
            {
                // The total is the number of options across all sets. For example, sets of 3 and 4
                // options add 7. It is added to and never reset here, so it grows if this runs
                // again.
                totalColorOptionsCount += dataNode.ChildNodes[i].ChildNodes.Count;
            }

            XmlNode materialNode, valueNode;
            Material[] materials;
            // A BUNDLE entry takes precedence over PATH. With neither present, no colour option is
            // loaded.
            if ( _bundleName != string.Empty )
            {
                yield return StartCoroutine( DownloadBundle( _dataPath + "/Bundles/" + _bundleName ) );

                if ( downloadedBundle != null )
                {
                    xmlNode = xmlNode.SelectSingleNode( "./SETS" );

                    InitColorOptionsDatabase( xmlNode.ChildNodes.Count );

                    // findind icon and material names
                    for ( int i = 0; i < xmlNode.ChildNodes.Count; i++ )
                    {
                        // get a сolor option set
                        dataNode = xmlNode.ChildNodes[i];

                        InitColorOptionsDatabaseSet( i, dataNode.ChildNodes.Count );

                        // for each set, for each child
                        for ( int j = 0; j < dataNode.ChildNodes.Count; j++ )
                        {
                            // childs contains info names of texture icon, material and maintexture
                            iconName = dataNode.ChildNodes[j].SelectSingleNode( "./ICON" ).InnerText;

                            // A missing icon only logs an error. icon then keeps the previous
                            // option's texture.
                            if ( !downloadedBundle.Contains ( iconName ) )
                            {
                                Debug.LogError ( "Can't find icon " + iconName + " in bundle!" );
                            }
                            else
                            {
                                icon = ( Texture )downloadedBundle.LoadAsset ( iconName, typeof ( Texture ) );
                            }

                            // load materials
                            materialNode = dataNode.ChildNodes[j].SelectSingleNode( "./MATERIALS" );
                            materials = new Material[materialNode.ChildNodes.Count];
                            for ( int k = 0; k < materialNode.ChildNodes.Count; k++ )
                            {
                                valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./NAME" );
                                if ( valueNode != null )
                                {
                                    materialName = valueNode.InnerText;
                                    if ( !downloadedBundle.Contains ( materialName ) )
                                    {
                                        Debug.LogError ( "Can't find material " + materialName + " in bundle!" );
                                    }
                                    else
                                    {
                                        // A material missing from the bundle stays null in the
                                        // array. The option is still stored below and still counts
                                        // as ready.
                                        materials[k] = ( Material )downloadedBundle.LoadAsset ( materialName, typeof ( Material ) );
                                    }

                                    // texture mapping
                                    Vector2 vTemp = Vector2.one * _mappingScale;
                                    valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./REAL_WIDTH" );
                                    if ( valueNode != null )
                                    {
                                        vTemp.x = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                    }
                                    valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./REAL_HEIGHT" );
                                    if ( valueNode != null )
                                    {
                                        vTemp.y = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                    }
                                    if ( materials[k] != null )
                                    {
                                        // Tiling is the mapping scale divided by the real size.
                                        // With the default scale 100 and SCALE_MULTIPLIER 2 the
                                        // scale is 200, so REAL_WIDTH 50 gives 200 / 50 = 4
                                        // repeats across. When REAL_WIDTH or REAL_HEIGHT is
                                        // missing, vTemp keeps the scale itself and that axis
                                        // tiles exactly once.
                                        materials[k].mainTextureScale = new Vector2( _mappingScale / vTemp.x, _mappingScale / vTemp.y );
                                    }
                                    else
                                    {
                                        Debug.LogWarning( "Materials index out of bounds!" );
                                    }

                                    vTemp = Vector2.zero;
                                    valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./OFFSET_X" );
                                    if ( valueNode != null )
                                    {
                                        vTemp.x = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                    }
                                    valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./OFFSET_Y" );
                                    if ( valueNode != null )
                                    {
                                        vTemp.y = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                    }
                                    if ( materials[k] != null )
                                    {
                                        materials[k].mainTextureOffset = vTemp;
                                    }
                                    else
                                    {
                                        Debug.LogWarning( "Materials index out of bounds!" );
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning( "Data error for material nr " + k + "!" );
                                }
                            }

                            // Every option is stored and counted even when some of its materials
                            // failed. ReadyColorOptionsCount can therefore reach
                            // TotalColorOptionsCount.
                            AddColorOptionToDatabase( i, j, icon, materials );
                        }
                    }

                    // The materials loaded from the bundle stay valid after Unload( false ).
                    downloadedBundle.Unload( false );
                }
                else
                {
                    Debug.LogError( "ERROR: can't download color options asset bundle!" );
                }
            }
            else if ( _path != string.Empty)
            {
                xmlNode = xmlNode.SelectSingleNode( "./SETS" );

                InitColorOptionsDatabase( xmlNode.ChildNodes.Count );

                // findind icon and material names
                for ( int i = 0; i < xmlNode.ChildNodes.Count; i++ )
                {
                    // get a сolor option set
                    dataNode = xmlNode.ChildNodes[i];

                    InitColorOptionsDatabaseSet( i, dataNode.ChildNodes.Count );

                    // for each set, for each child
                    for ( int j = 0; j < dataNode.ChildNodes.Count; j++ )
                    {
                        // childs contains info names of texture icon, material and maintexture
                        iconName = dataNode.ChildNodes[j].SelectSingleNode( "./ICON" ).InnerText;
                        // The icon file is read from the data path, then the PATH folder, then the
                        // icon name.
                        yield return StartCoroutine( DownloadImage( _dataPath + "/" + _path + "/" + iconName ) );
                        icon = downloadedImage;

                        // load materials
                        materialNode = dataNode.ChildNodes[j].SelectSingleNode( "./MATERIALS" );
                        materials = new Material[materialNode.ChildNodes.Count];

                        for ( int k = 0; k < materialNode.ChildNodes.Count; k++ )
                        {
                            valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./NAME" );
                            if ( valueNode != null )
                            {
                                materialName = valueNode.InnerText;

                                // When the texture is the same file as the icon, the icon is
                                // reused instead of downloading it twice.
                                if ( iconName != materialName )
                                {
                                    yield return StartCoroutine( DownloadImage( _dataPath + "/" + _path + "/" + materialName ) );
                                }
                                else
                                {
                                    downloadedImage = icon;
                                }
                                // Each option gets its own copy of standardMaterial, so changing
                                // its scale or offset never affects other options.
                                materials[k] = Instantiate( standardMaterial ) as Material;
                                // The material name is the file name without its extension, so
                                // "oak.jpg" becomes "oak". The name must contain a dot, because
                                // LastIndexOf returns -1 otherwise and Substring then throws.
                                materials[k].name = materialName.Substring( 0, materialName.LastIndexOf( "." ) );
                                materials[k].SetTexture( "_MainTex", downloadedImage );

                                // texture mapping
                                Vector2 vTemp = Vector2.one * _mappingScale;
                                valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./REAL_WIDTH" );
                                if ( valueNode != null )
                                {
                                    vTemp.x = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                }
                                valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./REAL_HEIGHT" );
                                if ( valueNode != null )
                                {
                                    vTemp.y = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                }
                                if ( materials[k] != null )
                                {
                                    // This uses the same tiling rule as the bundle branch: the
                                    // mapping scale divided by the real size on each axis. A
                                    // missing REAL_WIDTH or REAL_HEIGHT leaves that axis at 1.
                                    materials[k].mainTextureScale = new Vector2( _mappingScale / vTemp.x, _mappingScale / vTemp.y );
                                }
                                else
                                {
                                    Debug.LogWarning( "Materials index out of bounds!" );
                                }

                                vTemp = Vector2.zero;
                                valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./OFFSET_X" );
                                if ( valueNode != null )
                                {
                                    vTemp.x = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                }
                                valueNode = materialNode.ChildNodes[k].SelectSingleNode( "./OFFSET_Y" );
                                if ( valueNode != null )
                                {
                                    vTemp.y = float.Parse( valueNode.InnerText, CultureInfo.InvariantCulture );
                                }
                                if ( materials[k] != null )
                                {
                                    materials[k].mainTextureOffset = vTemp;
                                }
                                else
                                {
                                    Debug.LogWarning( "Materials index out of bounds!" );
                                }
                            }
                            else
                            {
                                Debug.LogWarning( "Data error for material nr " + k + "!" );
                            }
                        }

                        AddColorOptionToDatabase( i, j, icon, materials );
                    }
                }
            }
        }
        else
        {
            Debug.LogError( "ERROR: xml data file with color options data is empty!" );
        }
    }


    /// <summary> Loads the dye option data from xml file. </summary>
    /// <param name="xml"> The text with xml content. </param>
    void LoadDyeOptionsDatabase( string xml )
    {
        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml( xml );
        // Comments are stripped so that a comment inside DATABASE/SETS does not count as a dye set
        // or a dye entry. Such an entry has no R, G or B attributes, so reading it would throw.
        xmlText.InnerXml = Regex.Replace( xmlText.InnerXml, @"(<!--.*?-->)", string.Empty, RegexOptions.Singleline );

        // Dye sets are read from DATABASE/SETS. Each child is a set, and each grandchild is one
        // dye with R, G and B attributes.
        XmlNode xmlNode = xmlText.SelectSingleNode( "DATABASE/SETS" );
        if ( xmlNode != null && xmlNode.ChildNodes.Count != 0 )
        {
            Vector3 colorTemp;
            XmlNode dataNode;

            InitDyeDatabase( xmlNode.ChildNodes.Count );

            // findind color and color set nrs
            for ( int i = 0; i < xmlNode.ChildNodes.Count; i++ )
            {
                // childs contains info names of color, color sets, etc.
                dataNode = xmlNode.ChildNodes[i];

                InitDyeDatabaseSet( i, dataNode.ChildNodes.Count );

                for ( int j = 0; j < dataNode.ChildNodes.Count; j++ )
                {
                    // Dye channels in the XML are 0 to 255 and are scaled to Unity's 0 to 1 range.
                    // For example, 255 becomes 1.0 and 128 becomes about 0.502. The attributes are
                    // parsed with the current culture.
                    colorTemp.x = float.Parse( dataNode.ChildNodes[j].Attributes["R"].Value, CultureInfo.InvariantCulture ) / 255.0f;
                    colorTemp.y = float.Parse( dataNode.ChildNodes[j].Attributes["G"].Value, CultureInfo.InvariantCulture ) / 255.0f;
                    colorTemp.z = float.Parse( dataNode.ChildNodes[j].Attributes["B"].Value, CultureInfo.InvariantCulture ) / 255.0f;
                    // Dyes from XML get no icon. The icon overload of AddDyeToDatabase is not used
                    // here.
                    AddDyeToDatabase( i, j, new Color( colorTemp.x, colorTemp.y, colorTemp.z ) );
                }
            }
        }
        else
        {
            Debug.LogError( "ERROR: xml data file with dyes data is empty!" );
        }
    }


    /// <summary> Loads the static object data from xml ini file. </summary>
    /// <param name="xml"> The text with xml content. </param>
    IEnumerator LoadStaticObjectsDatabase( string xml )
    {
        string bundleName = string.Empty, iconName, prefabName;
        Texture icon;
        GameObject prefab;

        XmlDocument xmlText = new XmlDocument();
        xmlText.XmlResolver = null;
        xmlText.LoadXml( xml );

        XmlNode xmlNode = xmlText.LastChild;
        if ( xmlNode != null && xmlNode.ChildNodes.Count != 0 )
        {
            // bundle file
            XmlNode dataNode = xmlNode.SelectSingleNode( "./BUNDLE" );
            bundleName = dataNode.InnerText;
            // The static object bundle is looked up under Application.dataPath, not under the data
            // path given to LoadFlatsData.
            yield return StartCoroutine( DownloadBundle( Application.dataPath + "/Bundles/" + bundleName ) );

            if ( downloadedBundle != null )
            {
                xmlNode = xmlNode.SelectSingleNode( "./SETS" );

                InitStaticObjectDatabase( xmlNode.ChildNodes.Count );

                // findind icon and prefab names
                for ( int i = 0; i < xmlNode.ChildNodes.Count; i++ )
                {
                    // childs contains info names of texture icon, material and maintexture
                    dataNode = xmlNode.ChildNodes[i];

                    InitStaticObjectDatabaseSet( i, dataNode.ChildNodes.Count );

                    for ( int j = 0; j < dataNode.ChildNodes.Count; j++ )
                    {
                        iconName = dataNode.ChildNodes[j].SelectSingleNode( "./ICON" ).InnerText;
                        // Icon and prefab are loaded by name with no type filter, and the results
                        // are cast. A name that maps to an asset of another type makes the cast
                        // throw.
                        icon = ( Texture )downloadedBundle.LoadAsset( iconName );

                        prefabName = dataNode.ChildNodes[j].SelectSingleNode( "./PREFAB" ).InnerText;
                        prefab = ( GameObject )downloadedBundle.LoadAsset( prefabName );

                        AddStaticObjectToDatabase( i, j, icon, prefab );
                    }
                }
            }
            else
            {
                Debug.LogError( "WD: can't download static object asset bundle!" );
            }
        }
        else
        {
            Debug.LogError( "WD: xml data file with static object data is empty!" );
        }
    }
	#endregion
	
    #region Flat type DB

    /// <summary> Initialises the language-independent flat type database. </summary>
    /// <param name="sets"> The number of sets. </param>
    public void InitFlatTypeDatabase( int sets )
    {
        flatTypeDB = new FlatTypeData[sets][];
    }


    /// <summary> Inits a flat type database set. </summary>
    /// <param name="nr"> The number of element/set. </param>
    /// <param name="length"> Number of flats in a set. </param>
    public void InitFlatTypeDatabaseSet( int nr, int length )
    {
        flatTypeDB[ nr ] = new FlatTypeData[length];
    }

        
    /// <summary> Adds the flat type to the database. </summary>
    /// <param name="setNr"> The set number. </param>
    /// <param name="index"> The index. </param>
    /// <param name="icon"> The icon. </param>
    /// <param name="prefab"> Base flat object. </param>
    /// <param name="fullName"> Flat's full name. </param>
    /// <param name="orbitPointName"> Name of the orbit point game object. </param>
    /// <param name="animPointName"> Name of the animation point game object. </param>
    /// <param name="gizmoPointName"> Name of the gizmo point game object. </param>
    /// <param name="gizmoSetterName"> Name of the gizmo setter game object. </param>
    public void AddFlatTypeToDatabase( int setNr, int index, Texture icon, GameObject prefab, string fullName, string orbitPointName, string animPointName, string gizmoPointName, string gizmoSetterName )
    {
        flatTypeDB[setNr][index].icon = icon;

        flatTypeDB[setNr][index].flat = prefab;
        // The prefab must carry a FlatController, because every later per-flat setup call goes
        // through this controller.
        flatTypeDB[setNr][index].controller = prefab.GetComponent<FlatController>();

        flatTypeDB[setNr][index].fullName = fullName;

        // Every flat needs a child at the path "fps/start position". When it is missing, the error
        // is logged and fppPoint stays null.
        Transform tempPtl = flatTypeDB[setNr][index].flat.transform.Find( "fps/start position" );
        if ( tempPtl != null )
        {
            flatTypeDB[setNr][index].fppPoint = tempPtl.gameObject;
        }
        else
        {
            Debug.LogError( "Can't find fpp start point in hierarchy of " + flatTypeDB[setNr][index].flat.name + "!" );
        }
        // An empty name leaves the point null without a lookup. A name that is not found logs a
        // message and also leaves it null.
        if ( orbitPointName != string.Empty )
        {
            tempPtl = flatTypeDB[setNr][index].flat.transform.Find( orbitPointName );
            if ( tempPtl != null )
            {
                flatTypeDB[setNr][index].orbitPoint = tempPtl.gameObject;
            }
            else
            {
                Debug.LogError( "Can't find orbit point in hierarchy of " + flatTypeDB[setNr][index].flat.name + "!" );
            }
        }
        else
        {
            flatTypeDB[setNr][index].orbitPoint = null;
        }
        if ( animPointName != string.Empty )
        {
            tempPtl = flatTypeDB[setNr][index].flat.transform.Find( animPointName );
            if ( tempPtl != null )
            {
                flatTypeDB[setNr][index].animModeParent = tempPtl.gameObject;
            }
            else
            {
                flatTypeDB[setNr][index].animModeParent = null;
                Debug.LogWarning( "Can't find animation parent named " + animPointName + " in children of " + flatTypeDB[setNr][index].flat.name + "!" );
            }
        }
        else
        {
            flatTypeDB[setNr][index].animModeParent = null;
        }
        if ( gizmoPointName != string.Empty )
        {
            tempPtl = flatTypeDB[setNr][index].flat.transform.Find( gizmoPointName );
            if ( tempPtl != null )
            {
                flatTypeDB[setNr][index].gizmoPoint = tempPtl.gameObject;
            }
            else
            {
                flatTypeDB[setNr][index].gizmoPoint = null;
                Debug.LogWarning( "Can't find gizmo point named " + gizmoPointName + " in children of " + flatTypeDB[setNr][index].flat.name + "!" );
            }

        }
        else
        {
            flatTypeDB[setNr][index].gizmoPoint = null;
        }
        if ( gizmoSetterName != string.Empty )
        {
            tempPtl = flatTypeDB[setNr][index].flat.transform.Find( gizmoSetterName );
            if ( tempPtl != null )
            {
                flatTypeDB[setNr][index].gizmoSetter = tempPtl.gameObject;
            }
            else
            {
                flatTypeDB[setNr][index].gizmoSetter = null;
                Debug.LogWarning( "Can't find gizmo setter named " + gizmoSetterName + " in children of " + flatTypeDB[setNr][index].flat.name + "!" );
            }

        }
        else
        {
            flatTypeDB[setNr][index].gizmoSetter = null;
        }
    }


    /// <summary> Gets an number of flat sets in main table. </summary>
    /// <returns> Sets number. </returns>
    public int FlatTypeDatabaseSetsCount()
    {
        // InitFlatTypeDatabase must have run first. Before that the table is null.
        return flatTypeDB.Length;
    }


    /// <summary> Gets a row length in flat table. </summary>
    /// <param name="setNr"> The set number. </param>
    /// <returns> The length of a flat set in flat types table. </returns>
    public int FlatTypeDatabaseSetLength( int setNr )
    {
        return flatTypeDB[setNr].Length;
    }


    /// <summary> Gets a flat. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Base flat requested. </returns>
    public GameObject GetFlat( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].flat;
    }


    /// <summary> Gets a flat controller (base flat structure manager and version choice command memory). </summary>
    /// <param name="set"> The picked flat's set. </param>
    /// <param name="version"> The picked flat version. </param>
    /// <returns> Controller of the picked flat. </returns>
    public FlatController GetFlatController( int set = 0, int version = 0 )
    {
        return flatTypeDB[set][version].controller;
    }


    /// <summary> Gets an icon of flat which is shown. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Texture of flat's icon. </returns>
    public Texture GetFlatsIcon( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].icon;
    }


    /// <summary> Gets a flat's official full name. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Full name of flat. </returns>
    public string GetFlatsFullName( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].fullName;
    }


    /// <summary> Gets a flat's point of start of FPP camera. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Game object with start position for FPP camera. </returns>
    public GameObject GetFlatsFppStartPoint( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].fppPoint;
    }


    /// <summary> Gets a flat's point of rotation of orbit camera. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Game object with start position for orbit camera. </returns>
    public GameObject GetFlatsOrbitPoint( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].orbitPoint;
    }


    /// <summary> Gets the flats animation mode animation game object. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Game object with animation of animation mode. </returns>
    public GameObject GetFlatsAnimationParent( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].animModeParent;
    }


    /// <summary> Gets the flats garden mode's gizmo point. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Game object with gizmo point in FCC. </returns>
    public GameObject GetFlatsGizmoPoint( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].gizmoPoint;
    }


    /// <summary> Gets the flats garden mode's gizmo setter. </summary>
    /// <param name="setNr"> The flat set number in main table. </param>
    /// <param name="index"> The flat index in chosen set. </param>
    /// <returns> Game object with gizmo setter in FCC. </returns>
    public GameObject GetFlatsGizmoSetter( int setNr = 0, int index = 0 )
    {
        return flatTypeDB[setNr][index].gizmoSetter;
    }


    /// <summary> Gets count of flats availible. </summary>
    /// <returns> A number of flats previously set into database. </returns>
    public int GetFlatsTotalCount()
    {
        int tempFlatsToShowCount = 0;

        // The sum of all set lengths. For example, sets of 2 and 3 flats give 5.
        for ( int i = 0; i < FlatTypeDatabaseSetsCount(); i++ )
        {
            tempFlatsToShowCount += FlatTypeDatabaseSetLength( i );
        }

        return tempFlatsToShowCount;
    }


    /// <summary> Sets a flat as active. </summary>
    /// <param name="set"> The set number. </param>
    /// <param name="version"> The flat version number. </param>
    /// <param name="active"> The state of flat to set. </param>
    public void SetFlatActive( int set = 0, int version = 0, bool active = true )
    {
        flatTypeDB[set][version].flat.SetActive( active );
    }


    /// <summary> Prepares a hide objects data and allocates memory. </summary>
    /// <param name="setNr"> The set number. </param>
    /// <param name="index"> The flat index in set. </param>
    /// <param name="nb"> A number of hide objects datas. </param>
    public void InitFlatTypeHideOptions( int setNr, int index, int nb )
    {
        flatTypeDB[setNr][index].controller.InitHideObjectsData( nb );
    }


    /// <summary> Sets an hide object data. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="index"> Flat index in set. </param>
    /// <param name="objNr"> The studied object number in tabel. </param>
    /// <param name="objNames"> The name of object which is part of the flat. </param>
    /// <param name="scrapNames"> The object's scrap objects names. </param>
    /// <param name="eHO">  The object number with which co-exists. </param>
    /// <param name="dA">   The flag that indicates that the object enabled in flat per default. </param>
    public void SetFlatTypeHideObject( int setNr, int index, int objNr, string[] objNames, string[] scrapNames, int eHO, bool dA, bool cDO )
    {
        GameObject[] gO = new GameObject[objNames.Length];
        GameObject[] scrap = new GameObject[scrapNames.Length];

        for ( int i = 0; i < objNames.Length; i++ )
        {
            // Objects are searched by name anywhere under the flat instance. Missing ones are
            // logged and passed on as null entries, so their positions stay aligned with the
            // names.
            gO[i] = MyFuncs.FindChildInHierarchy( flatTypeDB[setNr][index].flat, objNames[i] );
            if ( gO[i] == null )
            {
                Debug.LogError( "Can't find game object named " + objNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name );
            }
        }

        for ( int i = 0; i < scrapNames.Length; i++ )
        {
            scrap[i] = MyFuncs.FindChildInHierarchy( flatTypeDB[setNr][index].flat, scrapNames[i] );
            if ( scrap[i] == null )
            {
                Debug.LogError( "Can't find game object named: " + scrapNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name );
            }
        }

        // objNr must be smaller than the size given to InitFlatTypeHideOptions.
        flatTypeDB[setNr][index].controller.AddHideObjectData( objNr, gO, scrap, eHO, dA, cDO );
    }


    /// <summary> Inits the flat edit groups objects. </summary>
    /// <param name="flatSetNr"> Flat's set nr. </param>
    /// <param name="flatNr"> Flat's number in set.</param>
    /// <param name="groupsNb"> Number of editable groupes. </param>
    public void InitFlatEditGroups( int flatSetNr, int flatNr, int groupsNb )
    {
        flatTypeDB[flatSetNr][flatNr].controller.InitEditGroups( groupsNb );
    }
    

    /// <summary> Inits the flat edit group object data. </summary>
    /// <param name="flatSetNr"> Flat's set nr. </param>
    /// <param name="flatNr"> Flat's number in set. </param>
    /// <param name="groupNr"> The group number. </param>
    /// <param name="elementsNb"> The number of elements. </param>
    /// <param name="isOutdoor"> Is the edit groups set to be available in days outside mode of the app. </param>
    /// <param name="order"> Index value for order in list of options. </param>
    public void InitFlatEditGroup( int flatSetNr, int flatNr, int groupNr, int elementsNb, bool isOutdoor, int order )
    {
        flatTypeDB[flatSetNr][flatNr].controller.InitEditGroup( groupNr, elementsNb, isOutdoor, order );
    }


    /// <summary> Sets the name of flat edit element. </summary>
    /// <param name="flatSetNr"> Flat's set nr. </param>
    /// <param name="flatNr"> Flat's number in set. </param>
    /// <param name="groupNr"> The group number. </param>
    /// <param name="elementNr"> The element number. </param>
    /// <param name="elementName"> Name of the element. </param>
    public void SetFlatEditElement( int flatSetNr, int flatNr, int groupNr, int elementNr, string elementName )
    {
        GameObject tempObject = MyFuncs.FindChildInHierarchy(flatTypeDB[flatSetNr][flatNr].flat, elementName);
        if ( tempObject == null )
        {
            Debug.LogError( "Can't find game object named " + elementName + " in children of " + flatTypeDB[flatSetNr][flatNr].flat.name );
        }

        // A name that is not found is still added as null, so element indexes stay in step with
        // the XML order.
        flatTypeDB[flatSetNr][flatNr].controller.AddEditElement( groupNr, elementNr, tempObject );
    }


    /// <summary> Inits the flat's edit groups locations objects. </summary>
    /// <param name="flatSetNr"> Flat's set nr. </param>
    /// <param name="flatNr"> Flat's number in set. </param>
    public void InitFlatEditGroupsLocations( int flatSetNr, int flatNr )
    {
        flatTypeDB[flatSetNr][flatNr].controller.InitEditGroupsLocations( flatSetNr, flatNr );
    }


    /// <summary> Prepares a flat surroundings data and allocates memory. </summary>
    /// <param name="setNr"> Flat set number. </param>
    /// <param name="index"> Flat number in set. </param>
    public void InitFlatSurroundings( int setNr, int index )
    {
        flatTypeDB[setNr][index].controller.InitSurroundingsData();
    }


    /// <summary> Adds the flat surroundings. </summary>
    /// <param name="setNr"> Flat set number. </param>
    /// <param name="index"> Flat number in set. </param>
    /// <param name="names"> Object's names. </param>
    /// <param name="numbers"> Theirs corresponding hide objects numbers. </param>
    public void SetFlatSurroundings( int setNr, int index, string[] names, int[] numbers )
    {
        GameObject[] tempGO = new GameObject[names.Length];

        for ( int i = 0; i < names.Length; i++ )
        {
            tempGO[i] = MyFuncs.FindChildInHierarchy( flatTypeDB[setNr][index].flat, names[i] );
            if ( tempGO[i] == null )
            {
                Debug.LogError( "Can't find game object named: " + names[i] + " in children of " + flatTypeDB[setNr][index].flat.name );
            }
        }

        // The names and numbers arrays are passed as they are and may differ in length.
        flatTypeDB[setNr][index].controller.AddSurroundingsData( tempGO, numbers );
    }


    /// <summary> Prepares a first floor data if existing and allocates memory. </summary>
    /// <param name="setNr"> Flat set number. </param>
    /// <param name="index"> Flat number in set. </param>
    public void InitFlatFirstFloor( int setNr, int index )
    {
        flatTypeDB[setNr][index].controller.InitFirstFloorData();
    }


    /// <summary> Sets the flat's first floor. </summary>
    /// <param name="setNr"> Flat set number. </param>
    /// <param name="index"> Flat number in set. </param>
    /// <param name="fNames"> The flat object's names. </param>
    /// <param name="hNrs"> Their correcponding hide objects numbers. </param>
    /// <param name="sNames"> The flat objects' scirrap objects names. </param>
    /// <param name="borderHeight"> Floor's border height above floor. </param>
    public void SetFlatFirstFloor( int setNr, int index, string[] fNames, int[] hNrs, string[][] sNames, float borderHeight )
    {
        GameObject[] fLtempGO = new GameObject[fNames.Length];
        // The scrap rows are jagged: each first floor scrap group keeps its own length.
        GameObject[][] sLtempGO = new GameObject[sNames.Length][];

        // basic data
        for ( int i = 0; i < fNames.Length; i++ )
        {
            fLtempGO[i] = MyFuncs.FindChildInHierarchy( flatTypeDB[setNr][index].flat, fNames[i] );
            if ( fLtempGO[i] == null )
            {
                Debug.LogError( "Can't find game object named: " + fNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name );
            }
        }

        // scrap objects data datas
        for ( int i = 0; i < sNames.Length; i++ )
        {
            sLtempGO[i] = new GameObject[sNames[i].Length];
            for ( int j = 0; j < sNames[i].Length; j++ )
            {
                sLtempGO[i][j] = MyFuncs.FindChildInHierarchy( flatTypeDB[setNr][index].flat, sNames[i][j] );
                if ( sLtempGO[i][j] == null )
                {
                    Debug.LogError( "Can't find game object named: " + sNames[i][j] + " in children of " + flatTypeDB[setNr][index].flat.name );
                }
            }
        }

        flatTypeDB[setNr][index].controller.AddFirstFloorData( fLtempGO, hNrs, sLtempGO, borderHeight );
    }


    /// <summary> Prepares a elevation array data and allocates memory for SET. </summary>
    /// <param name="setNr"> Flat set number. </param>
    /// <param name="index"> Flat number in set. </param>
    public void InitElevationElements( int setNr, int index )
    {
        flatTypeDB[setNr][index].controller.InitElevationData();
    }


    /// <summary> Sets the flats elevation components. </summary>
    /// <param name="setNr"> Flat set number. </param>
    /// <param name="index"> Flat number in set. </param>
    /// <param name="eNames"> Elevation's elements names. </param>
    public void SetElevationElements( int setNr, int index, string[] eNames )
    {
        GameObject[] gO = new GameObject[eNames.Length];

        for ( int i = 0; i < eNames.Length; i++ )
        {
            gO[i] = MyFuncs.FindChildInHierarchy( flatTypeDB[setNr][index].flat, eNames[i] );
            if ( gO[i] == null )
            {
                Debug.LogError( "Can't find game object named: " + eNames[i] + " in children of " + flatTypeDB[setNr][index].flat.name );
            }
        }

        flatTypeDB[setNr][index].controller.SetElevationElements( gO );
    }
    #endregion
    
    #region Flat sketches database functions

    /// <summary> Sets a sketches database availabilty. </summary>
    /// <param name="available"> True when sketches are available, false otherwise. </param>
    /// <param name="nb"> A number of downloaded sketches data. </param>
    public void SetSketchesDatabaseAvailability( bool available, int nb )
    {
        flatSketchesDB.areAvailable = available;
        if ( available )
        {
            flatSketchesDB.areDisabled = false;

            // memory and a failcatch for error in XML if any set is empty
            flatSketchesDB.sketchesData = new SketchData[2][];
            flatSketchesDB.sketchesData[0] = new SketchData[0];
            flatSketchesDB.sketchesData[1] = new SketchData[0];
        }
        // Only two floor rows exist in sketchesData, so more than two sets are reported.
        if ( nb > 2 )
        {
            Debug.LogWarning( "There are more then 2 sets with sketches in flat type ini file!/n" +
                "Only first 2 will be used!" );
        }
    }


    /// <summary> Sets a number of sketches. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nb"> A number of sketches data. </param>
    public void InitSketchesCountInFloor( int floorNr, int nb )
    {
        // This replaces the floor's row, so floorNr can only be 0 or 1 after
        // SetSketchesDatabaseAvailability.
        flatSketchesDB.sketchesData[floorNr] = new SketchData[nb];
        for ( int i = 0; i < nb; i++ )
        {
            flatSketchesDB.sketchesData[floorNr][i].icon = null;
            flatSketchesDB.sketchesData[floorNr][i].sketch = null;

            flatSketchesDB.sketchesData[floorNr][i].isIconDownloading = false;
            flatSketchesDB.sketchesData[floorNr][i].isSketchDownloading = false;
        }
    }


    /// <summary> Initialises an sketch data with its url. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <param name="iconURL"> An icon's url. </param>
    /// <param name="sketchURL"> An image's url. </param>
    public void AddSketchesURLs( int floorNr, int nr, string iconURL, string sketchURL, string printURL )
    {
        flatSketchesDB.sketchesData[floorNr][nr].iconURL = iconURL;
        flatSketchesDB.sketchesData[floorNr][nr].sketchURL = sketchURL;
        flatSketchesDB.sketchesData[floorNr][nr].printableSketchURL = printURL;
    }


    /// <summary> Adding pattern for sketches has finished - defines a sketches data scheme. </summary>
    public void AddingSketchesDataIsDone()
    {
        // The scheme depends only on how many sketches each of the two floors has. For example, 1
        // and 0 gives OneSingle, 3 and 0 gives ManySingle, 4 and 4 gives Double, and 4 and 2 gives
        // Various. Both rows always exist here, because SetSketchesDatabaseAvailability( true, ...
        // ) creates them as empty arrays.
        if ( flatSketchesDB.sketchesData[1].Length == 0 )
        {
            if ( flatSketchesDB.sketchesData[0].Length == 1 )
            {
                flatSketchesDB.sketchesScheme = SketchesScheme.OneSingle;
            }
            else
            {
                flatSketchesDB.sketchesScheme = SketchesScheme.ManySingle;
            }
        }
        else if ( flatSketchesDB.sketchesData[0].Length == flatSketchesDB.sketchesData[1].Length )
        {
            flatSketchesDB.sketchesScheme = SketchesScheme.Double;
        }
        else
        {
            flatSketchesDB.sketchesScheme = SketchesScheme.Various;
        }
    }


    /// <summary> Determines whether any flat sketches are available. </summary>
    /// <returns> True if any sketches are available, false otherwise. </returns>
    public bool AreFlatSketchesAvailable()
    {
        return flatSketchesDB.areAvailable;
    }


    /// <summary> Determines whether flat sketches are disabled. </summary>
    /// <returns> True if sketches are disabled, false otherwise. </returns>
    public bool AreFlatSketchesDisabled()
    {
        return flatSketchesDB.areDisabled;
    }


    /// <summary> Gets the sketches count on floor. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <returns> Number of sketches data available. </returns>
    public int GetSketchesCount( int floorNr )
    {
        // A floor beyond the stored rows reports zero sketches.
        if ( floorNr < flatSketchesDB.sketchesData.Length )
        {
            return flatSketchesDB.sketchesData[floorNr].Length;
        }
        else
        {
            return 0;
        }
    }


    /// <summary> Gets the sketches scheme data. </summary>
    /// <returns> Scheme of sketches set. </returns>
    public SketchesScheme GetSketchesScheme()
    {
        return flatSketchesDB.sketchesScheme;
    }
 

    /// <summary> Gets a floor sketch icon image. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <returns> Icon image of the sketch requested. </returns>
    public Texture GetSketchIcon( int floorNr, int nr )
    {
        return flatSketchesDB.sketchesData[floorNr][nr].icon;
    }


    /// <summary> Gets a floor sketch image. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <returns> Image of the sketch requested. </returns>
    public Texture GetSketch( int floorNr, int nr )
    {
        return flatSketchesDB.sketchesData[floorNr][nr].sketch;
    }


    /// <summary> Determines if sketch icon is downloading. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <returns> True if icon of sketch is downloading, false otherwise. </returns>
    public bool IsSketchIconDownloading( int floorNr, int nr )
    {
        return flatSketchesDB.sketchesData[floorNr][nr].isIconDownloading;
    }


    /// <summary> Determines if sketch is downloading. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <returns> True if image of sketch is downloading, false otherwise. </returns>
    public bool IsSketchDownloading( int floorNr, int nr )
    {
        return flatSketchesDB.sketchesData[floorNr][nr].isSketchDownloading;
    }


    /// <summary> Sets a status that the flat's sketch icon is downloading. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    public void SetSketchIconIsDownloading( int floorNr, int nr )
    {
        // The downloading flags are only ever set to true here. They go back to false only when
        // InitSketchesCountInFloor rebuilds the row.
        flatSketchesDB.sketchesData[floorNr][nr].isIconDownloading = true;
    }


    /// <summary> Sets the flat's sketch image is downloading. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    public void SetSketchIsDownloading( int floorNr, int nr )
    {
        flatSketchesDB.sketchesData[floorNr][nr].isSketchDownloading = true;
    }


    /// <summary> Gets the flat's sketch icon url. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <returns> Icon's URL of the flat's sketch. </returns>
    public string GetSketchIconURL( int floorNr, int nr )
    {
        return flatSketchesDB.sketchesData[floorNr][nr].iconURL;
    }


    /// <summary> Gets a flat's sketch url. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <returns> URL of the flat's sketch image. </returns>
    public string GetSketchURL( int floorNr, int nr )
    {
        return flatSketchesDB.sketchesData[floorNr][nr].sketchURL;
    }


    /// <summary> Gets a flat's printable sketch url. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <returns> URL of the flat's printable sketch image. </returns>
    public string GetPrintableSketchURL( int floorNr, int nr )
    {
        return flatSketchesDB.sketchesData[floorNr][nr].printableSketchURL;
    }


    /// <summary> Sets a flat's sketch icon. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <param name="icon"> The flat's sketch icon image. </param>
    public void SetSketchIcon( int floorNr, int nr, Texture icon )
    {
        flatSketchesDB.sketchesData[floorNr][nr].icon = icon;
    }


    /// <summary> Sets a flat's sketch. </summary>
    /// <param name="floorNr"> Which floor number. </param>
    /// <param name="nr"> Which sketch data number. </param>
    /// <param name="sketch"> The flat's sketch image. </param>
    public void SetSketch( int floorNr, int nr, Texture sketch )
    {
        flatSketchesDB.sketchesData[floorNr][nr].sketch = sketch;
    }


    /// <summary> Disables the flat sketches. </summary>
    public void SetSketchesDisabled()
    {
        flatSketchesDB.areDisabled = true;
    }
    #endregion
    
    #region Flat visuals database functions

    /// <summary> Sets a visuals database availabilty. </summary>
    /// <param name="available"> True when visuals are available, false otherwise. </param>
    public void SetVisualsDatabaseAvailability( bool available )
    {
        flatVisualsDB.areAvailable = available;
    }


    /// <summary> Sets a number of visuals sets. </summary>
    /// <param name="nb"> A number of visuals degrouped datas. </param>
    public void InitVisualsSetsCount( int nb )
    {
        flatVisualsDB.visualsData = new VisualsData[nb][];
        flatVisualsDB.areDisabled = false;
    }

    
    /// <summary> Sets a number of visuals per set. </summary>
    /// <param name="setNr"> Which set number. </param>
    /// <param name="nb"> A number of visuals data. </param>
    public void InitVisualsPerSetCount( int setNr, int nb )
    {
        // The URL starts empty until AddVisualURL fills it.
        flatVisualsDB.visualsData[setNr] = new VisualsData[nb];
        for ( int i = 0; i < nb; i++ )
        {
            flatVisualsDB.visualsData[setNr][i].visual = null;
            flatVisualsDB.visualsData[setNr][i].visualURL = string.Empty;

            flatVisualsDB.visualsData[setNr][i].isDownloading = false;
        }
    }
    

    /// <summary> Initialises a visual data with its url. </summary>
    /// <param name="setNr"> Which set number. </param>
    /// <param name="nr"> Which visuals data number. </param>
    /// <param name="url"> The URL. </param>
    public void AddVisualURL( int setNr, int nr, string url )
    {
        flatVisualsDB.visualsData[setNr][nr].visualURL = url;
    }


    /// <summary> Determines whether any flat visuals are available. </summary>
    /// <returns> True if any visuals are available, false otherwise. </returns>
    public bool AreVisualsAvailable()
    {
        return flatVisualsDB.areAvailable;
    }


    /// <summary> Determines whether flat visuals are disabled. </summary>
    /// <returns> True if visuals is disabled, false otherwise. </returns>
    public bool AreVisualsDisabled()
    {
        return flatVisualsDB.areDisabled;
    }


    /// <summary> Gets the visual count in set. </summary>
    /// <param name="setNr"> Which set index. </param>
    /// <returns> Number of visuals data available. </returns>
    public int GetVisualsSetCount( int setNr )
    {
        return flatVisualsDB.visualsData[setNr].Length;
    }


    /// <summary> Gets the visual at index. </summary>
    /// <param name="setNr"> Which set index. </param>
    /// <param name="nr"> Which visual data index. </param>
    /// <returns> Image of the visual requested. </returns>
    public Texture GetVisual( int setNr, int nr )
    {
        return flatVisualsDB.visualsData[setNr][nr].visual;
    }


    /// <summary> Determines if visual is downloading. </summary>
    /// <param name="setNr"> Which set index. </param>
    /// <param name="nr"> Which visual data index. </param>
    /// <returns> True if the visual is downloading, false otherwise. </returns>
    public bool IsVisualDownloading( int setNr, int nr )
    {
        return flatVisualsDB.visualsData[setNr][nr].isDownloading;
    }


    /// <summary> Sets the visual is downloading. </summary>
    /// <param name="setNr"> Which set index. </param>
    /// <param name="nr"> Which visual data index. </param>
    public void SetVisualIsDownloading( int setNr, int nr )
    {
        // This flag is reset only when InitVisualsPerSetCount rebuilds the set.
        flatVisualsDB.visualsData[setNr][nr].isDownloading = true;
    }


    /// <summary> Disables the flat visuals. </summary>
    public void SetVisualDisabled()
    {
        flatVisualsDB.areDisabled = true;
    }


    /// <summary> Gets the visuals url. </summary>
    /// <param name="setNr"> Which set index. </param>
    /// <param name="nr"> Which visual data index. </param>
    /// <returns> URL of the visual's image. </returns>
    public string GetVisualURL( int setNr, int nr )
    {
        return flatVisualsDB.visualsData[setNr][nr].visualURL;
    }


    /// <summary> Sets a visual. </summary>
    /// <param name="setNr"> Which set index. </param>
    /// <param name="nr"> Which visual data index. </param>
    /// <param name="visual"> The visual image. </param>
    public void SetVisual( int setNr, int nr, Texture visual )
    {
        flatVisualsDB.visualsData[setNr][nr].visual = visual;
    }
    #endregion
    
    #region Elevation database

    /// <summary> Initialises the language-independent elevation database. </summary>
    /// <param name="sets"> The number of sets. </param>
    public void InitElevationDatabase( int sets )
    {
        elevationDB = new ElevationData[sets][];
    }


    /// <summary> Inits the elevation database set. </summary>
    /// <param name="nr"> A set number. </param>
    /// <param name="length">Elevation elements number in the set. </param>
    public void InitElevationDatabaseSet( int nr, int length )
    {
        elevationDB[nr] = new ElevationData[length];
    }


    /// <summary> Adds a standart elevation data to database. </summary>
    /// <param name="setNr"> The set number. </param>
    /// <param name="index"> A color option number. </param>
    /// <param name="icon"> The icon. </param>
    /// <param name="materials"> The corresponding materials. </param>
    public void AddStandardDataToElevationDB( int setNr, int index, Texture icon, Material[] materials )
    {
        elevationDB[setNr][index].icon = icon;
        elevationDB[setNr][index].materials = materials;
    }


    /// <summary> Adds a elevation's elements nrs to elevation option data. </summary>
    /// <param name="setNr"> The set number. </param>
    /// <param name="index"> A color option number. </param>
    /// <param name="eElementsNr"> The elevation's elements numbers. </param>
    /// <param name="eElementsMaterialsIndex"> The elevation's elements materials indexes. </param>
    /// <param name="eElementsMaterials"> The elevation's elements materials textures. </param>
    public void AddElevationsElementsDataToElevationDB( int setNr, int index, int[] eElementsNr, int[] eElementsMaterialsIndex, Material[] eElementsMaterials )
    {
        elevationDB[setNr][index].elevationElementsNr = eElementsNr;
        elevationDB[setNr][index].elevationsElementsMaterialIndex = eElementsMaterialsIndex;
        elevationDB[setNr][index].elevationElementsMaterials = eElementsMaterials;
    }


    /// <summary> Gets an number of elevation sets in main database. </summary>
    /// <returns> Number specified sets on this level. </returns>
    public int ElevationDatabaseSetsCount()
    {
        return elevationDB.Length;
    }


    /// <summary> Gets a count of elements in set. </summary>
    /// <param name="setNr"> Set number in elevation database. </param>
    /// <returns> The length of the requested set. </returns>
    public int ElevationDatabaseSetLength( int setNr )
    {
        return elevationDB[setNr].Length;
    }


    /// <summary> Gets the texture given in parameters. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="elevationNr"> Elevation number. </param>
    /// <returns> Elevation material requested. </returns>
    public Material[] GetElevationMaterials( int setNr, int elevationNr )
    {
        return elevationDB[setNr][elevationNr].materials;
    }


    /// <summary> Gets the elevation icon given in parameters. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="index"> Elevation number. </param>
    /// <returns> Elevation's icon image requested. </returns>
    public Texture GetElevationIcon( int setNr, int index )
    {
        return elevationDB[setNr][index].icon;
    }


    /// <summary> Gets the elevation's elements numbers given in parameters. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="index"> Elevation number. </param>
    /// <returns> Table of elements numbers requested. </returns>
    public int[] GetElevationElementsNr( int setNr, int index )
    {
        return elevationDB[setNr][index].elevationElementsNr;
    }


    /// <summary> Gets elevation's elements number of materials indexes given in parameters. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="index"> Elevation number. </param>
    /// <returns> Table of materials indexes requested. </returns>
    public int[] GetElevationElementsMaterialIndex( int setNr, int index )
    {
        return elevationDB[setNr][index].elevationsElementsMaterialIndex;
    }


    /// <summary> Gets the elevation elements materials given in parameters. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="index"> Elevation number. </param>
    /// <returns> Array of elevation elements materials requested. </returns>
    public Material[] GetElevationElementsMaterials( int setNr, int index )
    {
        return elevationDB[setNr][index].elevationElementsMaterials;
    }
    #endregion
    
    #region Color options database

    /// <summary> Initialises the color options database. </summary>
    /// <param name="sets"> Number of sets. </param>
    public void InitColorOptionsDatabase( int sets )
    {
        colorOptionsDB = new ColorOptionData[sets][];
    }


    /// <summary> Inits the color options database set. </summary>
    /// <param name="nr"> The set number. </param>
    /// <param name="length"> Color set length. </param>
    public void InitColorOptionsDatabaseSet( int nr, int length )
    {
        colorOptionsDB[nr] = new ColorOptionData[length];
    }


    /// <summary> Adds the color option database. </summary>
    /// <param name="setNr"> Set number in DB. </param>
    /// <param name="index"> The color option number. </param>
    /// <param name="icon"> The icon. </param>
    /// <param name="materials"> The corresponding materials. </param>
    public void AddColorOptionToDatabase( int setNr, int index, Texture icon, Material[] materials )
    {
        colorOptionsDB[setNr][index].icon = icon;
        colorOptionsDB[setNr][index].materials = materials;

        // Every call counts one option as ready, whether or not its icon and materials loaded.
        readyColorOptionsCount++;
    }


    /// <summary> Gets materials of color option with index given in parameters. </summary>
    /// <param name="setNr"> Set number in DB. </param>
    /// <param name="index"> The color option number. </param>
    /// <returns> The color option materials. </returns>
    public Material[] GetColorOptionMaterials( int setNr, int index )
    {
        // An unset set or an out-of-range index logs an error and returns null instead of
        // throwing.
        if ( colorOptionsDB[setNr] == null )
        {
            Debug.LogError( "Bad color option set: " + setNr + "!" );
        }
        else if ( colorOptionsDB[setNr].Length <= index )
        {
            Debug.LogError( "Bad color option index: " + setNr + ", " + index + "!" );
        }
        else
        {
            return colorOptionsDB[setNr][index].materials;
        }
        return null;
    }


    /// <summary> Gets the color option texture with index given in parameters. </summary>
    /// <param name="setNr"> The set. </param>
    /// <param name="index"> The index. </param>
    /// <returns> The color option icon. </returns>
    public Texture GetColorOptionIcon( int setNr, int index )
    {
        return colorOptionsDB[setNr][index].icon;
    }


    /// <summary> Gets a number of sets in color option database. </summary>
    /// <returns> Set number in color options DB. </returns>
    public int GetColorOptionsDbSetsCount()
    {
        return colorOptionsDB.Length;
    }


    /// <summary> Gets a length of requested color set. </summary>
    /// <param name="setNr"> The set number. </param>
    /// <returns> Length of chosen set. </returns>
    public int GetColorOptionsDbSetLength( int setNr )
    {
        // A set number past the end gives -1, so callers can tell it apart from an empty set,
        // which gives 0.
        return setNr < colorOptionsDB.Length ? colorOptionsDB[setNr].Length : -1;
    }


    #endregion


    #region Dye database

    /// <summary> Initialises the dye database. </summary>
    /// <param name="sets"> Number of sets. </param>
    public void InitDyeDatabase( int sets )
    {
        dyeDB = new DyeData[sets][];
    }


    /// <summary> Inits the color options database set. </summary>
    /// <param name="nr"> The set number. </param>
    /// <param name="length"> Color set length. </param>
    public void InitDyeDatabaseSet( int nr, int length )
    {
        dyeDB[nr] = new DyeData[length];
    }


    /// <summary> Adds the color option database. </summary>
    /// <param name="setNr"> Set number in DB. </param>
    /// <param name="index"> The color option number. </param>
    /// <param name="icon"> The icon. </param>
    /// <param name="color"> The corresponding color. </param>
    public void AddDyeToDatabase( int setNr, int index, Texture icon, Color color )
    {
        dyeDB[setNr][index].icon = icon;
        dyeDB[setNr][index].color = color;
    }

    /// <summary> Adds the dye database. </summary>
    /// <param name="setNr"> Set number in DB. </param>
    /// <param name="index"> The dye number. </param>
    /// <param name="color"> The corresponding color. </param>
    public void AddDyeToDatabase( int setNr, int index, Color color )
    {
        dyeDB[setNr][index].icon = null;
        dyeDB[setNr][index].color = color;
    }


    /// <summary> Gets the color of dye with index given in parameters. </summary>
    /// <param name="setNr"> Set number in DB. </param>
    /// <param name="index"> The dye number. </param>
    /// <returns> The dye color. </returns>
    public Color GetDyeColor( int setNr, int index )
    {
        return dyeDB[setNr][index].color;
    }


    /// <summary> Gets the dye texture with index given in parameters. </summary>
    /// <param name="setNr"> The set. </param>
    /// <param name="index"> The index. </param>
    /// <returns> The dye icon. </returns>
    public Texture GetDyeIcon( int setNr, int index )
    {
        return dyeDB[setNr][index].icon;
    }


    /// <summary> Gets a number of sets in dye database. </summary>
    /// <returns> Set number in dye DB. </returns>
    public int GetDyeDbSetsCount()
    {
        return dyeDB.Length;
    }


    /// <summary> Gets a length of requested dye set. </summary>
    /// <param name="setNr"> The set number. </param>
    /// <returns> Length of chosen set. </returns>
    public int GetDyeDbSetLength( int setNr )
    {
        return dyeDB[setNr].Length;
    }


    #endregion


    #region Static object DB functions

    /// <summary> Prepares the static object database. </summary>
    /// <param name="sets"> The number of static object sets. </param>
    public void InitStaticObjectDatabase( int sets )
    {
        staticObjectDB = new StaticObjectData[sets][];
    }


    /// <summary> Inits the static object database set. </summary>
    /// <param name="nr"> Set nr. </param>
    /// <param name="length"> Set's length. </param>
    public void InitStaticObjectDatabaseSet( int nr, int length )
    {
        staticObjectDB[nr] = new StaticObjectData[length];
    }


    /// <summary> Adds a static object to database. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="inSetNr"> Static object nr in set. </param>
    /// <param name="icon"> The icon. </param>
    /// <param name="prefab"> The static object. </param>
    public void AddStaticObjectToDatabase( int setNr, int inSetNr, Texture icon, GameObject prefab )
    {
        staticObjectDB[setNr][inSetNr].icon = icon;
        staticObjectDB[setNr][inSetNr].prefab = prefab;
    }


    /// <summary> Gets a count off sets off static objexts in the database. </summary>
    /// <returns> Number of sets in static object database. </returns>
    public int GetStaticObjectDbSetsCount()
    {
        return staticObjectDB.Length;
    }


    /// <summary> Gets a count off sets off static objexts in the database. </summary>
    /// <param name="setNr"> The set nr. </param>
    /// <returns> The length of chosen static object set. </returns>
    public int GetStaticObjectDbSetLength( int setNr )
    {
        return staticObjectDB[setNr].Length;
    }


    /// <summary> Gets the static object from DB. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="index"> Static object number in set. </param>
    /// <returns> Game object requested. </returns>
    public GameObject GetStaticObject( int setNr, int index )
    {
        // Every call creates a new instance at the world origin. The caller owns it and the stored
        // prefab is never changed.
        return Instantiate( staticObjectDB[setNr][index].prefab, Vector3.zero, Quaternion.identity ) as GameObject;
    }


    /// <summary> Gets a static object icon from DB. </summary>
    /// <param name="setNr"> Set number. </param>
    /// <param name="index"> Static object number in set. </param>
    /// <returns> Static object icon image requested. </returns>
    public Texture GetStaticObjectIcon( int setNr, int index )
    {
        return staticObjectDB[setNr][index].icon;
    }
    #endregion


    #region Queries

    /// <summary> Downloads the xml content. </summary>
    /// <param name="_path"> The full path to model source. </param>
    IEnumerator DownloadXML( string _path )
    {
        WWW stream = null;
        bool isStreamOK = true;

        // Cleared first so that a failed request never leaves the previous file's text for the
        // caller to parse.
        downloadedXML = string.Empty;

        if ( MainControllerLite.Get.IsOnline )
        {
            // Online requests get a random query value so that each request has a new URL and no
            // cache along the way returns an older copy of the file. The value is a number from 0
            // to 9999999.
            _path = _path + "?fakeParam=" + Random.Range( 0, 10000000 );
        }

        try
        {
            if ( MainControllerLite.Get.IsOnline )
            {
                stream = new WWW( _path );
            }
            else if ( Application.isEditor )
            {
                stream = new WWW( "file://" + _path );
            }
            else if ( Application.platform == RuntimePlatform.WindowsPlayer )
            {
                stream = new WWW( "file:///" + _path );
            }
            else
            {
                stream = new WWW( _path );
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if ( isStreamOK )
        {
            yield return stream;

            if ( stream.error != null )
            {
                // On a request error the result is null, not empty. Callers check with
                // string.IsNullOrEmpty, which covers both.
                downloadedXML = null;
                Debug.Log( stream.error );
            }
            else
            {
                downloadedXML = stream.text;
            }
        }
        else
        {
            Debug.LogError( "Can't download XML file at path:\n" + _path );
        }
    }


    /// <summary> Downloads the asset bundle. </summary>
    /// <param name="path"> The full path to model source. </param>
    IEnumerator DownloadBundle( string path )
    {
        WWW stream = null;
        bool isStreamOK = true;

        // Reset first so that a failed download leaves null instead of the previous bundle.
        downloadedBundle = null;

        if ( MainControllerLite.Get.IsOnline )
        {
            // This is the same cache-busting query as for the XML download. The bundle URL
            // therefore changes on every online load.
            path = path + "?fakeParam=" + Random.Range( 0, 10000000 );
        }

        try
        {
            if ( MainControllerLite.Get.IsOnline )
            {
                stream = new WWW( path );
            }
            else if ( Application.isEditor )
            {
                stream = new WWW( "file://" + path );
            }
            else if ( Application.platform == RuntimePlatform.WindowsPlayer )
            {
                stream = new WWW( "file:///" + path );
            }
            else
            {
                stream = new WWW( path );
            }
        }
        catch
        {
            isStreamOK = false;
        }

        if ( isStreamOK )
        {
            yield return stream;

            if ( stream.error != null )
            {
                Debug.Log( stream.error );
            }
            else
            {
                // A bundle is available only on success. Callers check downloadedBundle for null.
                downloadedBundle = stream.assetBundle;
            }
        }
        else
        {
            Debug.LogError( "Can't download asset bundle file at path:\n" + path );
        }
    }


    /// <summary> Downloads the image. </summary>
    /// <param name="path"> The full path to model source. </param>
    IEnumerator DownloadImage( string path )
    {
        WWW stream = null;

        if ( MainControllerLite.Get.IsOnline )
        {
            stream = new WWW( path );
        }
        else if ( Application.isEditor )
        {
            stream = new WWW( "file://" + path );
        }
        else if ( Application.platform == RuntimePlatform.WindowsPlayer )
        {
            stream = new WWW( "file:///" + path );
        }
        else
        {
            stream = new WWW( path );
        }

        yield return stream;

        // On error downloadedImage is not changed, so the caller receives the previous image.
        if ( stream.error != null )
        {
            Debug.Log( "ERROR: " + stream.error + "\nURL: " + path );
        }
        else
        {
            if ( useMipMaps )
            {
                // mipmaps supported texture for general use
                if ( IsPOT( stream.texture.width ) && IsPOT( stream.texture.height ) )
                {
                    downloadedImage = new Texture2D( stream.texture.width, stream.texture.height, TextureFormat.DXT1, true );
                }
                else
                {
                    downloadedImage = new Texture2D( stream.texture.width, stream.texture.height, TextureFormat.RGB24, true );
                }

                // The decoded image is loaded into the prepared texture, so mipmap levels are
                // generated for it.
                stream.LoadImageIntoTexture( ( Texture2D )downloadedImage );
            }
            else
            {
                // DXT1 works on 4x4 pixel blocks, so the compressed texture is only created when
                // both sides are multiples of 4. Otherwise the texture decoded by WWW is used as
                // is.
                if ( IsDivisible( stream.texture.width, 4 ) && IsDivisible( stream.texture.height, 4 ) )
                {
                    downloadedImage = new Texture2D( stream.texture.width, stream.texture.height, TextureFormat.DXT1, false );
                    stream.LoadImageIntoTexture( ( Texture2D )downloadedImage );
                }
                else
                {
                    downloadedImage = stream.texture;
                }
            }

        }
    }


    /// <summary> Determines if power of two is the specified dimension of texture. </summary>
    /// <param name="x"> The dimensions. </param>
    /// <returns> True when power of two ( POT ), false otherwise. </returns>
    bool IsPOT( int x )
    {
        // A power of two has a single bit set, so clearing its lowest bit with x & (x - 1) leaves
        // 0. For example, 512 & 511 is 0, so the result is true, while 640 & 639 is 512, so the
        // result is false. Zero is excluded explicitly because 0 & -1 is also 0.
        return ( x != 0 ) && ( ( x & ( x - 1 ) ) == 0 );
    }


    /// <summary> Determines if given dividend are divisible by divider's time times. </summary>
    /// <param name="divider"> The divider divideable. </param>
    /// <param name="dividend"> The dividend which divides. </param>
    /// <returns> True if dividend is divisible by divider, false otherwise. </returns>
    bool IsDivisible( int divider, int dividend )
    {
        // The first argument is the number tested and the second is the divisor. For example,
        // IsDivisible( 1024, 4 ) is true and IsDivisible( 1022, 4 ) is false. A zero on either
        // side returns false, which also avoids a division by zero.
        return ( divider != 0 ) && ( dividend != 0 ) && ( divider % dividend == 0 );
    }
	#endregion
}
