/*
 * Keeps one persistent manager that holds the game state, the player list and the chosen map
 * prefab, and drives scene loads. Callers reach it through getInstance. A map is chosen first
 * (LoadMap, LoadMapSingle, LoadMapMulti, or LoadMapsMP followed by SetMapMP), then the game scene
 * is loaded, and AddMapToLevel instantiates that prefab. The prefab is renamed "Map", so its
 * instance is named "Map(Clone)". The static sprite arrays are filled in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;

/*
 * GameManager - Manage game as singleton 
 */
public class GameManager : MonoBehaviour {

    /// <summary>
    /// The explicit values keep each state's integer fixed if members are reordered.
    /// </summary>
    public enum GameState
    {
        MainMenu = 0,
        SelectTank = 1,
        Single = 2,
        Game = 3,
        Online = 4
    };

    public List<Player> playersList;

    public static Sprite[] selectNumbers;
    public static Sprite[] ammoImages;
    public static Sprite[] ammoNumbers;
	public GameObject[] maps;
	private GameObject map;
	public GameObject FAN;
	private static GameManager instance = null;
    public int spawnPointscount = 4;

	protected GameManager() {}

    /// <summary>
    /// Returns the cached instance, or else the first GameManager found in loaded scenes. If there
    /// is none, it creates one on a new object marked DontDestroyOnLoad, so it survives scene
    /// loads.
    /// </summary>
    public static GameManager getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;

                if (instance == null)
                {
                    GameObject go = new GameObject("GameManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<GameManager>();
                }
            }
			return instance;
		}

        private set { }
    }

    public GameState gameState { get; private set; }

    public void SetGameState(GameState gameState)
    {
        this.gameState = gameState;
    }

    public int playersCount {get;set;}

	// Use this for initialization
	void Awake () {
        ammoImages = Resources.LoadAll<Sprite>("ammo_images/");
        ammoNumbers = Resources.LoadAll<Sprite>("number_of_bullets/font_number_of_bullets");
        selectNumbers = Resources.LoadAll<Sprite>("number_of_bullets/Mission_Selection_Numbers");
	}

    void Start()
    {
    }
	
	// Update is called once per frame
	void Update () {
	}
    
    public void LoadMenuScene(){
        SetGameState(GameState.MainMenu);
        Application.LoadLevel("Menu");
    }

	public void LoadMap(){
        // The folder is picked by Player.tanksCount. Random.Range with ints excludes the upper
        // bound, so rnd runs from 0 to maps.Length-1 and the folder needs at least one prefab.
        maps = Resources.LoadAll<GameObject>("maps/"+Player.tanksCount+"/");
        int rnd = Random.Range(0, maps.Length);
        map = maps[rnd];
		map.name = "Map";
	}

    public void LoadMapSingle(int map)
    {
        // map is zero-based while asset names start at 1: map 0 with 4 tanks loads
        // "maps/4/map_4_1".
        string path = "maps/"+Player.tanksCount+"/map_"+Player.tanksCount+"_"+(map+1);
        this.map = Resources.Load(path, typeof(GameObject)) as GameObject;
        this.map.name = "Map";
    }

    public void LoadMapMulti()
    {
        int tCount = 0;
        // Uses the larger of player and tank counts, or either when they are equal.
        if (this.playersCount > Player.tanksCount)
        {
            tCount = this.playersCount;
        }
        else if (this.playersCount < Player.tanksCount)
        {
            tCount = Player.tanksCount;
        }
        else
        {
            tCount = this.playersCount;
        }
        maps = Resources.LoadAll<GameObject>("maps/"+tCount+"/");
        int rnd = Random.Range(0, maps.Length);
        map = maps[rnd];
        Resources.UnloadUnusedAssets();
        map.name = "Map";

    }

    public void LoadMapsMP()
    {
        maps = Resources.LoadAll<GameObject>("maps/" + Player.tanksCount+"/");
        
    }

    /// <summary>
    /// lvl indexes the array filled by LoadMapsMP, so that must run first.
    /// </summary>
    public void SetMapMP(int lvl)
    {
        map = maps[lvl];
        map.name = "Map";

    }

	public void LoadGameScene(){
        LoadMapMulti();
        SetGameState(GameState.Game);
		Application.LoadLevel("test");
	}

    public void LoadGameSceneSingle(int map)
    {
        LoadMapSingle(map);
        SetGameState(GameState.Single);
        Application.LoadLevel("test");
    }

    /// <summary>
    /// This picks no map itself, so SetMapMP must already have chosen one before AddMapToLevel
    /// runs.
    /// </summary>
    public void LoadGameSceneMP()
    {
        SetGameState(GameState.Online);
        Application.LoadLevel("test");
        GameObject.Find("MenuUI").GetComponent<MainMenu>().hideLoadingPanel();

    }

	public void AddMapToLevel(){
		Instantiate (map);
	}

    public void AddPlayersToList(int pCount, int tCount)
    {
        // Replaces any earlier list and sets the static tank count that the map loaders use as a
        // folder name.
        playersList = new List<Player>();
        this.playersCount = pCount;
        Player.tanksCount = tCount;
        for (int i = 0; i < this.playersCount; i++)
        {
            Player p = new Player();
            playersList.Add(p);
        }
        Debug.LogError("Created: "+playersList.Count+" players");
    }
}
