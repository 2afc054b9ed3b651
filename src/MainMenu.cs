/*
 * Drives the main menu: it slides panels in and out through their animators while the central menu
 * fades, keeps track of which tanks are unlocked, and shows a carousel of tank models for online
 * play. Awake caches the panels, loads the model prefabs and reads or seeds the unlock array.
 * Start instantiates one copy of each model, and opening the online panel lays those copies out,
 * so InitTankPrefabs must run before initateTankPrefabs. Quick match starts matchmaking and cycles
 * a loading animation until hideLoadingPanel clears the shared showLoading flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GooglePlayGames;

public class MainMenu : MonoBehaviour {

	public Sprite mineON;
	public Sprite mineOFF;

	public AudioClip click;

	public Sprite background_logo;
	public Sprite background_nologo;

	public Sprite tankModelDissabled;
	public Sprite tankModelNotDissabled;

	GameObject menu;
	GameObject single;
	GameObject multi;
	GameObject online;
	GameObject options;

	GameObject loadingPanel;
	

	Animator animatorMulti;
	Animator animatorSingle;
	Animator animatorOnline;
	Animator animatorOptions;

	MultiplayerManager mm;

	/// <summary>
	/// These fields are static, so other scripts see the same loaded models and spawned copies;
	/// tankPrefabs[i] is a copy of tankModels[i].
	/// </summary>
	public static GameObject[] tankModels = null;
	public static GameObject[] tankPrefabs;

	Image background;
	GameObject modelBack;

	Button quick;

	/// <summary>
	/// One entry per tank, where 1 means unlocked and 0 means locked. It is indexed in step with
	/// tankModels, so it needs at least as many entries as there are models.
	/// </summary>
	public static int[] tanks;
	/// <summary>
	/// Index of the model shown in the online carousel. It is reset to 0 each time the panel opens
	/// and wrapped by the arrow methods.
	/// </summary>
	public static int chosenTank;

	public static bool showLoading;

	// The running menu fade; a new fade stops it, so fading out and back never run together.
	Coroutine fade;

	void Awake () {
		menu = transform.FindChild("MenuPanel").gameObject;
		single = transform.FindChild ("SinglePanel").gameObject;
		multi = transform.FindChild ("MultiPanel").gameObject;
		online = transform.FindChild ("OnlinePanel").gameObject;
		online.AddComponent<CanvasGroup>();
		loadingPanel = transform.FindChild ("LoadingPanel").gameObject;
		options = transform.FindChild ("Options").gameObject;
		animatorMulti = multi.GetComponent<Animator> ();
		animatorSingle = single.GetComponent<Animator> ();
		animatorOnline = online.GetComponent<Animator> ();
		animatorOptions = options.GetComponent<Animator> ();

		tankModels = Resources.LoadAll<GameObject>("tankModels/tankModels/");

		// On first launch this seeds five slots with only tank 0 unlocked and saves them; later
		// launches read the saved array back.
		if(PlayerPrefsX.GetBool("1ststart",true)){
			tanks = new int[]{1,0,0,0,0};
			PlayerPrefsX.SetIntArray("tank", tanks);
			PlayerPrefsX.SetBool("1ststart", false);
		}else{
			tanks = PlayerPrefsX.GetIntArray ("tank");
		}

		background = transform.GetChild(0).GetComponent<Image>();
		modelBack = transform.FindChild("OnlinePanel").FindChild("Backgrn").gameObject;
		quick = transform.FindChild("OnlinePanel").FindChild("Quick").GetComponent<Button>();

	}

	// Use this for initialization
	void Start () {
		// Music plays only when the saved setting is exactly 1; an unset key reads as 0, so music
		// stays off.
		if (PlayerPrefs.GetFloat ("music") == 1) {
			GetComponent<AudioSource>().Play();
		}

		InitTankPrefabs ();

		// The option defaults to true, so the news banner shows until CloseNews turns it off.
		if(!PlayerPrefsX.GetBool("newsOption",true)){
			GameObject.Find("News").SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void SetBackground(bool logo){
		if(logo){
			background.sprite = background_logo;
		}else{
			background.sprite = background_nologo;
		}
	}
	
	void MenuFadeOut(){
		if (fade != null) StopCoroutine (fade);
		fade = StartCoroutine (fadeOut());
		SetBackground (false);
	}
	IEnumerator fadeOut()
	{
		CanvasGroup cg = menu.GetComponent<CanvasGroup>();

		// Alpha drops by the frame time on each frame, so a full fade takes about one second, and
		// interactable switches only after the loop ends. A fade that is stopped midway leaves
		// alpha where it was, and the next fade continues from that value.
		while(cg.alpha > 0)
		{
			cg.alpha -= Time.deltaTime;
			yield return null;
		}
		cg.interactable = false;
		yield return null;
	}

	void MenuFadeIn(){
		if (fade != null) StopCoroutine (fade);
		fade = StartCoroutine (fadeIn());
		SetBackground (true);
	}
	IEnumerator fadeIn()
	{
		CanvasGroup cg = menu.GetComponent<CanvasGroup>();
		
		while(cg.alpha < 1)
		{
			cg.alpha += Time.deltaTime;
			yield return null;
		}
		cg.interactable = true;
		yield return null;
	}

	public void OpenOptionsPanel(){
		animatorOptions.Play ("slideInOptions");
		MenuFadeOut ();
	}

	public void CloseOptionsPanel(){
		animatorOptions.Play ("slideOutOptions");
		MenuFadeIn ();
	}

	public void OpenMultiPanel(){
		animatorMulti.Play ("slideIn");
		MenuFadeOut ();
	}
	
	public void CloseMultiPanel(){
		animatorMulti.Play ("slideOut");
		MenuFadeIn ();
	}
	
	public void OpenOnlinePanel(){
		// The online panel opens from the multi panel, so this slides that panel out instead of
		// fading the menu, which is still faded from OpenMultiPanel.
		animatorMulti.Play ("slideOut");
		animatorOnline.Play ("slideIn");
		mm = MultiplayerManager.getInstance;
		// The copies are reparented and reset every time the panel opens, which shows model 0
		// again.
		initateTankPrefabs ();
	}
	
	public void CloseOnlinePanel(){
		animatorOnline.Play ("slideOut");
		animatorMulti.Play ("slideIn");
	}
	
	public void OpenSinglePanel(){
		single.GetComponent<SinglePlayer> ().InitateTankPrefabs ();
		animatorSingle.Play ("slideIn");
		MenuFadeOut ();
	}
	
	public void CloseSinglePanel(){
		animatorSingle.Play ("slideOut");
		MenuFadeIn ();
	}
	
	public void setPvPScene(){
		Application.LoadLevel ("TankSelect");
	}
	
	public void StartQuickGame(){
		mm.StartMatchMaking();
		showLoading = true;
		// showLoading must be set before the coroutine starts, because loading() exits at once
		// when it is false.
		showLoadingPanel ();
	}	
	
	public void StartInvitationGame(){
		mm.StartMatchInvitation ();
	}
	
	public void InitTankPrefabs(){
		tankPrefabs = new GameObject[tankModels.Length];
		for(int i = 0; i < tankModels.Length; i ++){
			tankPrefabs[i] = GameObject.Instantiate(tankModels[i]) as GameObject;
		}
	}
	
	/// <summary>
	/// Lays out every model under the online backdrop, blackens the first three child images of
	/// locked models and shows only model 0, with quick match enabled once signed in.
	/// </summary>
	private void initateTankPrefabs(){
		for(int i = 0; i < tankModels.Length; i ++){
			tankPrefabs[i].transform.SetParent(modelBack.transform, false);
			tankPrefabs[i].transform.localScale = new Vector3(0.065f,0.065f,1f);
			tankPrefabs[i].transform.position = modelBack.transform.position + new Vector3(0,0.8f,0);
			if(tanks[i] == 0){
				for(int j = 0; j < 3; j++){
					tankPrefabs[i].transform.GetChild(j).GetComponent<Image>().color = Color.black;
				}
			}
			tankPrefabs[i].SetActive(false);
		}
		tankPrefabs [0].SetActive (true);
		modelBack.GetComponent<Image> ().sprite = tankModelNotDissabled;
		// Quick match starts enabled only when the player is signed in to Google Play Games. The
		// arrow methods later set it from the unlock state alone.
		quick.interactable = PlayGamesPlatform.Instance.localUser.authenticated;

		chosenTank = 0;
	}
	
	void SetTankModelBackGround(int model){
		if(tanks[model] == 1){
			modelBack.GetComponent<Image>().sprite = tankModelNotDissabled;
			quick.interactable = true;
		}else{
			modelBack.GetComponent<Image>().sprite = tankModelDissabled;
			quick.interactable = false;
		}
	}
	
	public void ArrowRight(){
		// Wraps from the last model to 0: with 4 models, 3 goes to 0, and ArrowLeft takes 0 back
		// to 3.
		if(chosenTank == tankModels.Length - 1){
			tankPrefabs[chosenTank].SetActive(false);
			chosenTank = 0;
			tankPrefabs[chosenTank].SetActive(true);
		}else{
			tankPrefabs[chosenTank].SetActive(false);
			chosenTank++;
			tankPrefabs[chosenTank].SetActive(true);
		}
		
		SetTankModelBackGround (chosenTank);
	}
	
	public void ArrowLeft(){
		if(chosenTank == 0){
			tankPrefabs[chosenTank].SetActive(false);
			// tankPrefabs.Length equals tankModels.Length because InitTankPrefabs sizes the array
			// that way.
			chosenTank = tankPrefabs.Length - 1;
			tankPrefabs[chosenTank].SetActive(true);
		}else{
			tankPrefabs[chosenTank].SetActive(false);
			chosenTank--;
			tankPrefabs[chosenTank].SetActive(true);
		}
		SetTankModelBackGround (chosenTank);
	}
	
	public void showLoadingPanel(){
		// The panels swap through CanvasGroup alpha only; both stay active.
		online.GetComponent<CanvasGroup> ().alpha = 0;
		online.GetComponent<CanvasGroup> ().interactable = false;
		loadingPanel.GetComponent<CanvasGroup> ().alpha = 1;
		StartCoroutine (loading ());
	}
	public void hideLoadingPanel(){
		loadingPanel.GetComponent<CanvasGroup> ().alpha = 0;
		online.GetComponent<CanvasGroup> ().alpha = 1;
		online.GetComponent<CanvasGroup> ().interactable = true;
		showLoading = false;
	}

	IEnumerator loading(){
		while (showLoading) {
			// Each child shows mineON for half a second and then mineOFF, one after another.
			// showLoading is checked only after a full pass, so with 4 children the animation can
			// run up to two more seconds after hideLoadingPanel.
			for(int i=0; i< loadingPanel.transform.childCount; i++){
				loadingPanel.transform.GetChild(i).GetComponent<Image>().sprite = mineON;
				yield return new WaitForSeconds(.5f);
				loadingPanel.transform.GetChild(i).GetComponent<Image>().sprite = mineOFF;
			}
		}
	}

	public void Facebook(){
		Application.OpenURL ("https://www.facebook.com/ExampleGamePage/");

		// The 10-coin reward is paid once. It is guarded by the "fb" preference, which defaults to
		// true and is set to false after paying.
		if(PlayerPrefsX.GetBool("fb", true)){
			ScoreManager.SetCoins(10);
			FindObjectOfType<Armory>().UpdateCoinsTxt();
			PlayerPrefsX.SetBool("fb", false);
		}
	}

	public void Rate(){
		Application.OpenURL ("market://details?id=YOUR_APP_ID");
	}
	
	public void ExitApp(){
		Application.Quit ();
	}

	public void CloseNews(){
		// Saving the flag means Start keeps the banner hidden on later launches.
		if(PlayerPrefsX.GetBool("newsOption",true)){
			GameObject.Find("News").SetActive(false);
			PlayerPrefsX.SetBool("newsOption",false);
		}
	}
}
