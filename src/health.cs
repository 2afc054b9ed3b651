using UnityEngine;
using System.Collections.Generic;

public class health : MonoBehaviour {

	/// <summary>
	/// Indexed first by parentTankColor (0-6), then by digit 0-9.
	/// </summary>
	public List<Sprite[]> numbers = new List<Sprite[]>();
	public SpriteRenderer[]  digits;
	public int parentTankColor{ get; set;}
	private int parentHP;
	public GameObject barClone;
	float cloneZ;
	
	void Awake(){
		for(int i=0;i<7;i++)
		{
			numbers.Add (new Sprite[10]);
			numbers[i] = Resources.LoadAll<Sprite> ("hpBar/numbers"+(i+1));
		}
		
		digits = GetComponentsInChildren<SpriteRenderer> ();
		
		foreach (SpriteRenderer child in digits) {
			child.sortingLayerName = "Character";
		}
		
		if (transform.root.tag.Equals ("Player")) {
			parentHP = transform.root.GetComponentInParent<TankMovement>().HP;
			// cloneZ sets how far forward the damage digits are placed. Player tanks and enemies
			// use different offsets.
			cloneZ = -1;
		} else {
			parentHP = transform.root.GetComponentInParent<EnemyAI>().HP;
			cloneZ = -5;
		}
	}
	void Start () {
		setDigits (0, parentHP);
	}
	
	void Update () {
		
	}
	
	void FixedUpdate () {
		
	}
	
	public void setDigits(int dmg, int hp){
		parentHP = hp;
		Debug.LogError ("HP: " + hp);
		// Only three-digit values are drawn in full, so HP of 1000 or more shows just its first
		// three digits.
		if (parentHP >= 100) {
			char[] dig = parentHP.ToString ().ToCharArray ();					
			digits [0].sprite = numbers [parentTankColor] [int.Parse (dig [0].ToString ())];					//set each digit of the hp bar
			digits [1].sprite = numbers [parentTankColor] [int.Parse (dig [1].ToString ())];
			digits [2].sprite = numbers [parentTankColor] [int.Parse (dig [2].ToString ())];
			hpLossAnimation (dmg);
		}
		if (parentHP < 100 && parentHP > 0) {
			char[] dig = parentHP.ToString ().ToCharArray ();
			if (dig.Length == 1) {											
				digits [0].sprite = numbers [parentTankColor] [0];													//set each digit of the hp bar
				digits [1].sprite = numbers [parentTankColor] [int.Parse (dig [0].ToString ())];
				// Clears the third slot so that a number that drops below 100 does not keep the
				// leftover digit from the earlier three-digit value.
				digits [2].sprite = null;
			} else {
				digits [0].sprite = numbers [parentTankColor] [int.Parse (dig [0].ToString ())];													//set each digit of the hp bar
				digits [1].sprite = numbers [parentTankColor] [int.Parse (dig [1].ToString ())];
				digits [2].sprite = null;
			}
			hpLossAnimation (dmg);
		}
		// At 0 the bar shows "00", as a single digit does. Negative HP draws nothing.
		if (parentHP == 0) {
			//dead
			digits [0].sprite = numbers [parentTankColor] [0];
			digits [1].sprite = numbers [parentTankColor] [0];
			digits [2].sprite = null;
			hpLossAnimation (dmg);
		}
	}
	
	public void hpLossAnimation(int dmg){												//the damage float animation
		// Zero or negative damage creates no floating number. Damage of three or more digits shows
		// only its first two.
		if (dmg > 0) {

			barClone = new GameObject ();
			barClone.transform.SetParent (transform);																	//create an empty clone
			barClone.transform.rotation = Quaternion.identity;
			barClone.AddComponent<Animation>();
			GameObject n1Clone = new GameObject ();																		//create 2 empty clones for each digit
			n1Clone.AddComponent<SpriteRenderer>();
			n1Clone.transform.SetParent (barClone.transform);
			n1Clone.transform.rotation = Quaternion.identity;
			n1Clone.transform.Translate (barClone.transform.position.x - 0.3f, 0, cloneZ);								//sets iconic clones posistuin in accordance to one items.
			GameObject n2Clone = new GameObject ();
			n2Clone.AddComponent<SpriteRenderer>();
			n2Clone.transform.SetParent (barClone.transform);
			n2Clone.transform.rotation = Quaternion.identity;
			n2Clone.transform.Translate (barClone.transform.position.x + 0.3f, 0, cloneZ);

			char[] dig = dmg.ToString ().ToCharArray ();
			
			
			if (dig.Length == 1) {																						//if we deal one digit damage, we destroy the first clone
				n2Clone.GetComponent <SpriteRenderer> ().sprite = numbers [parentTankColor] [int.Parse (dig [0].ToString ())];			//and assign the correct sprite to the single clone left
				Destroy (n1Clone);
			} else {																									//if we deal 2 digits damage, we assign the correct sprites to each clone
				n1Clone.GetComponent <SpriteRenderer> ().sprite = numbers [parentTankColor] [int.Parse (dig [0].ToString ())];			//and parent color we get from the prefab (positive or negative)
				n2Clone.GetComponent <SpriteRenderer> ().sprite = numbers [parentTankColor] [int.Parse (dig [1].ToString ())];
			}


			Animation anim = barClone.GetComponent <Animation> ();
			// Moves the clone's local y from 1 to 3 over 2 seconds, but the clone is destroyed
			// after 1.75 s, at about y = 2.75.
			AnimationCurve curve = AnimationCurve.Linear (0, 1, 2, 3);													//we create and animation curve
			AnimationClip clip = new AnimationClip ();
			// Legacy is required for a clip played through the Animation component.
			clip.legacy = true;
			clip.SetCurve ("", typeof(Transform), "localPosition.y", curve);											//set it to the y-axis
			anim.AddClip (clip, "test");																				//add it to the animation
			anim.Play ("test");																							//play it
			Destroy (barClone, 1.75f);                                                                                                                                  //destroy the clones


		}
	}
}
