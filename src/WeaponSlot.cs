/*
 * Whenever the slot is enabled, shows only the weapon at the selected index and reports the change
 * to InGame.Manager. An index that matches no entry hides every weapon and both ProjComp gun
 * objects.
 */
using UnityEngine;

[System.Serializable]
public class WeaponSlot : MonoBehaviour
{
	public GameObject[] weapons;
	
	public void OnEnable()
	{
		AttachWeapon(Item.Manager.selectedWeapon);
	}
	
	public void CurrentWeapon(int i)
	{
		weapons[i].SetActiveRecursively(true);
	}
	
	public void AttachWeapon(int i)
	{
		bool canFire = false;
		for(int j=0;j<weapons.Length;j++)
		{
			if(j == i)
			{
				weapons[j].SetActiveRecursively(true);
				canFire = true;
				if(InGame.Manager != null)
				InGame.Manager.WeaponChanged(i);
			}
			else
			{
				weapons[j].SetActiveRecursively(false);
			}
		}
		
		if(!canFire)
		if(InGame.Manager != null)
		{
			InGame.Manager.ProjComp.L_Gun.SetActiveRecursively(false);
			InGame.Manager.ProjComp.R_Gun.SetActiveRecursively(false);
		}
	}
}
