/*
 * Runs one turn-based tank battle scene from setup to the result screen. Awake finds the scene UI
 * and sets the mode flags: online, single player against the computer, or local. Start loads tank
 * sprites, copies the player list and spawns tanks, using random spawn points locally or shared
 * spawn indices online. It then sets the wind and builds one weapon button per weapon. Update
 * waits until countToStart reaches players times tanks, starts the first turn on a tap or when the
 * countdown ends, and calls ChangeTank whenever roundTimeOver is set. Static fields such as
 * activePlayer, turn and the selected weapon hold state that other scripts read. The game ends
 * when tempPlayersList has one entry left, and the summary screens then compute coins and XP.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Linq;
using AssemblyCSharp;


public class BattleManager : MonoBehaviour
{

	/// <summary>
	/// One entry of the wind table. The name is searched for "l" or "r" to choose direction -1 or
	/// 1, power is passed to every wind zone, and image is shown in the wind UI.
	/// </summary>
	[Serializable]
	public struct WindLevel
	{
		public string name;
		public  int power;

		public Sprite image;

	}

	private GameManager gm;

	private MultiplayerManager mm;

	private GameObject main;

	public GameObject[] tankModel;
	public GameObject enemyTankModel;
	public List<Player> tempPlayersList;
	private GameObject activeTank;

	/// <summary>
	/// Set in Awake from Armory.weapons.Length. It sizes selectButtons and sets how many weapon
	/// buttons are created.
	/// </summary>
	public static int weaponsCount;

	/// <summary>
	/// Loaded from Resources "bullets/" and indexed by weapon number w when an ammo box needs its
	/// sprite.
	/// </summary>
	public static GameObject[] ammoPrefabs;
	/// <summary>
	/// Filled from objects tagged "spwpoint". In single-device spawning each used point is removed,
	/// so no two tanks share a point.
	/// </summary>
	private List<GameObject> spawnPoints = new List<GameObject> (); 
	private List<GameObject[]> teams = new List<GameObject[]> (Player.tanksCount);

	public GameObject weaponSelectBtn;

	/// <summary>
	/// GenerateWind reads indices 0 to 8 and GenerateWindMP reads indices 0 to 7, so this list
	/// needs at least nine entries.
	/// </summary>
	public List<WindLevel> windDirection;

	private Image windImage;

	/// <summary>
	/// Holds one Wind component per tank, stored at slot j + Player.tanksCount * i.
	/// </summary>
	private Wind[] windZones;

	private float windTimer;

	public GameObject[] powerUps;

	public GameObject[] powerUpSpawns;

	private float spawnTimer;

	/// <summary>
	/// Four barrel sprite sets, indexed first by WhichBarrel's result and then by the player's
	/// chosenColor.
	/// </summary>
	private List<Sprite[]> barrels = new List<Sprite[]> ();
	/// <summary>
	/// Seven plate sprite sets, indexed first by chosenColor and then by the tank's index within
	/// its team.
	/// </summary>
	private List<Sprite[]> plates = new List<Sprite[]> ();

	/// <summary>
	/// Countdown in seconds shown on the turn panel. ChangeTank and startBattle set it back to 3.
	/// </summary>
	private float timer = 3f;

	/// <summary>
	/// When it is true and a tank is active, Update calls ChangeTank once and clears the flag.
	/// </summary>
	public bool roundTimeOver;



	/// <summary>
	/// Static so other scripts can read whose turn it is. setNumberOfAmmo reads this player's
	/// armory.
	/// </summary>
	public static Player activePlayer = null;

	private GameObject mainCamera;


	/// <summary>
	/// Each button sits at its weapon's index, so setSpriteAndIndex can recover the weapon number
	/// with IndexOf.
	/// </summary>
	public static GameObject[] selectButtons;


	public static Sprite selectedWeaponImage; 
	public static int selectedWeaponIndex;

	/// <summary>
	/// Update compares it with playersCount * tanksCount. StartGame sets it to 0 after startBattle,
	/// so startBattle runs only for the first turn.
	/// </summary>
	public static int countToStart;

	private Timer clock;

	private Canvas pauseMenu;

	public bool isPaused;

	private GameObject weaponChoice;

	private GameObject panel;

	private GameObject turnPanel;

	public static GameObject powerBar;

	private GameObject quitGamePanel;

	private GameObject dcGamePanel;

	/// <summary>
	/// Index into windDirection. Online, only the side whose position equals turn draws a new value
	/// and sends it.
	/// </summary>
	public int wlvl
	{ 
		get;
		set;
	}



	public static bool isMP;

	/// <summary>
	/// True only in Single mode. Local games leave both isAI and isMP false.
	/// </summary>
	private bool isAI;

	/// <summary>
	/// Online start handshake: oppLanded gates the host countdown and the TAP to PLAY prompt, and
	/// meLanded ensures SendReadyToStart is sent only once.
	/// </summary>
	public bool oppLanded;
		
	public bool meLanded;

	/// <summary>
	/// While true, Update counts timer down and calls StartGame when it rounds to 0.
	/// </summary>
	public bool isCounting;

	private bool isGameOver;

	public static bool wasHit;

	/// <summary>
	/// Set by the summary methods before any text is built, because the coin calculation reads it.
	/// </summary>
	private bool winner;

	/// <summary>
	/// Both fields are filled by the accTxt and defTxt summary entries and reused by coinTxt. Those
	/// children must come before coinTxt in the hierarchy, or coins are computed from earlier
	/// values.
	/// </summary>
	private float acc;
	private int tankDestr;

	private int coins;

	/// <summary>
	/// Coins per star in online games and per difficulty step against the computer.
	/// </summary>
	private readonly int coinsmultiplier = 10; 

	private static Dictionary<string, int> no;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){

		gm = GameManager.getInstance;

		gm.AddMapToLevel ();

		// Online play gets the multiplayer manager, Single mode plays against the computer, and
		// any other state is a local game with both flags false.
		if (gm.gameState == GameManager.GameState.Online)
		{
			isMP = true;
			mm = MultiplayerManager.getInstance;
			mm.IncrementAchivs ();
		} else if (gm.gameState == GameManager.GameState.Single)
		{
			isAI = true;
			isMP = false;
		} else
		{
			isMP = false;
		}
		// Static fields keep their values across scene loads, so the hit flag is cleared for each
		// new battle.
		wasHit = false;
			
		Debug.Log ("dupa| alpha: " + gm.gameState);

		mainCamera = GameObject.Find ("MainCamera");

		windImage = GameObject.Find ("Wind").GetComponent<Image> ();

		ammoPrefabs = Resources.LoadAll<GameObject>("bullets/");

		weaponsCount = Armory.weapons.Length;

		// One slot per weapon, filled by createWeaponSelectMenuButtons.
		selectButtons = new GameObject[weaponsCount];

		main = GameObject.Find ("MainUI");
			
		turnPanel = main.transform.FindChild ("PlayerTurn").gameObject;
		powerBar = GameObject.Find ("powerBackground");
		// Replaces any inspector-assigned spawns with the objects tagged "pUpSpawn" in the scene.
		powerUpSpawns = GameObject.FindGameObjectsWithTag ("pUpSpawn");


		quitGamePanel = main.transform.FindChild ("QuitGame").gameObject;
		dcGamePanel = main.transform.FindChild ("DcGame").gameObject;

		clock = GameObject.Find ("Timer").GetComponent<Timer> ();
	}

	void Start(){
		DestroyImmediate (GameObject.Find ("Explosion1(Clone)"));
		// Order matters: sprites must be loaded before spawning, and playersListCopy must run
		// before the wind step, which reads tempPlayersList, and before the buttons, which read
		// activePlayer's armory.
		initializeGameScene ();
		playersListCopy ();
		if (isMP)
		{
			spawnTanksMP();
			// turn is 0 after playersListCopy, so at start only the client at position 0 draws the
			// wind and applies it.
			GenerateWindMP(MultiplayerManager.myPos == turn);
		}
		else 
		{
			spawnTanks ();
			GenerateWind ();
		}
		createWeaponSelectMenuButtons ();
	}
		

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update(){
		// Runs on every frame while the counter equals the total tank count, for example 2 players
		// with 2 tanks each gives 4. StartGame resets the counter to 0, which ends this block.
		if (countToStart == gm.playersCount * Player.tanksCount) {
			main.GetComponent<CanvasGroup> ().alpha = 1;
			ShowWhosTurn(true);
			if (isMP)
				ActiveMPtimer ();
		} 

		if (turnPanel.GetComponent<CanvasGroup> ().alpha == 1)
		{
			if ((Input.touchCount > 0 || Input.GetMouseButtonDown (0)))
			{
				if (isMP)
				{
					
					// Online, only the player whose turn it is can start by tapping, and only
					// after the opponent has landed. mm.StartGame tells the other side.
					if (MultiplayerManager.myPos == turn && oppLanded)
					{
						mm.StartGame ();
						StartGame ();
					} 
				}
				else if(!isMP){
					StartGame ();
				} 
			}
		}
			
		if(activeTank && roundTimeOver)
		{
			ChangeTank ();
			roundTimeOver = false;
		}
			
		// Exceptions from the game-over check are logged, so Update keeps running.
		try
		{
			if (tempPlayersList.Count == 1 && !isGameOver)
				GameOver ();
			
		} catch (Exception e)
		{
			Debug.LogException (e);
		}

		if (isCounting) {
			turnPanel.transform.GetChild (1).GetComponent<Text> ().text = "Game Starting in: " + Mathf.RoundToInt (timer);
			// The timer falls by deltaTime/1.2 and rounds to 0 once it drops below 0.5. Starting
			// from 3, that takes (3 - 0.5) * 1.2 = 3 seconds of real play time.
			timer -= Time.deltaTime / 1.2f;
			if (Mathf.RoundToInt (timer) == 0)
			{
				StartGame ();
			}
		}

		if (Input.GetKeyDown (KeyCode.Escape) && !isGameOver)
			ShowExitDialog ();
	}

	public void StartGame()
	{
		// Only the first start calls startBattle. Later turns just hide the panel, and
		// ShowWhosTurn(false) starts the round clock.
		if (countToStart != 0) {
			startBattle ();
			countToStart = 0;
		}
		isCounting = false;
		ShowWhosTurn (false);
	}



	public void ActiveMPtimer()
	{
		// Tells the opponent once that this side is ready.
		if (!meLanded)
		{
			mm.SendReadyToStart ();
			meLanded = true;
		}

		// Only the client at position 0 starts the countdown, once the opponent is ready. The
		// isCounting check stops it from sending SendStartTimer again on every frame.
		if (MultiplayerManager.myPos == 0 && oppLanded)
		{
			if (!isCounting)
			{
				turnPanel.GetComponent<CanvasGroup> ().interactable = true;
				turnPanel.GetComponent<CanvasGroup> ().blocksRaycasts = true;
				turnPanel.transform.GetChild (1).GetComponent<Text> ().text = "TAP to PLAY";

				mm.SendStartTimer ();
				isCounting = true; 
			}
		}
	}



	/// <summary>
	/// Initializes the game scene.
	/// Load resources - textures, sprites.
	/// </summary>
	void initializeGameScene(){
		weaponChoice = GameObject.Find ("WeaponSelectMenu");
		panel = GameObject.Find ("Panel");
		pauseMenu = GameObject.Find ("PauseMenu").GetComponentInChildren<Canvas> ();
		// The arrays added to the lists only create a slot for each entry. The LoadAll result
		// replaces them, so each set's length comes from the resources.
		for (int i = 0; i < 4; i++)
		{
			barrels.Add (new Sprite[7]);
			barrels[i] = Resources.LoadAll<Sprite>("tankModels/barrels/tanks_barrel_"+(i+1));
		}
		for (int j = 0; j < 7; j++)
		{
			plates.Add (new Sprite[12]);
			plates [j] = Resources.LoadAll<Sprite> ("tankModels/plates/plates" + (j + 1));
		}
	}

	/// <summary>
	/// Clone GameManager player list to play game without permutation of his list.
	/// Set first player in turn as active player. 
	/// </summary>
	void playersListCopy(){
		// A separate copy, so players can be removed from tempPlayersList without changing
		// gm.playersList, which turn indexes.
		tempPlayersList  = new List<Player> (gm.playersCount);
		tempPlayersList.AddRange (gm.playersList);
		Debug.LogError (tempPlayersList.Count);

		if (isMP)
		{
			activePlayer = tempPlayersList [0];
			turn = 0;
		} else
		{
			activePlayer = tempPlayersList [0];
			turn = 0;
		}
	}

	/// <summary>
	/// Index of the active player in gm.playersList, not in tempPlayersList, so a player keeps the
	/// same number after others are removed.
	/// </summary>
	public static int turn;

	/// <summary>
	/// Creates the weapon select menu buttons.
	/// </summary>
	void createWeaponSelectMenuButtons(){
		Debug.LogError ("dupa: " + weaponsCount);

		if (panel != null) {
		
			for (int i = 0; i < weaponsCount; i++) {
				// btn is declared inside the loop body, so each click listener captures its own
				// button.
				GameObject btn = Instantiate (weaponSelectBtn) as GameObject;


				setNumberOfAmmo (btn, i);

				btn.transform.FindChild ("weapon").GetComponent<Image> ().sprite = GameManager.ammoImages [i]; 

				//add listner
				btn.GetComponent<Button> ().onClick.AddListener (() => {
					setSpriteAndIndex (btn);
					GameObject.Find ("AudioManager").GetComponent<AudioManager>().PlayButtonSettings();
				});
						
				btn.transform.SetParent (panel.transform, false);
				// Stored at index i so Array.IndexOf later returns the weapon number.
				selectButtons [i] = btn;
			}

		} else
		{
			Debug.LogError ("Panel for buttons not found");
		}
	}

	void setSpriteAndIndex(GameObject go)
	{
		selectedWeaponImage = go.transform.FindChild ("weapon").GetComponent<Image> ().sprite;
		// Gives -1 if go is not one of the stored buttons.
		selectedWeaponIndex = Array.IndexOf (selectButtons, go);
	}

	/// <summary>
	/// Refreshes every button from activePlayer's armory. The player argument is used only for what
	/// is saved to PlayerPrefs.
	/// </summary>
	public void updateWeaponsCount(Player player, bool changeWeapon){
		

		for (int i = 0; i < selectButtons.Length; i++) {
			setNumberOfAmmo (selectButtons [i], i);
		}

		// Switching weapon resets the selection and its image to weapon 0.
		if (changeWeapon) {
			GameObject.Find ("WeaponImage").GetComponent<Image> ().sprite	= GameManager.ammoImages [0];
			selectedWeaponIndex = 0;
			selectedWeaponImage = GameManager.ammoImages [0];
		}

		// The armory is saved under "weapons" only in online or single-player games.
		if (isMP || isAI) {
			PlayerPrefsX.SetIntArray ("weapons", player.armory);
		}

	}


	/// <summary>
	/// An armory value of -1 makes the button non-interactable and leaves its images unchanged.
	/// Values from 0 to 98 show two digit sprites, 99 turns on the infinity image, and other values
	/// only enable the button.
	/// </summary>
	void setNumberOfAmmo(GameObject go, int weapon){
		//set number of ammo and infinity symbol
		if (activePlayer.armory [weapon] == -1) {
			go.GetComponent<Button>().interactable = false;

			return;
		}else{
			go.GetComponent<Button>().interactable = true;
			go.GetComponent<Button>().enabled = true;
		}

		Image firstDigit = go.transform.FindChild ("number1").GetComponent<Image> ();
		Image secondDigit = go.transform.FindChild ("number2").GetComponent<Image> ();

		// The count is drawn as two digits: 42 gives "4","2", and 7 is padded to "0","7".
		if (activePlayer.armory [weapon] < 99 && activePlayer.armory [weapon] >= 0) {


			char[] t = activePlayer.armory [weapon].ToString ().ToCharArray ();

			firstDigit.enabled = true;
			secondDigit.enabled = true;
			go.transform.FindChild ("inf").GetComponent<Image> ().enabled = false;

			go.transform.FindChild ("cross").GetComponent<Image> ().enabled = true;

			if (t.Length > 1) {
				firstDigit.sprite = GameManager.ammoNumbers [int.Parse (t [0].ToString ())];
				secondDigit.sprite = GameManager.ammoNumbers [int.Parse (t [1].ToString ())];
			} else {
				firstDigit.sprite = GameManager.ammoNumbers [0];
				secondDigit.sprite = GameManager.ammoNumbers [int.Parse (t [0].ToString ())];
			}

			// At zero the count is still drawn, but disabling the Button component stops clicks.
			if (activePlayer.armory [weapon] == 0) {
				go.GetComponent<Button> ().enabled = false;
			}
		} 

		// At 99 the digit and cross images keep whatever state they had before.
		if (activePlayer.armory [weapon] == 99) {
			go.transform.FindChild ("inf").GetComponent<Image> ().enabled = true;
		}

	}		

	public void setAmmoCount(){
		
	}


	public Player getActivePlayer(){
		return activePlayer;
	}

	public GameObject getActiveTank(){
		return activeTank;
	}

	public static GameObject GetActiveTank(){
		return activePlayer.tanks [activePlayer.activeTankIndex];
	}

	/// <summary>
	/// Maps a tank model to its barrel set: 0 to 1, 1 to 0, 2 to 3, 3 to 0, 4 to 2, and any other
	/// value to 0. For example, model 2 uses barrels[3].
	/// </summary>
	public int WhichBarrel(int b)
	{
		int x = 0;

		switch (b) {
		case 0:
			x = 1;
			break;
		case 1:
			x = 0;
			break;
		case 2:
			x = 3;
			break;
		case 3:
			x = 0;
			break;
		case 4:
			x = 2;
			break;
		default:
			break;
		}

		return x;
	}


	/// <summary>
	/// Randoms the spawn point and set tanks in game.
	/// </summary>
	void spawnTanks(){

		// Every tank takes a point, so the scene needs at least playersCount * tanksCount points
		// tagged "spwpoint".
		spawnPoints = GameObject.FindGameObjectsWithTag ("spwpoint").ToList();
		float maxDis = spawnPoints [spawnPoints.Count - 1].transform.position.x - 
			spawnPoints [0].transform.position.x;
		Camera.main.GetComponent<FollowCamera> ().Center ();

		int rnd = 0;

		for (int i = 0; i < gm.playersCount; i++) {
			for (int j = 0; j < Player.tanksCount; j++) {
				// Picks among the points still unused. RemoveAt at the end of the loop removes the
				// chosen point.
				rnd = UnityEngine.Random.Range (0, spawnPoints.Count);

				// Against the computer, player 1 uses enemyTankModel, which carries EnemyAI, and
				// its tanks are placed at z = 1.
				if (i == 1 && isAI)
				{
					gm.playersList [i].tanks.Add (Instantiate (enemyTankModel, spawnPoints [rnd].transform.position, Quaternion.identity) as GameObject);

					Vector3 v = gm.playersList [i].tanks [j].transform.position;
					v.z = 1f;
					gm.playersList [i].tanks [j].transform.position = v;

					gm.playersList [i].tanks [j].GetComponent<EnemyAI> ().teamNumber = i;
				} else
				{


					gm.playersList [i].tanks.Add (Instantiate (tankModel [gm.playersList [i].chosenTankModel], spawnPoints [rnd].transform.position, Quaternion.identity) as GameObject);

					gm.playersList [i].tanks [j].GetComponent<TankMovement> ().teamNumber = i;
				}

				gm.playersList [i].tanks [j].GetComponent<Rigidbody2D> ().drag = 10;



				// Each tank's indicator and crosshair start hidden. setTanks or ChangeTank shows
				// them for the active tank only.
				gm.playersList [i].tanks[j].transform.FindChild("indicator").GetComponent<SpriteRenderer> ().enabled = false;
				gm.playersList [i].tanks[j].transform.FindChild("canon").FindChild("crosshair").GetComponent<SpriteRenderer> ().enabled = false;

				// Each tank within a team gets a different plate sprite, chosen by its index j
				// within the player's chosen color set.
				gm.playersList [i].tanks [j].transform.FindChild("plate").GetComponent<SpriteRenderer> ().sprite = 
					plates [gm.playersList [i].chosenColor][j];

				gm.playersList [i].tanks [j].transform.FindChild ("canon").GetComponent<SpriteRenderer> ().sprite =
					barrels [WhichBarrel(gm.playersList [i].chosenTankModel)][gm.playersList [i].chosenColor];

				gm.playersList [i].tanks [j].transform.FindChild("hpBar").GetComponent<health>().parentTankColor = gm.playersList [i].chosenColor;

				spawnPoints.RemoveAt (rnd);
			}
		}
	}

	/// <summary>
	/// Sets tanks in game on the spawn points shared in MP.
	/// </summary>
	void spawnTanksMP(){
		Debug.LogError ("MP");

		spawnPoints = GameObject.FindGameObjectsWithTag ("spwpoint").ToList();

		Camera.main.GetComponent<FollowCamera> ().Center ();

		for (int i = 0; i < gm.playersCount; i++)
		{
			for (int j = 0; j < Player.tanksCount; j++)
			{
				

				// The i*2+j layout gives each player two consecutive entries in the shared spawns.
				// Player 1's tank 0 reads spawns[2]. Online tanks always use tankModel.
				gm.playersList [i].tanks.Add 
				(Instantiate (tankModel [gm.playersList [i].chosenTankModel], 
					spawnPoints [MultiplayerManager.spawns [i*2+j]].transform.position, 
					Quaternion.identity) as GameObject);
			
				gm.playersList [i].tanks [j].GetComponent<TankMovement> ().teamNumber = i;

				gm.playersList [i].tanks [j].GetComponent<Rigidbody2D> ().drag = 10;

				gm.playersList [i].tanks[j].transform.FindChild("indicator").GetComponent<SpriteRenderer> ().enabled = false;
				gm.playersList [i].tanks[j].transform.FindChild("canon").FindChild("crosshair").GetComponent<SpriteRenderer> ().enabled = false;

				gm.playersList [i].tanks [j].transform.FindChild("plate").GetComponent<SpriteRenderer> ().sprite = 
					plates [gm.playersList [i].chosenColor][j];

				gm.playersList [i].tanks [j].transform.FindChild ("canon").GetComponent<SpriteRenderer> ().sprite =
					barrels [WhichBarrel(gm.playersList [i].chosenTankModel)][gm.playersList [i].chosenColor];

				gm.playersList [i].tanks [j].transform.FindChild("hpBar").GetComponent<health>().parentTankColor = gm.playersList [i].chosenColor;

			}
		}
	}

	/// <summary>
	/// Set current player as Active player. 
	/// Set index of current tank.
	/// </summary>
	void setTanks(){
		// Moves the active player to the next tank before activating it.
		setNextTank ();
		TankMovement tm;

		tm = activeTank.GetComponent<TankMovement>();

		// Tanks without a TankMovement component skip activation here.
		if (tm)
		{
			tm.isActive = true;
			tm.startIndicate ();
		}

		activeTank.transform.FindChild("indicator").GetComponent<SpriteRenderer> ().enabled = true;
		activeTank.transform.FindChild("canon").FindChild("crosshair").GetComponent<SpriteRenderer> ().enabled = true;

		mainCamera.GetComponent<FollowCamera> ().target = activeTank;
	}

	/// <summary>
	/// Activing next tank. 
	/// Increment current index of tank. 
	/// </summary>
	void setNextTank(){
		// Cycles through the player's tanks. With 2 tanks the index goes from 0 to 1 and then back
		// to 0, and with one tank it stays at 0.
		if (activePlayer.tanks.Count > 1 && (activePlayer.activeTankIndex + 1) < activePlayer.tanks.Count) {
			activePlayer.activeTankIndex++;
			activeTank = activePlayer.tanks [activePlayer.activeTankIndex];
		} else {
			activePlayer.activeTankIndex = 0;
			activeTank = activePlayer.tanks [activePlayer.activeTankIndex];
		}
	}

	/// <summary>
	/// Changes the player.
	/// </summary>
	void changePlayer(){
		// If activePlayer is no longer in the list, IndexOf gives -1, and -1 + 1 selects the first
		// player.
		int currentActivePlayerIndex = tempPlayersList.IndexOf (activePlayer);
		//chage the acive player when the current active player is last one
		if (tempPlayersList.Count == 1 || currentActivePlayerIndex == tempPlayersList.Count - 1)
		{
			activePlayer = tempPlayersList [0];
		} else
		{
			activePlayer = tempPlayersList [(currentActivePlayerIndex + 1)];
		}

		// turn is looked up in gm.playersList, so it matches the numbering used by
		// MultiplayerManager.myPos.
		turn = gm.playersList.IndexOf (activePlayer);
			
		// Controls are enabled only for a local human: online when turn equals myPos, against the
		// computer when turn is 0, and always in local games.
		if (isMP)
		{
			if (turn == MultiplayerManager.myPos)
			{
				GameControllersActive (true);
			}else{
				GameControllersActive (false);
			}
		} else if (isAI)
		{
			if (turn == 0)
				GameControllersActive (true);
			else
				GameControllersActive (false);
		} else
		{
			GameControllersActive (true);
		}
	}

	/// <summary>
	/// Set's current tank as a camera target.
	/// </summary>
	/// <param name="obj">Tank.</param>
	void CameraTargetToFollow(GameObject obj)
	{
		mainCamera.GetComponent <FollowCamera> ().target = obj;
		// The z value of -10 keeps the camera in front of the 2D scene.
		mainCamera.transform.position = new Vector3 (obj.transform.position.x, obj.transform.position.y, -10f);
		if (!mainCamera.GetComponent<Camera> ().enabled)
			mainCamera.GetComponent<Camera> ().enabled = true;
	}


	/// <summary>
	/// Changes the tank.
	/// - set next active tank of current player
	/// - change active player
	/// </summary>
	public void ChangeTank(){
		// Ends the current turn: it stops the old tank, picks the next player and that player's
		// next tank, then shows the turn panel with a fresh 3-second countdown. When the countdown
		// ends, StartGame only hides the panel, because countToStart is already 0.
		GameObject.Find ("SubCamera").GetComponent<Camera> ().enabled = false;
		if (activeTank != null)
		{
			TankMovement tm1 = activeTank.GetComponent<TankMovement> ();
			if (tm1)
			{
				tm1.isActive = false;
				tm1.LeftRightStop ();
			}
				
			activeTank.transform.FindChild("indicator").GetComponent<SpriteRenderer> ().enabled = false;
			activeTank.transform.FindChild("canon").FindChild("crosshair").GetComponent<SpriteRenderer> ().enabled = false;
		}

		changePlayer ();
		// Advances the new player's own tank index, so each player alternates between their tanks
		// on successive turns.
		setNextTank ();

		ShowWhosTurn (true);
		clock.ResetTimer ();
		timer = 3f;
		isCounting = true;
		CameraTargetToFollow (activeTank);
		//launch another tank
		TankMovement tm = activeTank.GetComponent<TankMovement> ();
		if (tm)
		{
			tm.isActive = true;
			tm.startIndicate ();
		}

		// Sets canHurt back to true on every tank in gm.playersList, whether it uses TankMovement
		// or EnemyAI.
		for(int i = 0; i < gm.playersCount;i++)
		{
			foreach (GameObject item in gm.playersList[i].tanks)
			{
				if(item.GetComponent<TankMovement>())
					item.GetComponent<TankMovement>().canHurt = true;
				
				if(item.GetComponent<EnemyAI>())
					item.GetComponent<EnemyAI>().canHurt = true;
			}
		}


		activeTank.transform.FindChild("indicator").GetComponent<SpriteRenderer> ().enabled = true;
		activeTank.transform.FindChild("canon").FindChild("crosshair").GetComponent<SpriteRenderer> ().enabled = true;

		if (activeTank.GetComponent<Rigidbody2D> ().isKinematic)
			activeTank.GetComponent<Rigidbody2D> ().isKinematic = false;
		// Refreshes the weapon buttons for the new player and resets the selection to weapon 0.
		updateWeaponsCount (activePlayer, true);
		activePlayer.canShoot = true;
		wasHit = false;
	}

	void getWindZones(int dir, int power, int lvl)
	{
		// Every cloud spawner receives the same wind settings.
		CloudSpawner[] spawners = FindObjectsOfType<CloudSpawner> (); 

		for (int i = 0; i < spawners.Length; i++)
		{
			spawners [i].SetSpawner (dir, power, lvl);		
		}

		windZones = new Wind[(gm.playersCount * Player.tanksCount)];

		for (int i = 0; i < gm.playersCount; i++)
		{
			for (int j = 0; j < Player.tanksCount; j++)
			{
				// Reads tanks from tempPlayersList into slot j + tanksCount * i. With 2 tanks per
				// player, player 1's tank 0 goes into slot 2.
				windZones [j + Player.tanksCount * i] = tempPlayersList[i].tanks [j].gameObject.GetComponentInChildren<Wind> ();
			}
		}
	}


	void setWindZones(int dir, int power, int lvl)
	{
		getWindZones (dir, power, lvl);
		// Every zone gets the same level, direction and power.
		for (int i = 0; i < windZones.Length; i++)
		{
			windZones [i].windLvl = lvl;
			windZones [i].windDirection = dir;
			windZones [i].windPower = power;
		}
	}

	/// <summary>
	/// Generates the wind or change it's power
	/// </summary>
	public void GenerateWind()
	{
		// The integer Random.Range excludes its upper bound, so this draws 0 to 8.
		int ind = UnityEngine.Random.Range (0, 9);

		windImage.sprite = windDirection [ind].image;

		string dir = windDirection [ind].name;
		int power = windDirection [ind].power;

		// If the name contains both letters, the "r" call runs last and leaves direction 1. If it
		// contains neither, only the image changes.
		if (dir.Contains ("l")) {
			setWindZones (-1, power, ind);
		}
		if (dir.Contains ("r")) {
			setWindZones (1, power, ind);
		}
	}

	/// <summary>
	/// Generates the wind or change it's power. 
	/// MP version.
	/// 
	/// After change wind - send information about it to other player. 
	/// </summary>
	public void GenerateWindMP(bool generate)
	{
		// Only the side whose turn it is draws 0 to 7 and sends it. The generate flag decides
		// whether wlvl is applied locally.
		if (MultiplayerManager.myPos == turn) {
			wlvl = UnityEngine.Random.Range (0, 8);
			mm.SendWind (wlvl);
		}
		if (generate) {
			windImage.sprite = windDirection [wlvl].image;

			string dir = windDirection [wlvl].name;
			int power = windDirection [wlvl].power;

			if (dir.Contains ("l")) {
				setWindZones (-1, power, wlvl);
			}
			if (dir.Contains ("r")) {
				setWindZones (1, power, wlvl);
			}
		}
	}

	/// <summary>
	/// Spawns power ups loaded by player from MP.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="pp">Power up type.</param>
	/// <param name="w">The weapon index.</param>
	/// <param name="pos">Position.</param>
	public void SpawnPowerUpMP(int index, int pp, int w, float pos)
	{
		// Rebuilds a box received from the other client: 0 means health, anything else means ammo
		// with the given weapon w.
		if (pp == 0)
		{
			SpawnHealthBox (index, pos);
		}
		else
		{
			SpawnAmmoBox (index, w, pos);
		}

	}

    /// <summary>
    /// Spawns the power LP.
    /// Spawn powerup (hp/ammo) in random place with random ammo if this is ammo powerup.
    /// </summary>
    private void SpawnPowerUPs()
    {
		// The box is placed up to 2 units left or right of the chosen spawn.
		float offset = UnityEngine.Random.Range (-2f, 2f);
		int index = 0;

		index = UnityEngine.Random.Range (0, powerUpSpawns.Length);

		int t = 0;
		// With one spawn point the index is always 0, so a separate 0 or 1 is drawn. With more
		// points the parity of the index decides: for example, index 1 of 3 gives an ammo box and
		// index 2 a health box.
		if (powerUpSpawns.Length == 1)
		{
			t = UnityEngine.Random.Range (0, powerUpSpawns.Length + 1);
		} else {
			t = index;
		}
			
		int isAmmo = 0;

		int ammoCount = 0;

		if (t % 2 == 0) {
			SpawnHealthBox (index, offset);
		} else {
			ammoCount = SpawnAmmoBox (index, offset);
			isAmmo = 1;
		}

		// Sends the spawn index, the type flag, the weapon and the offset, so the other client can
		// recreate the same box.
		if (isMP)
		{
			mm.SendSpawnPowerUp(index, isAmmo, ammoCount, offset);
		}
    }

	/// <summary>
	/// Spawns the health powerup box.
	/// </summary>
	private void SpawnHealthBox(int i, float pos)
	{
		Vector3 pos2 = powerUpSpawns [i].transform.position;
		pos2.x += pos;
		// powerUps[0] is the health box, powerUps[1] the ammo box and powerUps[2] the tool box.
		Instantiate(powerUps[0], pos2, Quaternion.identity);
	}

	/// <summary>
	/// Spawns the ammo powerUp box.
	/// SINGLE VERSION
	/// </summary>
	/// <returns>The ammo box.</returns>
	private int SpawnAmmoBox(int i, float pos)
	{
		Vector3 pos2 = powerUpSpawns [i].transform.position;
		pos2.x += pos;
		// Draws the weapon from Armory.weaponsForSpawn and returns it, so online games can send it
		// on.
		int w = Armory.weaponsForSpawn[UnityEngine.Random.Range(0, Armory.weaponsForSpawn.Length)];
		GameObject tmp = Instantiate(powerUps[1], pos2, Quaternion.identity) as GameObject;

		tmp.GetComponent<PowerUp> ()._sprite = ammoPrefabs [w].GetComponent<SpriteRenderer> ().sprite;
		tmp.GetComponent<PowerUp> ().numberOfSprite = w;
		return w;
	}

	/// <summary>
	/// Spawns the ammo powerup box
	/// MP Version
	/// </summary>
	/// <param name="i">The index.</param>
	/// <param name="pos">Position.</param>
	/// <param name="w">The weapon index.</param>
	private void SpawnAmmoBox(int i, int w, float pos)
	{
		// Same as the other SpawnAmmoBox overload, but uses the weapon received from the other
		// client instead of drawing one.
		Vector3 pos2 = powerUpSpawns [i].transform.position;
		pos2.x += pos;
		GameObject tmp = Instantiate(powerUps[1], pos2, Quaternion.identity) as GameObject;

		tmp.GetComponent<PowerUp> ()._sprite = ammoPrefabs [w].GetComponent<SpriteRenderer> ().sprite;
		tmp.GetComponent<PowerUp> ().numberOfSprite = w;
	}

	/// <summary>
	/// Spawns the tool box.
	/// </summary>
    private void SpawnToolBox()
    {
        // Uses a random power-up spawn with no offset.
        Instantiate(powerUps[2],
        powerUpSpawns[UnityEngine.Random.Range(0, powerUpSpawns.Length)].transform.position,
                        Quaternion.identity);
    }

	/// <summary>
	/// Games the controllers active.
	/// </summary>
	public void GameControllersActive(bool inter){
		// Toggles input on the main UI canvas group.
		main.GetComponent<CanvasGroup> ().interactable = inter;
		main.GetComponent<CanvasGroup> ().blocksRaycasts = inter;
	}

	/// <summary>
	/// Starts the battle.
	/// Invokes spawn power ups for the MP host or a non MP game.
	/// </summary>
	void startBattle(){
		Debug.Log ("START BATTLE");
		isCounting = false;
		timer = 3f;
		
		// Activates the first tank before the camera and controls are set. Local games keep their
		// current control state.
		setTanks ();

		// Sets the camera zoom for play.
		Camera.main.orthographicSize = 5.5f;

		activePlayer.canShoot = true;
		if (isMP)
		{
			if (turn == MultiplayerManager.myPos)
				GameControllersActive (true);
			else
				GameControllersActive (false);
		} else if (isAI)
		{
			if (turn == 0)
				GameControllersActive (true);
			else
				GameControllersActive (false);
		}

		// Only the online host or an offline game spawns power-ups. The first one appears after
		// Timer.MAX_TIME*3 plus 0.5 seconds, then one every Timer.MAX_TIME*3. The string names
		// must match the method names.
		if (MultiplayerManager.myPos == 0 || !isMP)
			Invoke ("InvokeSpawnPowerUps", Timer.MAX_TIME*3);
	}

	void InvokeSpawnPowerUps()
	{
		InvokeRepeating ("SpawnPowerUPs", 0.5f, Timer.MAX_TIME*3);
	}

	/// <summary>
	/// If one player win, is invokes game over method.
	/// </summary>
	void GameOver(){
		// The flag stops Update from calling this again and blocks the exit dialog.
		isGameOver = true;
		GameObject.Find ("Timer").GetComponent<Timer> ().stopTimer ();
		main.GetComponent<Canvas> ().enabled = false;
		if (isMP)
		{
			// Online, victory goes to the remaining player only if that player is this client.
			// Otherwise the defeat screen shows this client's own stats.
			if(gm.playersList.IndexOf(tempPlayersList[0]) == MultiplayerManager.myPos)
				ShowSummaryVictory(tempPlayersList[0]);
			else
				ShowSummaryDefeat(gm.playersList[MultiplayerManager.myPos]);
		}else if (isAI)
		{
			// Against the computer, the human is always gm.playersList[0].
			if (tempPlayersList [0] == gm.playersList [0])
				ShowSummaryVictory (tempPlayersList [0]);
			else
				ShowSummaryDefeat(gm.playersList[0]);
		} else{
			// In a local game with several humans, the last player standing is shown as the winner.
			ShowSummaryVictory(tempPlayersList[0]);
		}
	}

	/// <summary>
	/// Online, time keeps running. unPauseGame resets the time scale in every mode.
	/// </summary>
	public void PauseGame()
	{
		pauseMenu.enabled = true;
		if (!isMP) {
			Time.timeScale = 0;
		}
	}

	public void unPauseGame()
	{
		pauseMenu.enabled = false;
		Time.timeScale = 1;
	}

	public void Restart()
	{
		
	}

	public void openWeaponSelectMenu(){
		if (weaponChoice != null) {
			weaponChoice.GetComponentInChildren<Canvas> ().enabled = true;
		}
	}

	public void exitWeaponSelectMenu(){
		if (weaponChoice != null) {
			weaponChoice.GetComponentInChildren<Canvas> ().enabled = false;
		}
	}

	/// <summary>
	/// Showing the panel sets its text and input by mode. Hiding it starts the round clock, so a
	/// turn's timer runs only after the panel closes.
	/// </summary>
	public void ShowWhosTurn(bool show){
		if (show)
		{
			
			if (isMP)
			{
				Debug.Log ("TURN: " + isMP);

				if (turn == MultiplayerManager.myPos)
				{
					turnPanel.transform.GetChild(0).GetComponent<Text>().text = "YOUR TURN";
					// TAP to PLAY is offered only after the opponent has reported ready.
					if (oppLanded) {
						turnPanel.transform.GetChild (1).GetComponent<Text> ().text = "TAP to PLAY";
						turnPanel.GetComponent<CanvasGroup> ().interactable = true;
						turnPanel.GetComponent<CanvasGroup> ().blocksRaycasts = true;
					}
				}
				else
				{
					turnPanel.transform.GetChild(0).GetComponent<Text>().text = "PLAYER " + (turn+1) + " TURN";
					turnPanel.transform.GetChild(1).GetComponent<Text>().text = "WAITING for  PLAYER " + (turn+1);
					turnPanel.GetComponent<CanvasGroup>().interactable = false;
					turnPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
				}
				
			} else if(isAI)
			{
				if (turn == 0)
				{
					turnPanel.transform.GetChild (0).GetComponent<Text> ().text = "YOUR TURN";
				} else
				{
					turnPanel.transform.GetChild (0).GetComponent<Text> ().text = "COMPUTER TURN";
					// ChangeTank calls this after setNextTank, so activeTank is already the
					// computer's tank, which moves one second later.
					activeTank.GetComponent<EnemyAI> ().Invoke ("MakeMove", 1);
				}
				turnPanel.transform.GetChild (1).GetComponent<Text> ().text = "TAP to PLAY";
				turnPanel.GetComponent<CanvasGroup> ().interactable = true;
				turnPanel.GetComponent<CanvasGroup> ().blocksRaycasts = true;
			} else
			{
				turnPanel.transform.GetChild (0).GetComponent<Text> ().text = "PLAYER " + (turn + 1) + " TURN";
				turnPanel.transform.GetChild (1).GetComponent<Text> ().text = "TAP to PLAY";
				turnPanel.GetComponent<CanvasGroup> ().interactable = true;
				turnPanel.GetComponent<CanvasGroup> ().blocksRaycasts = true;
			}

			turnPanel.GetComponent<CanvasGroup>().alpha = 1f;
		} else
		{
			turnPanel.GetComponent<CanvasGroup> ().alpha = 0;
			turnPanel.GetComponent<CanvasGroup> ().interactable = false;
			turnPanel.GetComponent<CanvasGroup> ().blocksRaycasts = false;
			clock.startTimer ();
		}
	}

	/// <summary>
	/// winner is set before the text is built, because coinTxt reads it. Every child tagged with
	/// "txt" is filled in hierarchy order.
	/// </summary>
	public void ShowSummaryVictory(Player player){
		GameControllersActive (false);

		GameObject victVictory = GameObject.Find ("Victory");
		victVictory.GetComponent<Canvas> ().enabled = true;
		winner = true;

		//set details
		for (int i = 0; i < victVictory.transform.childCount; i++) {
			if (victVictory.transform.GetChild (i).tag.Contains ("txt")) {
				victVictory.transform.GetChild (i).GetComponent<Text> ().text =
				setSummaryWindowText (player, victVictory.transform.GetChild (i).gameObject);
			}
		}

		//show stars
		GameObject[] stars = GameObject.FindGameObjectsWithTag ("Star");
		// Turns on the image under each object tagged "Star".
		for (int i=0;i<stars.Length;i++)
		{
			stars [i].transform.GetChild (0).GetComponent<Image>().enabled = true;
		}

		if (isMP)
			mm.IncrementWinAchivs();

	}

	/// <summary>
	/// Fills the defeat screen the same way as the victory screen, with winner set to false.
	/// </summary>
	public void ShowSummaryDefeat(Player player){
		GameObject victDefeat = GameObject.Find ("Defeat");
		victDefeat.GetComponent<Canvas> ().enabled = true;
		winner = false;
		//set details
		for (int i = 0; i < victDefeat.transform.childCount; i++) {
			if (victDefeat.transform.GetChild (i).tag.Contains ("txt")) 
			{				
				victDefeat.transform.GetChild (i).GetComponent<Text> ().text =
				setSummaryWindowText (player, victDefeat.transform.GetChild (i).gameObject);
			}
		}
	}


	/// <summary>
	/// Builds the text for one summary child, chosen by its object name. Names not listed return an
	/// empty string.
	/// </summary>
	string setSummaryWindowText(Player p, GameObject go){
		string s = string.Empty;
		switch (go.name) {

		case "accTxt": 
			acc = Mathf.RoundToInt (p.shotsTarget / p.shotsCount * 100f);
			s = acc.ToString () + " %";
			break;
		
		case "defTxt": 
			tankDestr = gm.playersList [gm.playersList.IndexOf (p)].tanksDefeated;
			s = tankDestr.ToString ();
			break;
		 
		case "lostTxt": 
			// Lost tanks are counted as the difference from the starting count. For example,
			// tanksCount 2 with one tank left shows 1.
			s = (Mathf.Abs (gm.playersList [gm.playersList.IndexOf (p)].tanks.Count - Player.tanksCount)).ToString ();
			break;

		case "coinTxt":

			// Coins are computed and saved only in online or single-player games. Local games hide
			// the coin text.
			if (isAI || isMP) {
				coins = SetStars (ScoreManager.CalculateScore (winner, acc, tankDestr));
				s = coins.ToString ();
				ScoreManager.SetCoins (coins);
			} else
				go.SetActive (false);
			break;
		}
		return s;
	}

	/// <summary>
	/// Sets the stars and return total coins for this battle
	/// </summary>
	/// <returns>The stars.</returns>
	/// <param name="score">Score.</param>
	private int SetStars(int score)
	{
		// Online, a score below 75 gives 10, 75 to 89 gives 20, and 90 or more gives 30. XP equals
		// that amount, and 5 coins are added per destroyed tank: a score of 80 with 2 kills gives
		// 30 coins and 20 XP. Against the computer, the base is (diff + 1) * 10 and XP is half of
		// it.
		int t = 0;
		int xp = 0;

		if (isMP) {
			if (score < 75) {
				t = 1 * coinsmultiplier;
			} else if (score >= 75 && score < 90) {
				t = 2 * coinsmultiplier;
			} else {
				t = 3 * coinsmultiplier;
			}

			xp += t;
			t += tankDestr * 5;
		}

		if (isAI)
		{
			t = (EnemyAI.diff + 1) * coinsmultiplier;

			xp += t / 2;
			t += tankDestr * 5;
		}

		// The XP is saved under "newXP" for other scenes to read.
		PlayerPrefs.SetInt ("newXP", xp);
		
		return t;
	}

		
	/// <summary>
	/// ignoreParentGroups keeps the dialog clickable even when a parent canvas group blocks input.
	/// </summary>
	private void ShowSurrenderDialog()
	{
		GameControllersActive (true);
		dcGamePanel.GetComponent<CanvasGroup> ().alpha = 1f;
		dcGamePanel.GetComponent<CanvasGroup> ().interactable = true;
		dcGamePanel.GetComponent<CanvasGroup> ().blocksRaycasts = true;
		dcGamePanel.GetComponent<CanvasGroup> ().ignoreParentGroups = true;
	}

	public void ShowSurrenderDialogForDC()
	{
		dcGamePanel.transform.GetChild (1).GetComponent<Text> ().text = "Sorry, but you left the game !";
		// Removes runtime listeners first, so the button has only the leave action.
		dcGamePanel.transform.GetChild (0).GetComponent<Button> ().onClick.RemoveAllListeners ();
		dcGamePanel.transform.GetChild (0).GetComponent<Button> ().onClick.AddListener (() => {
			LeaveToMultiMenu();
		});
		ShowSurrenderDialog ();
	}

	public void ShowSurrenderDialogForNonDC(bool isSurrender)
	{
		// The dialog opens only if it is hidden; each opening replaces the button's click listener.
		if (dcGamePanel.GetComponent<CanvasGroup> ().alpha == 0) {
			dcGamePanel.transform.GetChild (0).GetComponent<Button> ().onClick.RemoveAllListeners ();

			// Hides the turn panel if it is active, which also starts the round clock.
			if (turnPanel.GetComponent<CanvasGroup> ().interactable)
				ShowWhosTurn(false);
			
			// Freezes the game until LeaveToMultiMenu sets the time scale back to 1.
			Time.timeScale = 0;
			
			// If the opponent surrendered, the button shows this client's victory. Otherwise it
			// leaves to the menu.
			if (isSurrender) {
				dcGamePanel.transform.GetChild (1).GetComponent<Text> ().text = "Your Opponent has left the game !";
				dcGamePanel.transform.GetChild (0).GetComponent<Button> ().onClick.AddListener (() => {
					ShowSummaryVictory (gm.playersList [MultiplayerManager.myPos]);
				});
			} else {
				dcGamePanel.transform.GetChild (0).GetComponent<Button> ().onClick.AddListener (() => {
					LeaveToMultiMenu ();
				});
			}
			ShowSurrenderDialog ();
		}
	}

	public void HideSurrenderDialog()
	{
		dcGamePanel.GetComponent<CanvasGroup> ().alpha = 0f;
		dcGamePanel.GetComponent<CanvasGroup> ().interactable = false;
		dcGamePanel.GetComponent<CanvasGroup> ().blocksRaycasts = false;
	}

	public void LeaveToMultiMenu()
	{
		// Online, sends a surrender, leaves the room and destroys the MultiplayerManager object
		// before the menu loads.
		if (isMP)
		{
			mm.SendSurrender ();
			mm.LeaveRoom ();

			Destroy (GameObject.Find ("MultiplayerManager"));
		}

		// Resets a frozen time scale so the menu scene runs.
		if (Time.timeScale == 0)
			Time.timeScale = 1;

		gm.LoadMenuScene ();
	}

	public void Exit()
	{
		if (isMP)
		{
			// Notifies the opponent before the application quits.
			mm.SendSurrender ();
		}
		Application.Quit ();
	}

	public void ShowExitDialog()
	{
		// Enables the main controls and shows the quit panel above the other panels, as
		// ShowSurrenderDialog does.
		GameControllersActive (true);
		quitGamePanel.GetComponent<CanvasGroup> ().alpha = 1f;
		quitGamePanel.GetComponent<CanvasGroup> ().interactable = true;
		quitGamePanel.GetComponent<CanvasGroup> ().blocksRaycasts = true;
		quitGamePanel.GetComponent<CanvasGroup> ().ignoreParentGroups = true;
	}

	public void HideExitDialog()
	{
		// ShowExitDialog enabled input for everyone, so online or against the computer it is
		// disabled again when turn differs from MultiplayerManager.myPos.
		if ((isMP || isAI) && turn != MultiplayerManager.myPos)
		{
			GameControllersActive (false);
		}
		quitGamePanel.GetComponent<CanvasGroup> ().alpha = 0f;
		quitGamePanel.GetComponent<CanvasGroup> ().interactable = false;
		quitGamePanel.GetComponent<CanvasGroup> ().blocksRaycasts = false;
	}

	public void EnableChooseWeaponBtn()
	{
		// Looks up the weapon select button under MainUI by name each time.
		main.transform.FindChild ("WeaponSelectBtn").GetComponent<Button> ().interactable = true;
	}

	public void DisableChooseWeaponBtn()
	{
		main.transform.FindChild ("WeaponSelectBtn").GetComponent<Button> ().interactable = false;
	}
}
