/*
 * Drives a lobby screen where the user picks a player count (2 to 4) and a tank count per player,
 * then builds one named slot per player under a panel. Awake caches scene objects by name, and
 * Start, which runs after it, draws the initial numbers from GameManager.selectNumbers, indexed
 * directly by the count. The allowed tank range depends on the player count: 2 players allow 2 to
 * 4 tanks, while 3 or 4 players allow 1 to 2. Confirming hands both counts to GameManager. Each
 * player then marks ready, and the play button appears only once every player is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PlayerSelection : MonoBehaviour {
    public GameObject playerSlot;

    /// <summary>
    /// Counts players who have confirmed. IncRdyPlayers and DecRdyPlayers keep it between 0 and
    /// playersCount, and Cancel resets it to 0.
    /// </summary>
    private int numberOfReadyPlayers;
    private int MIN = 2;
    private int MAX = 4;
    private int MIN_TANKS = 2;
    private int MAX_TANKS = 4;
    private int playersCount = 2;
    private int tanksCount = 2;
    private Image playersCountImage;
    private Image tanksCountImage;
    private GameObject chooseTankMenu;
    private GameObject okBtn;
    private GameObject cancelBtn;
    private GameObject playBtn;
    private GameObject leftArrow;
    private GameObject rightArrow;
    private GameObject panel;
    private GameManager gm;

    /// <summary>
    /// Index of the player whose tank menu was last opened, set by ShowTankSelection and reachable
    /// through the class without an instance.
    /// </summary>
    public static int player;

    void Awake(){
		gm = GameManager.getInstance;
        playersCountImage = GameObject.Find("PlayerCount").GetComponent<Image>();
        tanksCountImage = GameObject.Find("TankCount").GetComponent<Image>();
        chooseTankMenu = GameObject.Find("ChooseTankMenu");
        okBtn = GameObject.Find("ButtonOK");
        playBtn = GameObject.Find("PlayButton");
        cancelBtn = GameObject.Find("ButtonCancel");
        panel = GameObject.Find("Panel");
        leftArrow = GameObject.Find("Left");
        rightArrow = GameObject.Find("Right");
	}

	// Use this for initialization
	void Start () {
        playersCountImage.sprite = GameManager.selectNumbers[playersCount];
        tanksCountImage.sprite = GameManager.selectNumbers[tanksCount];
        cancelBtn.SetActive(false);
        playBtn.SetActive(false);
        panel.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// Raises the player count by one, up to MAX. Any count above 2 narrows the tank range to
    /// MIN-1..MIN, which is 1..2.
    /// </summary>
    public void increment() {
        if(playersCount < MAX) {
            playersCount = playersCount + 1;
            playersCountImage.sprite = GameManager.selectNumbers[playersCount];
            if(playersCount == 2) {
                MIN_TANKS = MIN;
                MAX_TANKS = MAX;
            }
            else {
                MIN_TANKS = MIN - 1;
                MAX_TANKS = MIN;
                // Leaving two players resets the tank count to 1, since a count of 3 or 4 would be
                // above the new maximum of 2; going from 3 to 4 players keeps it.
                tanksCount = playersCount == 3 ? MIN_TANKS : tanksCount;
                tanksCountImage.sprite = GameManager.selectNumbers[tanksCount];
            }
        }
    }

    /// <summary>
    /// Lowers the player count by one, down to MIN. Returning to 2 restores the 2..4 tank range and
    /// resets tanks to 2. Going from 4 to 3 keeps the tank count, which is already within 1..2.
    /// </summary>
    public void decrement() {
        if(playersCount > MIN) {
            playersCount = playersCount - 1;
            playersCountImage.sprite = GameManager.selectNumbers[playersCount];
            if(playersCount == 2) {
                MIN_TANKS = MIN;
                MAX_TANKS = MAX;
                tanksCount = MIN_TANKS;
                tanksCountImage.sprite = GameManager.selectNumbers[tanksCount];
            }
            else {
                MIN_TANKS = MIN - 1;
                MAX_TANKS = MIN;
            }
        }
    }

    /// <summary>
    /// Both tank steppers clamp against MIN_TANKS and MAX_TANKS, so their limits follow the last
    /// player-count change.
    /// </summary>
    public void incrementTank() {
        if(tanksCount < MAX_TANKS) {
            tanksCount = tanksCount + 1;
            tanksCountImage.sprite = GameManager.selectNumbers[tanksCount];
        }
    }

    public void decrementTank() {
        if(tanksCount > MIN_TANKS) {
            tanksCount = tanksCount - 1;
            tanksCountImage.sprite = GameManager.selectNumbers[tanksCount];          
        }
    }

    /// <summary>
    /// Swaps this canvas for the tank menu by toggling Canvas.enabled rather than deactivating
    /// objects, and records which player's slot was clicked.
    /// </summary>
    public void ShowTankSelection(int i) {
        chooseTankMenu.GetComponent<Canvas>().enabled = true;
        gameObject.GetComponent<Canvas>().enabled = false;
        player = i;
    }

    /// <summary>
    /// Builds the slots, then hides OK so the counts are applied once; Cancel shows OK again.
    /// </summary>
    public void ApplyPlayersNumber() {
        AddPlayers();
        okBtn.SetActive(false);
        panel.SetActive(true);
    }

    public void DecRdyPlayers() {
        if(numberOfReadyPlayers > 0) {
            numberOfReadyPlayers = numberOfReadyPlayers - 1;
        }
        // Hides play whenever fewer than all players are ready, including right after a drop from
        // full.
        if(numberOfReadyPlayers < playersCount) {
            playBtn.SetActive(false);
        }
    }

    public void IncRdyPlayers() {
        // The cap keeps repeated ready clicks from counting past the number of players.
        if(numberOfReadyPlayers < playersCount) {
            numberOfReadyPlayers = numberOfReadyPlayers + 1;
        }
        if(numberOfReadyPlayers == playersCount) {
            playBtn.SetActive(true);
        }
    }

    void AddPlayers() {
        for(int i = 0; i < playersCount; i++) {
            GameObject obj = Instantiate(playerSlot);
            obj.transform.FindChild("CancelModel").gameObject.SetActive(false);
            // Labels are 1-based, so slot index 0 shows "PLAYER #1".
            obj.transform.FindChild("Text").GetComponent<Text>().text = "PLAYER #" + (i + 1).ToString();
            obj.transform.FindChild("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "PLAYER #" + (i + 1).ToString();
            // Copy of i so each listener keeps its own slot index; a lambda capturing i itself
            // would see the loop's final value.
            int index = i;
            obj.GetComponentInChildren<Button>().onClick.AddListener(() => ShowTankSelection(index));
            obj.transform.SetParent(panel.transform, false);
        }
        cancelBtn.SetActive(true);
        // Passes both counts to GameManager after the slots exist; Cancel undoes this by clearing
        // gm.playersList.
        gm.AddPlayersToList(playersCount, tanksCount);
    }

    public void Cancel() {
        gm.playersList.Clear();
        // Destroy is deferred to the end of the frame, so childCount stays fixed and the loop
        // reaches every slot by index.
        for(int i = 0; i < panel.transform.childCount; i++) { 
            Destroy(panel.transform.GetChild(i).gameObject);
        }
        panel.SetActive(false);
        numberOfReadyPlayers = 0;
        cancelBtn.SetActive(false);
        playBtn.SetActive(false);
        okBtn.SetActive(true);
    }

    /// <summary>
    /// Hides play first so it can't be pressed a second time.
    /// </summary>
    public void StartGameScene() {
        playBtn.SetActive(false);
        gm.LoadGameScene();
    }

    public void BackToMenu() {
        gm.LoadMenuScene();
    }
}
