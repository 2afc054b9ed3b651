/*
 * Connects the game to Google Play Games real-time multiplayer. It signs the user in, creates or
 * joins a two-player room, and then carries all match traffic as small byte messages whose first
 * byte names the kind. The Send methods build these arrays and broadcast them reliably to every
 * peer. OnRealTimeMessageReceived decodes them and drives GameManager (players, maps, scene
 * loading) and the scene's BattleManager (timer, turns, wind, power-ups, tanks). On connection the
 * participant at index 0 picks the map and spawn points for everyone, then each side sends its
 * tank choice. Received moves and barrel turns are queued in moves and bMoves before the active
 * tank is told to act on them. The file also holds the Player data class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;

public class MultiplayerManager : MonoBehaviour, RealTimeMultiplayerListener
{
	/// <summary>
	/// Resolved once, when this component is created, so every handler below shares the same
	/// GameManager.
	/// </summary>
	GameManager gm = GameManager.getInstance;

	protected MultiplayerManager()
	{

    }

    private static MultiplayerManager instance = null;

    /// <summary>
    /// Returns the scene's existing MultiplayerManager, or creates a GameObject carrying one that
    /// survives scene loads; the result is cached in instance so later calls skip the search.
    /// </summary>
    public static MultiplayerManager getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(MultiplayerManager)) as MultiplayerManager;
                if (instance == null)
                {
                    GameObject singleton = new GameObject("MultiplayerManager");
                    DontDestroyOnLoad(singleton);
					instance = singleton.AddComponent<MultiplayerManager>();
					Debug.Log ("MM CRETAED");
                }
            }
            return instance;
        }
        private set
        {

        }
    }

	/// <summary>
	/// Queue of opponent moves decoded from 'V' messages, appended in arrival order; bMoves does
	/// the same for 'B' barrel turns. Both are created in Awake.
	/// </summary>
	public LinkedList<Move> moves;
	public LinkedList<BarrelMove> bMoves;
	private BattleManager bm;
	private List<Participant> participants;
	private Button quickGame;
	private Button invitieBtn;
	private Button achivs;

	private GameObject quitGame;
	private GameObject connecting;

    private uint gameVariation = 0;
    private uint minimumOpponents = 1;
    private uint maximumOpponents = 1; // 2-player game.

	private int tankCount = 2;
	private int readyToGo = 0;
	/// <summary>
	/// Index of the local player in the connected-participant list, set in OnRoomConnected. It is
	/// compared against BattleManager.turn to tell whose turn it is, and index 0 acts as host for
	/// the map and spawn choice.
	/// </summary>
	public static int myPos;
	/// <summary>
	/// Spawn-point indexes for all tanks. The host fills it while choosing them and the other side
	/// fills it from the 'S' message, so both hold the same order.
	/// </summary>
	public static List<int> spawns;
	public static List<int> pUPspawns;

	private GameObject tank;
	private bool btnDown = false;
	private int whichMove;
	private int whichAction;

	public class Move
	{
		public int dir;
		public float x;
		public float y;
		public int horizontal;

		public Move()
		{
			
		}

		public Move(int _dir, float _x, int _horizontal)
		{
			dir = _dir;
			x = _x;
			horizontal = _horizontal;
		}
	}
		
	public class BarrelMove
	{
		public int dir;
		public int count;

		public BarrelMove(int d, int c)
		{
			dir = d;
			count = c;
		}
	}

	private Vector3 pos;
	private Vector3 newPos;
	private float timeStartedLerping;
	private int counter;
	public Vector3 aimPos {
		get;
		set;
	}
	/// <summary>
	/// Shows the connecting indicator, then enables the match and achievement buttons once the user
	/// is authenticated; if sign-in fails the buttons are disabled and the indicator stays visible.
	/// </summary>
	public void SignInAndStartMPGame()
	{
		connecting.SetActive (true);

		if (!PlayGamesPlatform.Instance.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.localUser.Authenticate(success =>
				{
					if (success)
					{
						Debug.Log("We're signed in! Welcome " + PlayGamesPlatform.Instance.localUser.userName);

					quickGame.interactable = true;
					invitieBtn.interactable = true;
					achivs.interactable = true;
					connecting.SetActive (false);
					}
					else
					{
						// Sign-in failed
						Debug.Log("Oh... we're not signed in.");

					quickGame.interactable = false;
					invitieBtn.interactable = false;
					achivs.interactable = false;
					connecting.SetActive (true);
					}
				});
		}
		else
		{
			Debug.Log("You're already signed in.");

			quickGame.interactable = true;
			invitieBtn.interactable = true;
			achivs.interactable = true;

			connecting.SetActive (false);
		}
	}

    //CLICK BUTTONS IMPLEMEMNTATION

    public void StartMatchMaking()
	{
		
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minimumOpponents, maximumOpponents, gameVariation, this);
    }

    //This function begins to create a real - time match by showing the standard match inbox UI.

    public void StartMatchInvitation()
	{
		
        PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(minimumOpponents, maximumOpponents, gameVariation, this);

    }

    /// <summary>
    /// These static entry points pass the static instance as the listener, so room callbacks land
    /// on the singleton.
    /// </summary>
    public static void AcceptFromInbox()
	{
		
        PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(instance);
    }

    public static void AcceptInvitation(string invitationId)
	{
		
        PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitationId, instance);
    }

	public void OnRoomSetupProgress(float percent)
	{
		//Showing the room
		PlayGamesPlatform.Instance.RealTime.ShowWaitingRoomUI();

		//Room progress
		ShowMPStatus("We are " + percent + "% done with setup");
	}

	public void OnRoomConnected(bool success)
	{
		if (success)
		{
			readyToGo++;
			surrender = false;

			participants = GetAllPlayers ();

            gm.AddPlayersToList(participants.Count, tankCount);

			// Position of self in the connected list; it picks the local entry in playersList and
			// makes participant 0 the host below.
			myPos = participants.IndexOf (PlayGamesPlatform.Instance.RealTime.GetSelf ());

			gm.playersList [myPos].chosenColor = myPos;
			gm.playersList [myPos].chosenTankModel = MainMenu.chosenTank;

            ShowMPStatus("My pos: " + myPos + " on list: " + participants.Count);

			// Maps are loaded before the host chooses one, because SendMap applies its choice
			// through SetMapMP.
			gm.LoadMapsMP ();

			// Only the first participant chooses the map and spawns, so the two sides never pick
			// different ones; the other side applies them from the 'L' and 'S' messages.
			if (myPos == 0) {
				SendMap ();
				SendSpawnPointsToAll ();
			}
				
			// Every peer, host included, announces its tank model; receiving it makes the other
			// side load the game scene.
			SendReady ();
		}
		else
		{
			// On failure the room is left and, if the menu is showing its loading panel, that
			// panel is hidden.
			LeaveRoom();
			ShowMPStatus("Uh-oh. Encountered some error connecting to the room.");

			if (MainMenu.showLoading) {
				GameObject menu = GameObject.Find ("MenuUI");
				menu.GetComponent<MainMenu> ().hideLoadingPanel ();
			}
		}

	}

	public void LeaveRoom()
	{
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
	}

	//LEAVING GAME
	public void OnLeftRoom()
	{
		GameObject menu = GameObject.Find ("MenuUI");
		menu.GetComponent<MainMenu> ().hideLoadingPanel ();
	}

	/* For NON DC message actions */
	public void OnParticipantLeft (Participant participant)
	{
	}

	public void OnPeersConnected(string[] participantIds)
	{
		foreach (string participantId in participantIds)
		{
			ShowMPStatus("Player " + participantId + " has joined.");
		}
	}

	/* For NON DC message actions */
	public void OnPeersDisconnected(string[] participantIds)
	{
		foreach (string participantId in participantIds)
		{
			ShowMPStatus("Player " + participantId + " has left.");
		}

		// Before the battle scene there is no battle to leave.
		if (bm != null)
			bm.ShowSurrenderDialogForNonDC(surrender);

		Debug.Log ("coins elsessss");
	}

	private Action<bool> mAuthCallback;
	private bool mSigningIn;

	public static float time;
	private float ping;

	public static bool surrender;

	/// <summary>
	/// Dispatches on data[0], and each branch checks the minimum length it reads, so shorter
	/// packets of that kind are ignored. The branches are separate ifs, but their first-byte values
	/// all differ, so at most one matches.
	/// </summary>
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		if (data == null || data.Length < 1) {
			return;
		}

        //PULSE OF MULTIPLAYER
		if (data[0] == 'P' && data.Length >= 2)
		{
			if (data [1] == 'I') {
				//Ping received
				SendPong();
			} else {
				// Any 'P' reply other than 'I' is taken as the pong to SendPing, and half the
				// round trip is kept as the one-way delay. For example, a ping sent at 10.0 s and
				// answered at 10.3 s gives 0.15.
				time = (Time.time - ping) / 2;
				ShowMPStatus ("Ping: " + time);
			}
		} 

		//PROGRESS OF MULTIPLAYER

		//MAP AND SPAWNS
		//Spawns
		if (data[0] == 'S')
		{
			ShowMPStatus ("R SPAWNS");
			// Every byte after 'S' is one spawn index, appended in order.
			for (int s = 1; s < data.Length; s++) {
				MultiplayerManager.spawns.Add (data[s]);
			}
		}

		//Ready
		if (data[0] == 'R' && data.Length >= 2)
		{
			ShowMPStatus ("R READY");
			participants = GetAllPlayers ();

			// The sender is mapped to its index in the connected list; an index outside
			// playersList drops the message before anything changes.
			int pos = participants.IndexOf (PlayGamesPlatform.Instance.RealTime.GetParticipant (senderId));

			if (pos < 0 || pos >= gm.playersList.Count) {
				return;
			}

			readyToGo++;

            gm.playersList[pos].chosenColor = pos;
            // data[1] is the sender's MainMenu.chosenTank, as written by SendReady.
            gm.playersList[pos].chosenTankModel = data[1];

            gm.LoadGameSceneMP();
		}

		//Load map
		if (data[0] == 'L' && data.Length >= 2 && data [1] < gm.maps.Length) {
			// Applied only when the index is within gm.maps; otherwise the message is dropped.
			gm.SetMapMP (data [1]);
			ShowMPStatus ("R MAP");
		}


		//GAME START
		//timer implementation
		if (data[0] == 'G' && data.Length >= 2)
		{
			// 'R' marks that the opponent has landed; the timer starts here only if the local side
			// has already landed too.
			if (data [1] == 'R') {
				//Ready to start
				bm.oppLanded = true;

				if (bm.meLanded) {
					bm.ActiveMPtimer ();
				}
			}

			//Start server countdown
			if (data [1] == 'T') {
				bm.isCounting = true;
			}

			//Game on
			if (data [1] == 'G') {
				bm.StartGame ();
			}
		}
			
		//MAIN ACTION OF GAME

		//Player move
		if (data [0] == 'V' && data.Length >= 8) {
			tank = bm.getActiveTank ();

			// Layout of 'V': [1] is the direction flag, 1 for +1 and anything else -1; [2] is the
			// sign flag, 1 meaning the value was negative; [3] is the horizontal flag; [4..7] hold
			// the distance magnitude as a float. For example, SendMyPosition with x = -3.14 sends
			// 3.1 with [2] = 1, which is decoded here as -3.1.
			float dist = BitConverter.ToSingle (data, 4);

			if (data [2] == 1) {
				dist *= -1;
			}

			if (data [1] == 1) {
				moves.AddLast (new Move (1, dist, data [3]));
			} else {
				moves.AddLast (new Move (-1, dist, data [3]));
			}
			tank.GetComponent<TankMovement> ().MakeMove ();
			ShowMPStatus ("mm REC: " + dist);
		}

		//Barrel move
		if (data [0] == 'B' && data.Length >= 3) {
			tank = bm.getActiveTank ();

			// 'B' carries the count in [1] and a direction flag in [2], where 1 means +1 and
			// anything else -1.
			if (data [2] == 1) {
				bMoves.AddLast (new BarrelMove (1, data [1]));
			} else {
				bMoves.AddLast (new BarrelMove (-1, data [1]));
			}

			tank.GetComponentInChildren<Lufa>().StartBarrelMove ();
			ShowMPStatus ("bar REC: " + data[1]);
		}

		//Shoot
		if (data [0] == 'H' && data.Length >= 6) {
			tank = bm.getActiveTank ();

			// 'H' carries the ammo index in [1] and the shot power as a float in [2..5].
			float power = BitConverter.ToSingle (data, 2);

			tank.GetComponentInChildren<Lufa> ().ShotMP (power, data [1]);
		}

		//Surrender
		if (data [0] == 'X') {
			surrender = true;
		}

		//Fly
		if (data [0] == 'F' && data.Length >= 2) {
			if (data [1] == 'O') {
			}

			if (data [1] == 'F') {
			}
		}

		//WIND
		if (data [0] == 'W' && data.Length >= 2) {
			ShowMPStatus ("R wind: " + data[1]);
			bm.wlvl = data [1];
			bm.GenerateWindMP (true);
		}

		//POWERUP
		if (data [0] == 'U' && data.Length >= 8) {
			float px = BitConverter.ToSingle (data, 4);
			// 'U' carries three byte values in [1..3] and a float x position in [4..7], in the
			// order SendSpawnPowerUp writes them.
			bm.SpawnPowerUpMP (data [1], data [2], data [3], px);
		}

		//BACK TO TIMER
		if (data [0] == 'T') {

			// Time-over only matters during the opponent's turn: the active tank is marked as on
			// its last move and the local Timer is ended.
			if (BattleManager.turn != myPos) {
				tank = bm.getActiveTank ();
				tank.GetComponent<TankMovement> ().lastMove = true;
				GameObject.FindObjectOfType<Timer> ().timeEnd = true;
			}
		}

		//Aim arty
		if (data [0] == 'A' && data.Length >= 5) {
			// 'A' is a single float at [1..4]; only x is kept and y is 0.
			float dist = BitConverter.ToSingle (data, 1);
			aimPos = new Vector3 (dist, 0);
		}
	}

    //SENDERS

		//Signals

	public void SendReadyToStart()
	{
		byte[] msg = new byte[2];
		msg[0] = ((byte)'G');
		msg[1] = ((byte)'R');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	public void SendStartTimer()
	{
		byte[] msg = new byte[2];
		msg[0] = ((byte)'G');
		msg[1] = ((byte)'T');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	public void StartGame()
	{
		byte[] msg = new byte[2];
		msg[0] = ((byte)'G');
		msg[1] = ((byte)'G');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	private void SendPing()
	{
		// The send time is stored so the matching pong in OnRealTimeMessageReceived can compute
		// the delay.
		ping = Time.time;
		byte[] msg = new byte[2];
		msg[0] = ((byte)'P');
		msg[1] = ((byte)'I');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	private void SendPong()
	{
		byte[] msg = new byte[2];
		msg[0] = ((byte)'P');
		msg[1] = ((byte)'O');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	//Surrender
	public void SendSurrender()
	{
		byte[] msg = new byte[1];
		msg[0] = ((byte)'X');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	//Last move
	public void SendLastMove()
	{
		byte[] msg = new byte[1];
		msg[0] = ((byte)'M');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	//Time over for move
	public void SendTimeOver()
	{
		byte[] msg = new byte[1];
		msg[0] = ((byte)'T');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}


	//Action

    //If arg horizontal == 1 then it's horizontal
	public void SendMyPosition(int move, float x, float y, bool isFly, int horizontal)
	{
		// Both coordinates are rounded to one decimal and split into a sign flag plus a magnitude,
		// so the receiver rebuilds the sign from byte [2] rather than from the float.
		var rx = (float)System.Math.Round(x, 1);
		float ry = (float)System.Math.Round(y, 1);

		int dirx = 0;
		int diry = 0;
		int dir = 0;

		if (y < 0) {
			diry = 1;
			ry *= -1;
		}

		if (x < 0) {
			dirx = 1;
			rx *= -1;
		}

		byte[] data;

		// A vertical flight sends y instead of x, but the receiver always queues the value as x.
		if (isFly && horizontal == 0) { //if fly and vertical
				data = BitConverter.GetBytes (ry);
				dir = diry;
		} else {
				data = BitConverter.GetBytes (rx);
			dir = dirx;
		}

		// Four header bytes followed by the four bytes of the float, matching the receiver's
		// minimum length of 8.
		byte[] mes = new byte[4 + data.Length];

		mes [0] = ((byte)'V');
		mes [1] = ((byte)move);
			
		mes [2] = ((byte)dir);
		mes [3] = ((byte)horizontal);
		data.CopyTo (mes, 4);

		// The message is built on every call but sent only on the local player's turn, so moves
		// made during the opponent's turn are not sent.
		if (BattleManager.turn == myPos) {
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mes);
		}

		ShowMPStatus ("mm Send: " + dir + " X: " + rx + " Y: " + ry);
	}

	//Fly over obstacle
	public void SendFlyON(int dir)
	{
		byte[] msg = new byte[3];
		msg[0] = ((byte)'F');
		msg[1] = ((byte)'N');
		msg[2] = ((byte)dir);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}
		
	public void SendFlyOFF()
	{
		byte[] msg = new byte[2];
		msg[0] = ((byte)'F');
		msg[1] = ((byte)'F');

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}
		
	//Map Synchronization
	private void SendSpawnPointsToAll()
	{
		List<int> spawnPos = new List<int> ();
		for (int k = 0; k < gm.spawnPointscount; k++) {
			spawnPos.Add (k);
		}

		// One byte per tank plus the 'S' header; with 2 players and tankCount 2 that is 5 bytes.
		byte[] msg = new byte[gm.playersList.Count * tankCount + 1];
		msg [0] = ((byte)'S');

		int randNumb = 0;

		// Each draw is retried until it is not already in spawns, so all chosen indexes are
		// distinct, and each is recorded locally before the message is sent.
		for (int i = 1; i < msg.Length; i++) {
			do {
			randNumb = UnityEngine.Random.Range (0, spawnPos.Count);
			} while (spawns.Contains (randNumb));

			spawns.Add (randNumb);

			msg [i] = ((byte)randNumb);
		}
			
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);

		ShowMPStatus ("S SPAWNS");

	}

	public void SendMap()
	{
		// The host applies the map locally first, then sends the same index in an 'L' message.
		int randNumb = UnityEngine.Random.Range (0, gm.maps.Length);
		gm.SetMapMP (randNumb);

		byte[] msg = new byte[2];
		msg [0] = ((byte)'L');
		msg [1] = ((byte)randNumb);

		ShowMPStatus ("S MAP: " + randNumb);

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	//SEND WIND on move
	public void SendWind(int windLevel) {
		byte[] msg = new byte[2];
		msg [0] = ((byte)'W');
		msg [1] = ((byte)windLevel);

		ShowMPStatus ("S wind: " + windLevel);

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	public void SendSpawnPowerUp(int index, int pp, int w, float pos)
	{
		byte[] data = BitConverter.GetBytes(pos);

		byte[] msg = new byte[4 + data.Length];

		msg[0] = ((byte)'U');
		msg[1] = ((byte)index);
		msg[2] = ((byte)pp);
		msg[3] = ((byte)w);
		data.CopyTo (msg, 4);

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	private void SendReady()
	{
		ShowMPStatus ("S READY");

		byte[] msg = new byte[2];
		msg[0] = ((byte)'R');
		msg [1] = ((byte)MainMenu.chosenTank);

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
		SendPing();
	}

	//Barrel move
	public void SendBarrelMove(int c, int move) {
		
		//Create a message
		byte[] msg = new byte[3];
		msg[0] = ((byte)'B');
		msg[1] = ((byte)c);
		msg [2] = (byte)move;

		// A count of 0 is not sent.
		if (c > 0) {
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
		}
	}

		//SHOOT
	public void SendShot(float power, int ammo)
	{
		byte[] dataPower = BitConverter.GetBytes(power);

		byte[] msg = new byte[2 + dataPower.Length];

		msg[0] = ((byte)'H');
		msg [1] = ((byte)ammo);

		dataPower.CopyTo (msg, 2);

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);

		ShowMPStatus ("power send: " + power);
	}

	//Send arty aim
	public void SendArtilleryAimPosition(float x)
	{
		float rx = (float)System.Math.Round(x, 2);
		
		byte[] data = BitConverter.GetBytes(x);

		byte[] msg = new byte[1 + data.Length];

		msg[0] = ((byte)'A'); //Arty aim moved

		//Barrel position x value
		data.CopyTo (msg, 1);

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msg);
	}

	//WORKING WITH MULTIPLAYER
	public void ShowMPStatus(string message)
	{
		Debug.Log(message);
	}

	//PARTICIPANTS
	public List<Participant> GetAllPlayers()
	{
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
	}

	public string GetMyParticipantId()
	{
		return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
	}


	//GETTING RANDOM NAMES TO DISPLAY
	public List<int> GetRandomNumbers(int count)
	{
		// Builds a random permutation of 0 to count-1 by redrawing any value already taken; a
		// count of 0 gives an empty list.
		List<int> nums = new List<int>();
		for (int i = 0; i < count; i++)
		{
			int randNumb;
				do { 
					randNumb = UnityEngine.Random.Range (0, count);
				} while (nums.Contains (randNumb));

			nums.Add (randNumb);
		}

		return nums;
	}

	private void Awake() {
		
		// The Quick, Invite and Achievments buttons and the Connecting object must exist in the
		// scene when this component wakes. The match buttons start disabled until sign-in
		// succeeds.
		quickGame = GameObject.Find ("Quick").GetComponent<Button> ();
		invitieBtn = GameObject.Find ("Invite").GetComponent<Button> ();
		achivs = GameObject.Find ("Achievments").GetComponent<Button> ();

		spawns = new List<int> ();
		moves = new LinkedList<Move> ();
		bMoves = new LinkedList<BarrelMove> ();

		quickGame.interactable = false;
		invitieBtn.interactable = false;

		connecting = GameObject.Find ("Connecting");

		achivs.onClick.AddListener (() => {
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		});
	}

	// Use this for initialization
	void Start ()
	{
		// Play Games is configured and activated before SignInAndStartMPGame, which relies on
		// PlayGamesPlatform.Instance.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder () .Build ();
		PlayGamesPlatform.InitializeInstance (config);

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate(); 

		connecting.SetActive (false);
		SignInAndStartMPGame ();
	}
	
	// Update is called once per frame
	void Update () {
		// BattleManager is looked up each frame until one appears in the scene; the handlers that
		// use bm depend on this having run after the battle scene loaded.
		if (GameObject.Find ("BattleManager") != null && bm == null) {
			bm = GameObject.Find ("BattleManager").GetComponent<BattleManager> ();
		}
	}

	private void FixedUpdate () {
	}

	void OnApplicationPause(bool pauseStatus) {
		// Pausing freezes game time. On resume, time runs again and, in a multiplayer battle, the
		// disconnect surrender dialog is shown.
		if (pauseStatus) {
			Time.timeScale = 0;
		}
		if (!pauseStatus) {
			Time.timeScale = 1;

			if (BattleManager.isMP) {
				bm.ShowSurrenderDialogForDC ();
			}
		}
	}

	public void IncrementWinAchivs()
	{
		// The first win achievement is reported as fully complete and the rest are incremental,
		// each getting one step; the result callbacks are ignored.
		PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_WIN_01", 100.0f,(bool success) => {
		});

		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_WIN_02", 1, (bool success) => {
		});

		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_WIN_03", 1, (bool success) => {
		});
		
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_WIN_04", 1, (bool success) => {
		});
		
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_WIN_05", 1, (bool success) => {
		});
	}

	/// <summary>
	/// Each play achievement is incremented by one step, and the results are ignored.
	/// </summary>
	public void IncrementAchivs()
	{
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLAY_01", 1, (bool success) => {
		});
		
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLAY_02", 1, (bool success) => {
		});
		
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLAY_03", 1, (bool success) => {
		});
		
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLAY_04", 1, (bool success) => {
		});
		
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLAY_05", 1, (bool success) => {
		});
		
		PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLAY_06", 1, (bool success) => {
		});
	}
}

namespace AssemblyCSharp
{
	public class Player {
		/// <summary>
		/// The list capacity comes from the static tanksCount, which is 2 unless it is changed
		/// before the Player is created.
		/// </summary>
		public List<GameObject> tanks = new List<GameObject> (tanksCount);
		public int[] armory;
		public Sprite lastChosenWeapon;
		public int lastWeaponIndex;
		public bool canShoot;
		public int chosenTankModel;
		public int chosenColor;
		public bool isReady;
		/// <summary>
		/// Starts at -1, which is not a valid index into tanks.
		/// </summary>
		public int activeTankIndex = -1;

		public float shotsCount;
		public float shotsTarget;

		public int tanksDefeated;
		public int tanksLost;

		public int coins;

		public Player() {
			// The armory is loaded from the int array that PlayerPrefsX stores under "weapons".
			armory = PlayerPrefsX.GetIntArray ("weapons");
		}

		public static int tanksCount = 2;
	}
}
