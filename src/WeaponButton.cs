/*
 * Applies the weapon chosen in BattleManager to the active tank. It swaps the weapon button's
 * image, sets the tank's ammo index, and then either spawns a tool or artillery aim for that ammo
 * or shows the power bar. Any tool spawned by an earlier choice is destroyed first, and if that
 * tool was an aim, the camera returns to the tank.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WeaponButton : MonoBehaviour {

	GameObject btnNo;
	GameObject WeaponSelectBtn;
	Sprite sprite;
	int index;
	GameObject tank;
	GameObject tool;
	static Dictionary<string,int> ov;

	void Start () {
		WeaponSelectBtn = GameObject.Find("WeaponSelectBtn");
	}
	
	void Update () {
		
	}


	public void setWeaponImage(){

		if(tool != null){
			if(tool.name.Contains("Aim")){
				Camera.main.GetComponent<FollowCamera>().target = BattleManager.GetActiveTank();
			}
			DestroyObject(tool);
		}
		
		index = BattleManager.selectedWeaponIndex;
		sprite = GameManager.ammoImages [index];
		WeaponSelectBtn.transform.FindChild("WeaponImage").GetComponent<Image>().sprite=sprite;
		tank = GameObject.Find ("BattleManager").GetComponent <BattleManager> ().getActiveTank();
		tank.GetComponentInChildren<Lufa>().ammoIndex=index;
		
		string ammoName = BattleManager.ammoPrefabs [index].name;
		// Tool-tagged ammo and any name containing Arti take the tool path; other ammo uses the
		// power bar.
		if (BattleManager.ammoPrefabs[index].tag == "Tool") {
			InstantiateChoosenTool (ammoName);
		} else if (ammoName.Contains ("Arti")) {
			InstantiateChoosenTool (ammoName);
		} else {
			BattleManager.powerBar.SetActive (true);
		}

	}


	/// <summary>
	/// Picks the spawn call by exact ammo prefab name; a name with no matching case leaves tool
	/// unchanged, and the power bar is hidden whichever case matches.
	/// </summary>
	public void InstantiateChoosenTool(string name){
		Debug.LogError ("Name of Tool: "+name);
		switch (name) {
		case "10_Artillery":
			tool = BattleManager.ammoPrefabs [index].GetComponent <Artillery> ().SpawnAim ();
			break;
		case "07_Puncher":
			tool = BattleManager.ammoPrefabs [index].GetComponent <Puncher> ().InitalizePuncher (tank, index);
			tool.transform.localScale = Vector3.one;
			break;
		case "06_Magnet_Red":
			tool = BattleManager.ammoPrefabs [index].GetComponent <Magnet> ().InitalizeMagnet (tank, index);
			tool.transform.localScale = Vector3.one;
			break;
		case "06_Magnet_Blue":
			tool = BattleManager.ammoPrefabs [index].GetComponent <Magnet> ().InitalizeMagnet (tank, index);
			tool.transform.localScale = Vector3.one;
			break;
		case "05_Propeller":
			tool = BattleManager.ammoPrefabs [index].GetComponent <Propeller> ().InitalizePropeller (tank, index);
			break;
		}
		BattleManager.powerBar.SetActive (false);
	}

}
