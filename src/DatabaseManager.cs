/*
 * Loads the catalog into a list of DatabaseEntry objects and answers lookups over it. Start reads
 * a local XML file listing the enabled manufacturers. A chain of coroutines then posts to
 * m_sDataBaseURL: first for the manufacturers' short names, then for each manufacturer's
 * collections in turn, then for each manufacturer's objects one after another, until
 * LoadNextManufacturer sets the fully loaded flag. Full names, short names, collection names and
 * collection IDs sit in parallel lists and arrays that share one manufacturer index. Each frame,
 * Update serves the thumbnail queue head and ticks every entry. The query methods filter entries
 * by manufacturer, collection and category, with "ANY" as a wildcard.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class DatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetInstance returns null until an Awake has run.
    /// </summary>
    static DatabaseManager ms_Instance = null;
    bool m_bFullyLoaded = false;
    public string m_sDataBaseURL = "http://www.catalog-server.example/edit/op.php";

	//-----------------------------
	// manufacturers to download
    private string m_sLoadingManufacturer = string.Empty;
    private List<string> m_EnabledManufacturers = new List<string>();
    private List<string> m_EnabledManufacturersShort = new List<string>();
    //----------------
    private int m_iManufacturerToLoadID = 0;
    //---------------------------
    // xml-loaded objects
    private List<DatabaseEntry> m_Database = new List<DatabaseEntry>();
    //------------------------
    private List<string>[] m_Collections = null;
    private List<string>[] m_CollectionIDs = null;
    //-------------------
    private List<DatabaseEntry> m_QueuedEntries = new List<DatabaseEntry>();
    //----------------------------------------------------------------
    public DatabaseManager()
    {
    }
    //-----------------
    public static DatabaseManager GetInstance()
    {
        return ms_Instance;
    }
    //----------------
    void Awake()
    {
        // Awake runs before Start on this object, so the instance is set before loading begins and
        // before any entry queues a thumbnail through GetInstance.
        ms_Instance = this;
    }
    //----------------
    void Start()
    {
        if (MainControllerBehaviour.Get.UseSecureConnection)
        {
            m_sDataBaseURL = m_sDataBaseURL.Replace("http", "https");
        }

        string sDatabaseFileName = string.Empty;

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            sDatabaseFileName = Application.dataPath + "/XMLs/database.xml";
        }
        else
        {
            sDatabaseFileName = Application.dataPath + "/XMLs/database.xml";
        }

        InitFromXML(sDatabaseFileName);
    }
    //------------------
    void Update()
    {
        // Only the head of the queue is handled. StartDownloadingThumbnail(true) starts its
        // request once, and later calls return early because the WWW exists. The head is removed
        // on the first frame it reports downloaded, so thumbnails load one at a time in queue
        // order.
        if (m_QueuedEntries.Count > 0)
        {
            DatabaseEntry dbe = m_QueuedEntries[0];

            if (dbe.IsThumbnailDownloaded())
            {
                m_QueuedEntries.RemoveAt(0);
            }
            else
            {
                dbe.StartDownloadingThumbnail(true);
            }
        }

        // Entries are plain objects, not components, so their polling is driven from here every
        // frame.
        for (int i = 0; i < m_Database.Count; i++)
        {
            DatabaseEntry dbe = m_Database[i];
            dbe.Update();
        }
  	}
    //-------------------
    //-------------------
    public void InitFromXML(string path)
    {
        StartCoroutine(TryInitFromXML(path));
    }
    //--------------------
    IEnumerator TryInitFromXML(string path)
    {
        WWW stream = null;

        // On WebGL the file is fetched with WWW inside the coroutine; elsewhere it is read
        // synchronously from disk.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            bool isStreamOk = true;

            try
            {
                stream = new WWW(path);
            }
            catch
            {
                isStreamOk = false;
            }

            if (isStreamOk)
            {
                yield return stream;

                if (stream.error != null)
                {
                    Debug.Log(stream.error);
                }
                else
                {
                    InitFromXMLNow(stream.text);
                }
            }
            else
            {
                Debug.Log("ERROR: can't download init file: '" + path + "'");
            }
        }
        else
        {
            TextReader sr = new StreamReader(path);
            InitFromXMLNow(sr.ReadToEnd());
            sr.Close();
        }

    }

    //--------------
    void InitFromXMLNow(string xml)
    {
        // Both lists are emptied before refilling, so running the init again rebuilds the
        // manufacturer list instead of extending it.
        m_EnabledManufacturers.Clear();
        m_EnabledManufacturersShort.Clear();

        //-------------------
        // parsowanie xml-a
        XmlDocument xml_data = new XmlDocument();
        // With no resolver, the parser does not fetch external resources such as DTDs.
        xml_data.XmlResolver = null;
        xml_data.LoadXml(xml);

        XmlNode xml_root = xml_data.FirstChild;

        // Each child of PRODUCERS_LIST gives one full manufacturer name. Its short name starts as
        // "NOT_SET" until the server reply fills it in, which keeps both lists the same length
        // with matching indices.
        XmlNode xml_box = xml_root.SelectSingleNode("./PRODUCERS_LIST");

        if (xml_box != null && xml_box.ChildNodes.Count != 0)
        {
            string name = string.Empty;

            for (int i = 0; i < xml_box.ChildNodes.Count; i++)
            {
                name = xml_box.ChildNodes[i].InnerText;

                m_EnabledManufacturers.Add(name);
                m_EnabledManufacturersShort.Add("NOT_SET");
            }
        }
        else
        {
            Debug.LogError("ERROR: no PRODUCERS_LIST in ini!");
        }

        //--------------------------
        // na podstawie producentów, alokujemy kolekcje
        int collectionsCount = m_EnabledManufacturers.Count;

        // One list of collection names and one of collection IDs per manufacturer, indexed like
        // m_EnabledManufacturers. Their count is fixed here, so the manufacturers must be known
        // before any collections arrive.
        m_Collections = new List<string>[collectionsCount];
        m_CollectionIDs = new List<string>[collectionsCount];

        for (int i = 0; i < collectionsCount; i++)
        {
            m_Collections[i] = new List<string>();
            m_CollectionIDs[i] = new List<string>();
        }

        //--------------------------
        Debug.Log("DatabaseManager: successful init from XML, starting database co-routines!");

        // Starts the server chain; each stage starts the next one when it finishes.
        StartCoroutine(GetManufacturersFromServer());
    }
    //----------------
    // manufacturers
    //----------------------------------------------------------------
    //----------------
    IEnumerator GetManufacturersFromServer()
    {
        WWW stream = null;

        bool isStreamOk = true;

        WWWForm form = new WWWForm();

        // The "prm" field selects the server operation.
        form.AddField("prm", "producers_get");

        try
        {
            stream = new WWW(m_sDataBaseURL, form);
        }
        catch
        {
            isStreamOk = false;
        }
            
        if (isStreamOk)
        {
            // Yielding the WWW suspends the coroutine until the request completes. On an error, or
            // when the request can't be created, OnManufacturersReceived is not called. The chain
            // then stops: collections and objects are not requested and IsFullyLoaded stays false.
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
            }
            else
            {
                OnManufacturersReceived(stream.text);
            }
        }
        else
        {
            Debug.Log("ERROR: can't open url: " + m_sDataBaseURL);
        }

    }

    //------------------------
    void OnManufacturersReceived(string xml)
    {
        // parsowanie xml-a
        XmlDocument xml_data = new XmlDocument();
        xml_data.XmlResolver = null;
        xml_data.LoadXml(xml);

        // The document's last child is taken as the response root, whose children are one element
        // per producer with name attributes.
        XmlNode xml_root = xml_data.LastChild;

        if (xml_root != null && xml_root.ChildNodes.Count != 0)
        {
            for (int i = 0; i < xml_root.ChildNodes.Count; i++)
            {             
                string name = xml_root.ChildNodes[i].Attributes["producer_name"].Value;
                string nameShort = xml_root.ChildNodes[i].Attributes["producer_short_name"].Value;

                // Every enabled manufacturer whose full name equals the producer gets that short
                // name. Producers not in the local list are ignored, and enabled manufacturers
                // missing from the reply keep "NOT_SET".
                for (int j = 0; j < m_EnabledManufacturers.Count; j++)
                {
                    if (name == m_EnabledManufacturers[j])
                    {
                        m_EnabledManufacturersShort[j] =  nameShort;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("ERROR: xml data file with texts is empty!");
        }
    
        // Collections are requested only after the short names are known, because the requests are
        // keyed by short name.
        StartCoroutine(GetCollectionsFromServer());
    }
    //----------------
    // collections
    //----------------------------------------------------------------
    //----------------
    IEnumerator GetCollectionsFromServer()
    {
        // Requests run one after another: each iteration waits for its response, so collections
        // arrive in manufacturer order. A failed request is logged and the loop moves on.
        for (int i = 0; i < m_EnabledManufacturersShort.Count; i++)
        {
            string sManShort = m_EnabledManufacturersShort[i];

            WWW stream = null;

            bool isStreamOk = true;

            WWWForm form = new WWWForm();

            form.AddField("prm", "collections_get");
            form.AddField("producer_short_name", sManShort);

            try
            {
                stream = new WWW(m_sDataBaseURL, form);
            }
            catch
            {
                isStreamOk = false;
            }

            if (isStreamOk)
            {
                yield return stream;

                if (stream.error != null)
                {
                    Debug.Log(stream.error);
                }
                else
                {
                    OnCollectionsReceived(stream.text, sManShort);
                }
            }
            else
            {
                Debug.Log("ERROR: can't open url: " + m_sDataBaseURL);
            }
        }

        // Once all collections are in, object loading begins at m_iManufacturerToLoadID, which is
        // 0 on the first run.
        StartCoroutine(GetObjectsFromServer(m_EnabledManufacturersShort[m_iManufacturerToLoadID]));
    }
    //----------------------
    IEnumerator GetObjectsFromServer(string sManufacturer)
    {
        // Recorded for GetManufacturerCurrentlyLoading while this request runs.
        m_sLoadingManufacturer = sManufacturer;
        Debug.Log("Loading objects for: " + sManufacturer);

        WWW stream = null;

        bool isStreamOk = true;

        WWWForm form = new WWWForm();

        form.AddField("prm", "prices_get");
        form.AddField("producer_short_name", sManufacturer);

        try
        {
            stream = new WWW(m_sDataBaseURL, form);
        }
        catch
        {
            isStreamOk = false;
        }

        if (isStreamOk)
        {
            yield return stream;

            if (stream.error != null)
            {
                Debug.Log(stream.error);
                // A failed response still advances to the next manufacturer. When the request
                // can't be created, LoadNextManufacturer is not called, which ends the chain.
                LoadNextManufacturer();
            }
            else
            {
                OnObjectsReceived(stream.text);
            }
        }
        else
        {
            Debug.Log("ERROR: can't open url: " + m_sDataBaseURL);
        }
    }
    //-----------------------------------
    void OnCollectionsReceived(string xml, string sManufacturer)
    {
        // parsowanie xml-a
        XmlDocument xml_data = new XmlDocument();
        xml_data.XmlResolver = null;
        xml_data.LoadXml(xml);

        // The short name is resolved to a manufacturer index. If it gives -1, every collection in
        // the reply is logged and dropped.
        int man_id = GetManufacturerID(sManufacturer);

        XmlNode xml_root = xml_data.LastChild;

        if (xml_root != null && xml_root.ChildNodes.Count != 0)
        {
            for (int i = 0; i < xml_root.ChildNodes.Count; i++)
            {
                string sName = xml_root.ChildNodes[i].Attributes["collection_name"].Value;
                string sIdNames = xml_root.ChildNodes[i].Attributes["id"].Value;

                if (man_id != -1)
                {
                    // The name and ID are appended together, so index i in both lists describes
                    // the same collection; GetCollectionID and GetCollectionIDFromName rely on
                    // this pairing.
                    m_Collections[man_id].Add(sName);
                    m_CollectionIDs[man_id].Add(sIdNames);
                }
                else
                {
                    Debug.Log("ERROR: bad manufacturer, id = -1, name: " + sManufacturer);
                }
            }
        }
    }
    //-------------------------
    void OnObjectsReceived(string xml)
    {
        // parsowanie xml-a
        XmlDocument xml_data = new XmlDocument();
        xml_data.XmlResolver = null;
        xml_data.LoadXml(xml);

        XmlNode xml_objects = xml_data.LastChild;

        if (xml_objects != null && xml_objects.ChildNodes.Count != 0)
        {
            //-------------------
            for (int i = 0; i < xml_objects.ChildNodes.Count; i++)
            {
                //--------------------------------
                // serwer

                var attr = xml_objects.ChildNodes[i].Attributes;

                string sID = attr["id"].Value;
                string sElementID = attr["element_id"].Value;
                string sName = attr["el_name"].Value;
                // The invariant culture makes "12.50" parse as 12.5 whatever the device locale.
                float fPrice = float.Parse(attr["el_price"].Value, CultureInfo.InvariantCulture);
                string sDesc = attr["el_description"].Value;

                string sImgLink = attr["el_image_link"].Value;
                string sObjLink = attr["el_object3d_link"].Value;

                string sProducerName = attr["producer_name"].Value;
                string sCollectionID = attr["collection_id"].Value;
                string sGroupName = attr["group_short_name"].Value;

                string sProductLink = attr["el_product_link"].Value;

                // The group short name is mapped to a category by
                // DatabaseObject.CategoryFromString.
                AddDatabaseObject(sID, sElementID, sName, sDesc, fPrice, sImgLink, sObjLink, DatabaseObject.CategoryFromString(sGroupName), sProducerName, sCollectionID, sProductLink);
            }
            //------------------
        }
        //----------------
        LoadNextManufacturer();
    }
    //-------------------------
    void LoadNextManufacturer()
    {
        // Advances the index and either requests the next manufacturer or marks loading done. With
        // three manufacturers, indices 1 and 2 are requested in turn, and the call after index 2
        // sets the flag.
        m_iManufacturerToLoadID ++;

        if (m_iManufacturerToLoadID >= m_EnabledManufacturers.Count)
        {
            m_bFullyLoaded = true;
            Debug.Log("All database objects loaded.");
        }
        else
        {
            StartCoroutine(GetObjectsFromServer(m_EnabledManufacturersShort[m_iManufacturerToLoadID]));
        }
    }

    //-----------------
    void AddDatabaseObject(string sID, string sElementID, string sName, string sDescription, float fPrice, string sPicLink, string sObjectLink, DatabaseObject.Category category, string sProducerName, string sCollectionID, string sProductLink)
    {
        DatabaseEntry dbe = new DatabaseEntry(sID, sElementID, sName, sDescription, fPrice, sPicLink, sObjectLink, category, sProducerName, sCollectionID, sProductLink);

        // Element IDs containing "$Color_" are flagged color-only, so they never fetch a bundle
        // and take their color from the thumbnail.
        if (sElementID.Contains("$Color_"))
        {
            dbe.SetColorOnly(true);
        }

        m_Database.Add(dbe);
    }
    //------------
    public void QueueThumbnailDownload(DatabaseEntry dbe)
    {
        // Called by entries; their own queued flag keeps an entry from being added twice.
        m_QueuedEntries.Add(dbe);
    }
    //-------------
    public void ClearThumbnailQueue()
    {
        // Each entry's flag is cleared before the list is emptied so the entries can be queued
        // again. A thumbnail request already in flight keeps running and is still finished by the
        // entry's Update.
        for (int i = 0; i < m_QueuedEntries.Count; i++)
        {
            DatabaseEntry dbe = m_QueuedEntries[i];
            dbe.Unqueue();
        }

        m_QueuedEntries.Clear();
    }
    //----------------------------------------------------------------
    //----------------------------------------------------------------
    //----------------
    // producent<-
    //----------------------------------------------------------------
    //----------------
    public int GetManufacturerID(string sManufacturer)
    {
        // Matches either the short or the full name, and the first hit wins; -1 means no match.
        for (int i = 0; i < m_EnabledManufacturers.Count; i++)
        {
            if (sManufacturer == m_EnabledManufacturersShort[i] || sManufacturer == m_EnabledManufacturers[i])
            {
                return i;
            }
        }

        return -1;
    }
    //----------------
    // producent<-kolekcja
    //----------------------------------------------------------------
    //----------------
    public int GetCollectionID(int iManufacturerID, string siCollectionID)
    {
        // Returns the position of the collection ID within the manufacturer's list, or -1.
        for (int i = 0; i < m_Collections[iManufacturerID].Count; i++)
        {
            if (siCollectionID == m_CollectionIDs[iManufacturerID][i])
            {
                return i;
            }
        }

        return -1;
    }
    //----------------
    // producent<-[kolekcja]
    //----------------------------------------------------------------
    //----------------
    public void GetCollectionsOf(string sManufacturer, ref ArrayList list)
    {
        // Appends to the caller's list without clearing it; an unknown manufacturer adds nothing.
        int iManufacturerID = GetManufacturerID(sManufacturer);

        if (iManufacturerID != -1)
        {
            for (int j = 0; j < m_Collections[iManufacturerID].Count; j++)
            {
                list.Add(m_Collections[iManufacturerID][j]);
            }
        }
    }
    //----------------
    // producent<-kolekcja<-[kategoria]
    //----------------------------------------------------------------
    //----------------
    public void GetCategoriesOf(string sManufacturer, string sCollection, ref ArrayList list)
    {
        // Tests the category values 1 through 29 and appends, in value order, each that has at
        // least one matching entry. Each test scans the whole database.
        for (int i = 0; i < 29; i++)
        {
            DatabaseObject.Category category = (DatabaseObject.Category)(i + 1);

            int iCount = GetObjectsCount(sManufacturer, sCollection, category);

            if (iCount > 0)
            {
                list.Add(category);
            }
        }
    }
    //----------------
    // producent<-kolekcja<-kategoria<-entry
    //----------------------------------------------------------------
    //----------------
    public int GetObjectsCount(string sManufacturer, string sCollection, DatabaseObject.Category cat)
    {
        int count = 0;

        // "ANY" is a wildcard for both manufacturer and collection. A named collection is turned
        // into its ID once, before the loop. With "ANY" for both, every entry of the category is
        // counted.
        string sCollectionIDCompare = "ANY";

        if (sCollection != "ANY")
        {
            sCollectionIDCompare = GetCollectionIDFromName(sManufacturer, sCollection);
        }

        for (int i = 0; i < m_Database.Count; i++)
        {
            DatabaseEntry dbe = m_Database[i];

            // The manufacturer is compared exactly against the entry's producer name from the
            // server reply.
            if (sManufacturer == "ANY" || sManufacturer == dbe.GetManufacturer())
            {
                if (cat == dbe.GetCategory())
                {
                    if (sCollection == "ANY" || sCollectionIDCompare == dbe.GetCollectionID())
                    {
                        count ++;
                    }
                }
            }
        }

        return count;
    }
    //----------------
    public string GetCollectionIDFromName(string sManufacturer, string sColName)
    {
        // An unmatched collection name returns "0", so a count then matches only entries whose
        // collection ID is "0".
        int iManID = GetManufacturerID(sManufacturer);

        for (int i = 0; i < m_Collections[iManID].Count; i++)
        {
            if (sColName == m_Collections[iManID][i])
            {
                return m_CollectionIDs[iManID][i];
            }
        }

        return "0";
    }
    //----------------------------------------------------------------
    //----------------
    public int GetEntryIndex(DatabaseEntry dbe)
    {
        // Compares references and returns -1 when the entry is not in the database.
        for (int i = 0; i < m_Database.Count; i++)
        {
            DatabaseEntry dbei = m_Database[i];

            if (dbei == dbe)
            {
                return i;
            }
        }

        return -1;
    }
    //----------------
    public void GetEntries(DatabaseObject.Category cat, ref List<DatabaseEntry> list, bool sortByName = false)
    {
        // Appends in database order. Sorting then covers the whole list, including items the
        // caller already had in it.
        foreach (DatabaseEntry dbe in m_Database)
        {
            if (dbe.GetCategory() == cat)
            {
                list.Add(dbe);
            }
        }

        if (sortByName)
        {
            SortEntriesByName(ref list);
        }
    }
    //---------------
    public void GetEntries(DatabaseObject.Category[] cats, ref List<DatabaseEntry> list, bool sortByName = false)
    {
        foreach (DatabaseEntry dbe in m_Database)
        {
            // The break adds an entry only once, even if its category appears more than once in
            // cats.
            for (int i = 0; i < cats.Length; i++)
            {
                if (dbe.GetCategory() == cats[i])
                {
                    list.Add(dbe);
                    break;
                }
            }
        }

        if (sortByName)
        {
            SortEntriesByName(ref list);
        }
    }
    //---------------
    private void SortEntriesByName(ref List<DatabaseEntry> list)
    {
        // A bubble sort by name using culture-sensitive String.Compare; each pass moves the
        // largest remaining name to position iCount - 1 and then shrinks the range. For example,
        // ["b","a","c"] becomes ["a","b","c"] in pass one, pass two only compares "a" and "b", and
        // the loop stops at iCount 1. For an empty or single-item list the body runs once with no
        // comparisons.
        int iCount = list.Count;

        do
        {
            // wyłazi wszystkie obiekty
            for (int i = 0; i < (iCount - 1); i++)
            {
                DatabaseEntry dbeCur = list[i];
                DatabaseEntry dbeNext = list[i + 1];

                if (String.Compare(dbeCur.GetName(), dbeNext.GetName()) > 0)
                {
                    // Reversing a two-item range swaps the adjacent pair in place.
                    list.Reverse(i, 2); // swap
                }
            }

            iCount --;
        }
        while (iCount > 1);
    }
    //---------------
    public string GetCollectionName(int iManID, int iColID)
    {
        // The indices are those returned by GetManufacturerID and GetCollectionID.
        return m_Collections[iManID][iColID];
    }
    //---------------
    public DatabaseEntry GetEntry(int idx)
    {
        return m_Database[idx];
    }
    //---------------
    public DatabaseEntry GetEntryByID(string sID)
    {
        // Linear scan; the first match is returned, or null if there is none.
        for (int i = 0; i < m_Database.Count; i++)
        {
            DatabaseEntry dbe = m_Database[i];

            if (sID == dbe.GetID())
            {
                return dbe;
            }
        }

        return null;
    }
    //---------------
    public DatabaseEntry GetEntryByElementID(string sElementID)
    {
        for (int i = 0; i < m_Database.Count; i++)
        {
            DatabaseEntry dbe = m_Database[i];

            if (sElementID == dbe.GetElementID())
            {
                return dbe;
            }
        }

        return null;
    }
    //---------------
    public string GetManufacturerCurrentlyLoading()
    {
        return m_sLoadingManufacturer;
    }

    // enabled getters
    //---------------
    public string GetEnabledManufacturer(int idx)
    {
        return m_EnabledManufacturers[idx];
    }
    //---------------
    public string GetEnabledManufacturerShort(int idx)
    {
        return m_EnabledManufacturersShort[idx];
    }
    //---------------
    public int GetEntriesCount()
    {
        return m_Database.Count;
    }
    //---------------
    public int GetEnabledManufacturersCount()
    {
        return m_EnabledManufacturers.Count;
    }
    //---------------
    public int GetCollectionCount(int iManufacturerID)
    {
        return m_Collections[iManufacturerID].Count;
    }    
    //---------------
    public bool IsFullyLoaded()
    {
        return m_bFullyLoaded;
    }
    //---------------
    public bool IsManufacturerEnabled(string sMan)
    {
        // With an empty list, before init or when PRODUCERS_LIST was missing, every manufacturer
        // counts as enabled.
        if (m_EnabledManufacturers.Count == 0)
        {
            return true;    // #DEBUG
        }

        for (int i = 0; i < m_EnabledManufacturers.Count; i++)
        {
            if (sMan == m_EnabledManufacturers[i])
            {
                return true;
            }
        }

        return false;
    }
}
