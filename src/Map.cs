using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionMaps{
    
    public string mapName = string.Empty;
    public string masterColor = string.Empty;

    public List<MapList> mapList = new List<MapList>();

}

[System.Serializable]
public class Map : MonoBehaviour {

    [System.NonSerialized]
    public static Map Manager;

    private List<string> mapL = new List<string>();

    public List<MissionMaps> missionMaps = new List<MissionMaps>();

	public void Awake () {
		// Keeps this object across scene loads so map data stays available to later scenes.
		DontDestroyOnLoad(this);
        
	}

    public void Start()
    {
        // Builds the list for every stage of every mission and keeps only the last.
        for (int i = 0; i < missionMaps.Count; i++)
        {
            for (int k = 0; k < missionMaps[i].mapList.Count; k++) mapL = this.GetMapList(i, k);
        }
    }
    
    /// <summary>
    /// Throws if either the mission or the stage id is out of range.
    /// </summary>
    public virtual List<string> GetMapList(int mID,int sID) {
        //id mission -> id stage -> map sequence -> map list
        return missionMaps[mID].mapList[sID].mapSequence.CreateList();
	}
    public virtual List<string> GetPathList(int mID, int sID) {
    
        //id mission -> id stage -> map sequence -> map path list
        return missionMaps[mID].mapList[sID].mapSequence.CreatePaths();
    }
    /// <summary>
    /// Manager is assigned only here, not in Awake.
    /// </summary>
    public void Main() { Manager = FindObjectOfType(typeof(Map)) as Map; }
}
