/*
 * Once the stage reports ready, a pickup adds itself to the radar, rolls a rarity against
 * InGame.Manager rates and places the matching weapon model at its position. SpecialItem places a
 * chosen weapon instead and plays the particles. A Player-tagged touch stores the weapon, records
 * pickup and mission progress, then hides the model and the pickup.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WeaponDrop : MonoBehaviour
{
	public GameObject go;
	private Transform MyTrans;
	private NGUIRadar nguiRader;
	private ParticleSystem MyParticles;
	private UISprite sprite;
	private UIAtlas defAtlas;
	private int level;
	public int weapID;

	public void Awake()
	{
		MyTrans = transform;
		MyParticles = GetComponent<ParticleSystem>();
		MyParticles.Stop();
		sprite = GetComponentInChildren<UISprite>();
		defAtlas = sprite.atlas;
	}

	/// <summary>
	/// A drop placed in an area rolls its item once the stage is ready.
	/// </summary>
	public IEnumerator Start()
	{
		while(!InGame.Manager.isReady)
			yield return null;
		RandomizeItemDrop();
	}

	public void RandomizeItemDrop()
	{
		if(InGame.Manager.isReady)
		InGame.Manager.IntactComp.nguiRadar.RequestBlip(this.gameObject);
		int rand = Random.Range(0,100);
		// Tiers are tested from rarest down against one roll of 0–99. With epicRate 5 and rareRate
		// 20, rolls 0–4 give epic, 5–19 rare and the rest common, so rareRate includes the epic
		// range.
		if(InGame.Manager.epicRate > rand)
		{
			GenerateItem(2);
		}
		else if(InGame.Manager.rareRate > rand)
		{
			GenerateItem(1);
		}
		else
		{
			GenerateItem(0);
		}

	}
	
	public void GenerateItem(int type)
	{
		// A pickup sets the atlas to null, so restoring it here shows the sprite again when an
		// item is generated afterwards.
		if(sprite.atlas == null)
		sprite.atlas = defAtlas;
		
		weapID = Item.Manager.RequestWeapon(type);
		go = Resource.Manager.weaponList.RequestItem(Item.Manager.item[weapID].modelName);
		go.transform.position = MyTrans.position;
	}

	public void SpecialItem(int spID)
	{
		if(sprite.atlas == null)
		sprite.atlas = defAtlas;
		weapID = spID;
		go = Resource.Manager.weaponList.RequestItem(Item.Manager.item[weapID].modelName);
		go.transform.position = MyTrans.position;
		
		MyParticles.Play();
	}

	public IEnumerator OnTriggerEnter(Collider col)
	{
		if(!InGame.Manager.isReady)
		yield break;

		if(col.CompareTag("Player"))
		{
			// A full inventory leaves the drop where it is.
			if(!Item.Manager.isFull && Item.Manager.StoreItem(weapID, level))
			{
				InGame.Manager.UpdatePick();
				gameObject.transform.position = new Vector3(0,0,0);
				
				Mission.Manager.UpdateStatus(Mission.MissionType.EquipmentRetrieval, weapID);
				
				sprite.atlas = null;	
				yield return new WaitForEndOfFrame();
				go.SetActiveRecursively(false);
				gameObject.SetActiveRecursively(false);

			}
		}
	}
}
