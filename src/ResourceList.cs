/*
 * Pools GameObject clones by prefab name. Loaders pull prefabs from Resources, and DuplicateObject
 * stores an inactive, renamed clone in the entry for that name. RequestItem later activates and
 * hands out an inactive clone, and it grows the pool when every clone is in use. itemCount and
 * entryCount must match their list lengths, and EmptyList resets both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ResourceEntry
{
	public string itemName;
	/// <summary>
	/// Must equal itemList.Count, because DuplicateObject uses it as the index of the slot it has
	/// just appended.
	/// </summary>
	public int itemCount;
	public List<GameObject> itemList;
	public ResourceEntry()
	{
		itemList = new List<GameObject>();
	}
}

[Serializable]
public class ResourceList
{
	public int itemCount;
	public int objCount;
	public List<object> objList;
	public List<ResourceEntry> entryList;
	/// <summary>
	/// Must equal entryList.Count, because a new entry is addressed by this index.
	/// </summary>
	public int entryCount;
	private float inc;
	public float process;
	public ResourceList()
	{
		objList = new List<object>();
		entryList = new List<ResourceEntry>();
		inc = 0.01f;
		process = 0.01f;
	}

	public virtual GameObject DuplicateObject(GameObject obj)
	{
		int i = 0;
		bool next = false;
		GameObject dupObj = null;
		for (i = 0; i < entryList.Count; i++)
		{
			if (entryList[i].itemName == obj.name)
			{
				// Appends a placeholder, then overwrites that slot with the clone. For example,
				// with itemCount 2 the slot at index 2 gets the clone and itemCount becomes 3.
				entryList[i].itemList.Add(obj);
				entryList[i].itemList[entryList[i].itemCount] = (GameObject)UnityEngine.Object.Instantiate(obj);
				entryList[i].itemList[entryList[i].itemCount].SetActiveRecursively(false);
				// Renaming the clone to the entry name drops Unity's "(Clone)" suffix, so
				// RequestItem on a clone, or DuplicateObject on an in-use clone, finds this same
				// entry.
				entryList[i].itemList[entryList[i].itemCount].name = entryList[i].itemName;
				entryList[i].itemCount = entryList[i].itemCount + 1;
				next = true;
				dupObj = entryList[i].itemList[entryList[i].itemCount - 1];
				break;
			}
		}
		if (!next)
		{
			entryList.Add(new ResourceEntry());
			entryList[entryCount].itemList.Add(obj);
			entryList[entryCount].itemName = obj.name;
			entryList[entryCount].itemList[entryList[entryCount].itemCount] = (GameObject)UnityEngine.Object.Instantiate(obj);
			entryList[entryCount].itemList[entryList[entryCount].itemCount].SetActiveRecursively(false);
			entryList[entryCount].itemList[entryList[entryCount].itemCount].name = entryList[entryCount].itemName;
			entryList[entryCount].itemCount = entryList[entryCount].itemCount + 1;
			entryCount++;
			dupObj = entryList[entryCount - 1].itemList[entryList[entryCount - 1].itemCount - 1];
		}
		return dupObj;
	}

	public virtual void EmptyList()
	{
		objList = new List<object>();
		entryList = new List<ResourceEntry>();
		objCount = 0;
		itemCount = 0;
		entryCount = 0;
	}

	public virtual float ResourceLoader(string path, GameObject targetObj)
	{
		return ResourceLoader(path + "/" + targetObj.name);
	}

	public virtual float ResourceLoader(string path)
	{
		var obj = (GameObject)Resources.Load(path);
		if (obj)
		{
			DuplicateObject(obj);
		}
		// Returns the process field unchanged, whether or not the load found anything.
		return process;
	}

	public virtual float GetSingleObj(string path)
	{
		var obj = (GameObject)Resources.Load(path);
		objCount++;
		// A failed load still adds a null and counts it.
		objList.Add(obj);
		return objCount;
	}

	public virtual void ResourceFolderLoader(string[] folderNames, int[] iterations)
	{
		int index = 0;
		int i = 0;
		for (index = 0; index < folderNames.Length; index++)
		{
			// iterations[index] is how many clones each asset in folderNames[index] gets. For
			// example, 3 for a folder of 2 prefabs gives 6 clones, 3 per entry. Every asset must
			// be a GameObject, or the cast throws.
			for (i = 0; i < iterations[index]; i++)
			{
				var objs = Resources.LoadAll(folderNames[index]);
				for (int j = 0; j < objs.Length; j++)
				{
					DuplicateObject((GameObject)objs[j]);
				}
			}
		}
	}

	public virtual float GetObjCount(string[] folderNames, int[] iterations)
	{
		int index = 0;
		int i = 0;
		for (index = 0; index < folderNames.Length; index++)
		{
			for (i = 0; i < iterations[index]; i++)
			{
				var objs = Resources.LoadAll(folderNames[index]);
				for (int j = 0; j < objs.Length; j++)
				{
					objList.Add(objs[j]);
				}
			}
		}
		return 0;
	}

	public virtual GameObject RequestItem(GameObject targetObj)
	{
		return RequestItem(targetObj.name);
	}

	public virtual GameObject RequestItem(string objName)
	{
		int index = 0;
		int i = 0;
		GameObject setObj = null;
		GameObject cObj = null;
		for (index = 0; index < entryList.Count; index++)
		{
			if (entryList[index].itemName == objName)
			{
				// The scan ends with setObj as the last inactive clone and cObj as the last active
				// one.
				for (i = 0; i < entryList[index].itemCount; i++)
				{
					if (!entryList[index].itemList[i].active)
					{
						setObj = entryList[index].itemList[i];
					}
					else
					{
						cObj = entryList[index].itemList[i];
					}
				}
			}
		}
		if (!setObj)
		{
			if (cObj)
			{
				// When all clones are busy, a new clone is added to the same entry instead of
				// reusing one.
				setObj = DuplicateObject(cObj);
			}
			else
			{
				// An unknown name logs and returns null.
				Debug.Log(objName + " does not exist in Resource folder");
			}
		}
		if (setObj)
		{
			setObj.SetActiveRecursively(true);
		}
		return setObj;
	}
}
