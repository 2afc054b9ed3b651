/*
 * Counts a turn down from MAX_TIME seconds, drawing the remaining whole seconds as two digit
 * sprites and turning the background red at five. startTimer begins the per-frame countdown; when
 * time runs out, the active tank's propeller and aim are removed and the round is flagged over, or
 * in single player a shot in progress is ended instead. In multiplayer the local player's controls
 * are locked just before zero. stopTimer resets the time and restores the green background.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class Timer : MonoBehaviour {
	Sprite[] numbers;
	public Sprite redTime;
	public Sprite greenTime;
	float time = 0;
	bool count=false;
	Image dig1, dig2;
	BattleManager bm;
	public bool timeEnd{ get; set;}
	public static float MAX_TIME = 35;

	void Awake()
	{
		bm = GameObject.Find("BattleManager").GetComponent<BattleManager>();
		dig1 = transform.FindChild("digit1").GetComponent<Image>();
		dig2 = transform.FindChild("digit2").GetComponent<Image>();
		numbers = Resources.LoadAll<Sprite>("time/font_time_indicator");
	}

	void Start () {
		time = MAX_TIME;
		timeEnd = false;
	}

	void Update () {
		if(count)
		{
			time-=Time.deltaTime;
			if(time>0)
				setTimer(time);
			// Fires once per countdown, guarded by timeEnd, about 0.8 s before zero, only on the
			// local player's multiplayer turn while a controller button is selected.
			if(time<= 0.8f && BattleManager.isMP && (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.tag.Contains("Controller")) && BattleManager.turn == MultiplayerManager.myPos && timeEnd==false){
				timeEnd = true;
				FindObjectOfType<ArrowsController>().SelectedButton();
				bm.GameControllersActive(false);
			}
			// Rounding to one decimal treats tiny remainders as zero: 0.04 rounds to 0.0 and ends
			// the turn, while 0.06 rounds to 0.1 and does not.
			if((float)Math.Round(time,1) <= 0.05f){
				if(bm.getActiveTank().GetComponentInChildren<Lufa>().GetAmmoName().Contains("Prop")){
					bm.getActiveTank().GetComponentInChildren<Lufa>().StopPropeller();
				}
				if(GameObject.Find("Aim(Clone)"))
					Destroy(GameObject.Find("Aim(Clone)"));
				if(BattleManager.isMP){
					stopTimer();
					if(timeEnd)
						timeEnd=false;
					if(!bm.getActiveTank().GetComponentInChildren<Lufa>().isShooting){
						bm.roundTimeOver = true;
					}
				}
				else{
					if(bm.getActiveTank().GetComponentInChildren<Lufa>().isShooting){
						bm.getActiveTank().GetComponentInChildren<Lufa>().ShotBtnOff();
					}
					else{
						bm.roundTimeOver = true;
					}
				}
			}
		}
	}

	void FixedUpdate () {
	
	}

	public void setTimer(float t){
		int num = Mathf.RoundToInt (t);
		if (num == 5) {
			if(redTime!=null)
				GameObject.Find ("timerBackground").GetComponent <Image>().sprite = redTime;
		}
		// A two-digit count maps each character to its sprite; a one-digit count gets a leading
		// zero, so 7 shows as 0 and 7.
		char[] dig = num.ToString().ToCharArray();
		if(dig.Length > 1)
		{
			dig1.sprite = numbers[int.Parse(dig[0].ToString())];
			dig2.sprite = numbers[int.Parse(dig[1].ToString())];

		}
		if(dig.Length == 1)
		{
			dig1.sprite = numbers[0];
			dig2.sprite = numbers [int.Parse (dig[0].ToString())];
		}

	}

	public void startTimer(){
		setTimer (time);
		count = true;
	}

	public void ResetTimer(){
		time=MAX_TIME;
	}

	public void stopTimer(){
		GameObject.Find("BattleManager").GetComponent<BattleManager>().GameControllersActive(false);
		timeEnd=false;
		count = false;
		time=MAX_TIME;
		if(greenTime!=null)
			transform.FindChild("timerBackground").GetComponent<Image>().sprite = greenTime;
	}
}
