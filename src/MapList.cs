/*
 * MapSequence turns its start, arena and end map names into an ordered list, either of bare names
 * or of resource paths, skipping any empty name. MapList pairs one stage's name, orientation and
 * texture prefixes with such a sequence.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MapSequence{
    /// <summary>
    /// Folder prefixes by position: 0 start, 1 arena, 2 end. CreatePaths prepends them, giving
    /// 'Map/ArenaArea/AreaManager-Arena' for the default arena.
    /// </summary>
    protected string[] MapPaths = {"Map/StartArea/", "Map/ArenaArea/", "Map/EndArea/"};

    public MapSequence() {

       
    
    }
   
    public string StartMap="AreaManager-Start";
    public string[] ArenaMap= {"AreaManager-Arena"};
    public string EndMap="AreaManager-End";

    
    public virtual List<string> CreateList()
    {
        List<string> mapL = new List<string>();
        if (StartMap.Length > 0) mapL.Add(StartMap);
        for (int i = 0; i < ArenaMap.Length; i++) if (ArenaMap[i].Length > 0) mapL.Add(ArenaMap[i]);
        if (EndMap.Length > 0) mapL.Add(EndMap);
        return mapL;
    }
    
    public virtual List<string> CreatePaths()
    {
        List<string> pL = new List<string>();
        if (StartMap.Length > 0) pL.Add(MapPaths[0] + StartMap);
        // Arena names keep their array order, so with two arenas the path list is start, arena 0,
        // arena 1, end.
        for (int i = 0; i < ArenaMap.Length; i++) if (ArenaMap[i].Length > 0) pL.Add(MapPaths[1] + ArenaMap[i]);
        if (EndMap.Length > 0) pL.Add(MapPaths[2] + EndMap);
        return pL;
    }


}

[System.Serializable]
public class MapList{

    public string stageName = string.Empty;
    public MapOrientation mapOrientation;
    
    public string ceilingColor = "MapTextures/ceiling_";
    public string tilesColor = "MapTextures/tiles_";

    public MapSequence mapSequence;

}
