using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class SOLRALIOGameCenterAchievementInfo
{
    [XmlAttribute("AchievementID")]
    public String achievementID;
    [XmlAttribute("PercentComplete")]
    public float percentComplete;
    [XmlAttribute("PlayerIdentifier")]
    public String playerIdentifier;

    public static SOLRALIOGameCenterAchievementInfo FromXmlNode(XmlNode node)
    {
        SOLRALIOGameCenterAchievementInfo ach = new SOLRALIOGameCenterAchievementInfo();
        // Throws if either attribute is missing, so one incomplete entry aborts loading the whole
        // file.
        ach.achievementID = node.Attributes["AchievementID"].InnerText;
        ach.playerIdentifier = node.Attributes["PlayerIdentifier"].InnerText;

        // Parsed through XmlBypass rather than float.Parse, so the stored text is read the same
        // way XmlSerializer wrote it.
        ach.percentComplete = XmlBypass.GetFloat(node.Attributes["PercentComplete"]);
        return ach;
    }
}

[Serializable]
[XmlRoot("SerializedGameCenterAchievements")]
public class SerializedGameCenterAchievements
{
    public SerializedGameCenterAchievements()
    {
        achievements = new List<SOLRALIOGameCenterAchievementInfo>();
    }

    [XmlArray("Achievements"), XmlArrayItem("Achievement")]
    public List<SOLRALIOGameCenterAchievementInfo> achievements;

    public static SerializedGameCenterAchievements FromXmlNode(XmlNode node)
    {
        SerializedGameCenterAchievements sg = new SerializedGameCenterAchievements();

        XmlElement achievementsNode = node["Achievements"];
        // A missing Achievements element makes this throw; Deserialize swallows that and keeps the
        // list it already had.
        foreach (XmlNode achievementNode in achievementsNode.ChildNodes)
        {
            // Skips whitespace, comments and foreign elements among the children.
            if (achievementNode == null || achievementNode.Name != "Achievement") continue;

            sg.achievements.Add(SOLRALIOGameCenterAchievementInfo.FromXmlNode(achievementNode));
        }
        return sg;
    }
}

[Serializable]
public class SOLRALIOGameCenter : MonoBehaviour 
{
    [System.NonSerialized]
    public static string SERIALIZED_ACHIEVEMENTS_FILENAME = "SOLRALIOGameCenterAchievements.xml";

    
    // Used to queue achievements that cannot be registered yet because we haven't confirmed that the player is logged in
    public bool queueUnreportedAchievements = false;
    public bool showCompletedAchievementsBanner = true;


    private bool achievementsLoaded = false;

    #region GameCenter PRIVATE MEMBERS
    #region GC Private Members
    private int reportAchievementCount = 0;
    private bool inProcessAchievements = false;
    private bool showEarnedAchievements = false;
    #endregion

    #endregion --- END Game Center PRIVATE MEMBERS


    #region Game Center Global Members
    private UnityScript.Lang.Array achievementsToShow = new UnityScript.Lang.Array();
    SerializedGameCenterAchievements pendingAchievements = new SerializedGameCenterAchievements();
    Dictionary<string, float> reportingAchievementDict = new Dictionary<string, float>();
    #endregion

    #region SINGLETON
    // This static instance variable is solely for faster access from other scripts. It is tagged 
    // as [System.NonSerialized] because it doesn't get initialized in Inspector
    // and we do not *want* to store that information.
    [System.NonSerialized]
    private static SOLRALIOGameCenter the_instance = null;

    public static SOLRALIOGameCenter GetInstance()
    {
        // Unity's overloaded bool check also treats a destroyed component as missing, not just a
        // null reference.
        if (!the_instance)
        {
            the_instance = (SOLRALIOGameCenter)FindObjectOfType(typeof(SOLRALIOGameCenter));
        }

        if (Application.isPlaying == true && the_instance == null)
        {
            // checking TSGame to create a save file GameObject if it is missing
            // (this must be done because TSGame.instance saves a reference to this when it Awakens)
            TSGame.GetInstance();

            // is null by now?
            the_instance = (SOLRALIOGameCenter)FindObjectOfType(typeof(SOLRALIOGameCenter));
            if (the_instance == null)
            {
                // Only reached while playing, so edit mode never spawns stray objects into the
                // scene.
                GameObject standAloneGameObjectContainingScript = new GameObject();
                if (standAloneGameObjectContainingScript != null)
                {
                    the_instance = (SOLRALIOGameCenter)standAloneGameObjectContainingScript.AddComponent(typeof(SOLRALIOGameCenter));
                    standAloneGameObjectContainingScript.transform.position = new Vector3(999999, 999999, 999999); // put it somewhere fairly hidden
                    standAloneGameObjectContainingScript.name = "AutomaticallyCreatedSOLRALIOGameCenter";  // so someone has a hope of finding it
                    // Survives scene loads so the pending queue and the single instance persist
                    // for the whole session.
                    DontDestroyOnLoad(standAloneGameObjectContainingScript);
                }
            }
        }
        return the_instance;
    }
    #endregion




    public virtual void Start()
    {
        // Loading must happen before Init so subclasses see the queued progress from the last run.
        Deserialize();

        Init();
    }



    public virtual void Init()
    {
    }


    // Update is called once per frame
    public virtual void Update()
    {
    }


    #region Game Center Public Functions

    public virtual bool ReportAchievement(String achievementID, float percentComplete) { return false; }

    public virtual void QueueAchievement(String achievementID, float percentComplete)
    {
        // When queuing is off, the call is a no-op and the progress is not kept anywhere.
        if (queueUnreportedAchievements)
        {
            int count = pendingAchievements.achievements.Count;
            SOLRALIOGameCenterAchievementInfo achInfo = null;
            // Linear scan keeps one entry per achievement ID; the list stays small enough that
            // this is fine.
            for (int i = 0; i < count; ++i)
            {
                achInfo = pendingAchievements.achievements[i];
                if (achInfo.achievementID == achievementID)
                {
                    // If something else has earned this and it is higher than what we think we
                    // already completed, adopt that percentage.
                    // This way, if the user plays on their iPhone and then launches GameHD on their iPad
                    // to merge the results, we will continue where we left off rather than
                    // start noticing that they already did things and despairing over it.
                    if (achInfo.percentComplete < percentComplete)
                    {
                        achInfo.percentComplete = percentComplete;
                    }

                    return;
                }
            }

            // Queued entries carry no player identifier, so a saved file holds an empty
            // PlayerIdentifier attribute for them (a null one would be left out, and reading the
            // file back would fail).
            achInfo = new SOLRALIOGameCenterAchievementInfo();
            achInfo.achievementID = achievementID;
            achInfo.playerIdentifier = string.Empty;
            achInfo.percentComplete = percentComplete;
            pendingAchievements.achievements.Add(achInfo);
        }

    }

    public virtual void CheatEarnAllAchievements()
    {
    }


    public virtual bool IsProcessingAchievements()
    {
        // Busy while a batch is running or any individual report is still outstanding; a count at
        // or below zero counts as idle.
        if (inProcessAchievements == false && reportAchievementCount <= 0)
            return false;

        return true;
    }

    public virtual void ResetAchievements()
    {

    }

    public virtual void Deserialize()
    {
        string filepath = Application.persistentDataPath + "/" + SERIALIZED_ACHIEVEMENTS_FILENAME;
        try
        {
            XmlDocument xdoc = new XmlDocument();
            // No resolver means external DTDs and entities in the file are never fetched.
            xdoc.XmlResolver = null;
            xdoc.Load(filepath);

            // Replaces the whole pending list; on any failure the freshly constructed empty list
            // remains.
            pendingAchievements = SerializedGameCenterAchievements.FromXmlNode(xdoc["SerializedGameCenterAchievements"]);

        }
        catch (Exception)
        {
            // file not found most likely, or XML was bad
        }
    }

    public virtual void Serialize()
    {
        string filepath = Application.persistentDataPath + "/" + SERIALIZED_ACHIEVEMENTS_FILENAME;
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SerializedGameCenterAchievements));
            // FileMode.Create truncates an existing file, so a shorter list leaves no stale tail.
            Stream stream = new FileStream(filepath, FileMode.Create);
            serializer.Serialize(stream, pendingAchievements);
            stream.Close();
        }
        catch (Exception)
        {
            // don't barf
        }
    }


    #endregion



    public static string GetExtension(string path)
    {
        // "a.b.xml" gives "xml"; a path with no dot gives an empty string, and a trailing dot also
        // gives an empty string.
        int indexOfExtension = path.LastIndexOf(".");
        return (indexOfExtension >= 0) ? path.Substring(indexOfExtension + 1) : string.Empty;
    }

    public virtual void Main()
    {
    }
}
