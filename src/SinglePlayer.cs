/*
 * Drives a single-player setup screen where the player picks a tank count between MIN and MAX, a
 * map from the sprites loaded for that count, a tank model and a colour, then starts the game.
 * Awake caches child UI objects and loads the barrel and plate sprite sets. Start shows the first
 * count and map and wires the colour buttons. InitateTankPrefabs is public and sets chosenTank,
 * and it must run before the tank arrows are used, because it parents MainMenu.tankPrefabs under
 * the preview. Each change of tank or colour re-skins the visible prefab from plates and barrels,
 * and StartSingleGame hands the choices to GameManager.
 */
using CnControls;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

public class SinglePlayer : MonoBehaviour
{

    /// <summary>
    /// Bounds for the tank count. The count also names the maps_screen resource folder, so folders
    /// 2 to 4 supply the maps.
    /// </summary>
    const int MIN = 2;
    const int MAX = 4;

    GameManager gm;

    public MainMenu mm;
    Image number;
    /// <summary>
    /// Current tank count, kept within MIN..MAX by the arrows and used as the index into
    /// GameManager.selectNumbers.
    /// </summary>
    int tanks;
    GameObject panel;
    Button[] colors;
    GameObject modelBack;
    Image map;
    Sprite[] maps;
    /// <summary>
    /// Index into maps. It resets to 0 whenever maps is reloaded and is passed to
    /// LoadGameSceneSingle.
    /// </summary>
    int mapNumber;
    Button play;


    /// <summary>
    /// Index into MainMenu.tankPrefabs of the model on show. InitateTankPrefabs sets it to 0 and
    /// the tank arrows wrap it at both ends.
    /// </summary>
    int chosenTank;
    /// <summary>
    /// Colour index set by the colour buttons, starting at 0. It picks the plate set and also the
    /// barrel sprite within a barrel set.
    /// </summary>
    int chosenColor;

    /// <summary>
    /// barrels[b][c] is the barrel sprite for barrel style b (from WhichBarrel) in colour c, and
    /// plates[c][0] is the plate for colour c.
    /// </summary>
    List<Sprite[]> barrels = new List<Sprite[]>();
    List<Sprite[]> plates = new List<Sprite[]>();

    private void Awake()
    {
        gm = GameManager.getInstance;

        number = transform.FindChild("Number").GetComponent<Image>();
        panel = transform.FindChild("Colors").gameObject;
        modelBack = transform.FindChild("Backgrn").gameObject;
        map = transform.FindChild("Map").GetChild(0).GetComponent<Image>();
        // Matches the starting count MIN, so Start can show maps[0] before SetMap has ever run.
        maps = Resources.LoadAll<Sprite>("maps_screen/" + MIN);
        play = transform.FindChild("Play").GetComponent<Button>();

		// Four barrel styles, one resource folder each, numbered from 1; each slot holds what
		// LoadAll returns for that folder.
		for (int i = 0; i < 4; i++)
		{
			barrels.Add(new Sprite[7]);
			barrels[i] = Resources.LoadAll<Sprite>("tankModels/barrels/tanks_barrel_" + (i + 1));
		}

		// Seven colours with one plate folder each, the same seven colours that AvailableColor
		// scans.
		for (int i = 0; i < 7; i++)
		{
			plates.Add(new Sprite[12]);
			plates[i] = Resources.LoadAll<Sprite>("tankModels/plates/plates" + (i+1));
		}
	}

    // Use this for initialization
    void Start () {
        tanks = MIN;
        number.sprite = GameManager.selectNumbers[tanks];
        InitateColorsBtns();
        map.sprite = maps[0];
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private void InitateColorsBtns()
    {
        // Each child button gets one listener, and the button's order among the panel's children
        // is its colour index.
        colors = panel.GetComponentsInChildren<Button>();

        for (int i=0;i<colors.Length;i++)
        {
            // i is copied for the lambda: a for-loop variable is shared by all closures, so
            // capturing i would give every button the value colors.Length.
            int j = i;
            // Only the model now on show is re-skinned; the tank arrows apply the colour to other
            // prefabs when they show them.
            colors[i].onClick.AddListener(() => {
                chosenColor = j;
                MainMenu.tankPrefabs[chosenTank].transform.FindChild("Plate").GetComponent<Image>().sprite = plates[chosenColor][0];
                MainMenu.tankPrefabs[chosenTank].transform.FindChild("Barrel").GetComponent<Image>().sprite = barrels[WhichBarrel()][chosenColor];
            });
        }
    }

    public void InitateTankPrefabs()
    {
        for (int i = 0; i < MainMenu.tankModels.Length; i++)
        {
            // worldPositionStays false keeps the prefab's local layout under the preview; the
            // position is then set in world space just above the preview's centre.
            MainMenu.tankPrefabs[i].transform.SetParent(modelBack.transform, false);
            MainMenu.tankPrefabs[i].transform.localScale = new Vector3(0.065f, 0.065f, 1);
            MainMenu.tankPrefabs[i].transform.position = modelBack.transform.position + new Vector3(0, 0.65f, 0);
            MainMenu.tankPrefabs[i].SetActive(false);
            // A model whose MainMenu.tanks entry is 0 has its first three child images tinted
            // black.
            if (MainMenu.tanks[i] == 0)
            {
                for (int j = 0; j < 3; j++)
                {
                    MainMenu.tankPrefabs[i].transform.GetChild(j).GetComponent<Image>().color = Color.black;
                }
            }
        }

        // Only model 0 stays visible, matching chosenTank = 0.
        MainMenu.tankPrefabs[0].SetActive(true);
        modelBack.GetComponent<Image>().sprite = mm.tankModelNotDissabled;
        chosenTank = 0;
    }

    public void StartSingleGame()
    {
        mm.showLoadingPanel();
        // Player 0 gets the chosen model and colour. Player 1 only gets a colour, which
        // AvailableColor keeps different from player 0's.
        gm.AddPlayersToList(2, tanks);
        gm.playersList[0].chosenTankModel = chosenTank;
        gm.playersList[0].chosenColor = chosenColor;
        gm.playersList[1].chosenColor = AvailableColor();
        gm.LoadGameSceneSingle(mapNumber);
    }

    /// <summary>
    /// Returns the lowest colour in 0..6 other than chosenColor: 0, unless the player chose 0, in
    /// which case 1.
    /// </summary>
    int AvailableColor()
    {
        int color = 0;
        for (int i = 0; i < 7; i++)
        {
            if (i != chosenColor)
            {
                color = i;
                break;
            }
        }
        return color;
    }

    /// <summary>
    /// Raises the count up to MAX, updates the number image and reloads the maps for the new count;
    /// at MAX it does nothing.
    /// </summary>
    public void ArrowRight()
    {
        if (tanks < MAX)
        {
            tanks++;
            number.sprite = GameManager.selectNumbers[tanks];
            SetMap();
        }
    }

    public void ArrowLeft()
    {
        if (tanks > MIN)
        {
            tanks--;
            number.sprite = GameManager.selectNumbers[tanks];
            SetMap();
        }
    }

    /// <summary>
    /// A MainMenu.tanks value of 1 shows the enabled preview and an interactable Play on white. Any
    /// other value shows the disabled preview and greys out and blocks Play, so that model cannot
    /// be started.
    /// </summary>
    void SetTankModelBackGround(int model)
    {
        if (MainMenu.tanks[model] == 1)
        {
            modelBack.GetComponent<Image>().sprite = mm.tankModelNotDissabled;
            play.interactable = true;
            play.GetComponentInParent<Image>().color = Color.white;
        }
        else
        {
            modelBack.GetComponent<Image>().sprite = mm.tankModelDissabled;
            play.interactable = false;
            play.GetComponentInParent<Image>().color = Color.gray;
        }
    }

    public void ArrowRightTank()
    {
        // Steps right and wraps from the last model to 0; with 5 models, 4 goes to 0. The newly
        // shown model is then re-skinned with the current colour, since colour clicks only touched
        // the previous one.
        if (chosenTank == MainMenu.tankModels.Length - 1)
        {
            MainMenu.tankPrefabs[chosenTank].SetActive(false);
            chosenTank = 0;
            MainMenu.tankPrefabs[chosenTank].SetActive(true);
        }

        else
        {
            MainMenu.tankPrefabs[chosenTank].SetActive(false);
            chosenTank++;
            MainMenu.tankPrefabs[chosenTank].SetActive(true);
        }
        MainMenu.tankPrefabs[chosenTank].transform.FindChild("Plate").GetComponent<Image>().sprite = plates[chosenColor][0];
        MainMenu.tankPrefabs[chosenTank].transform.FindChild("Barrel").GetComponent<Image>().sprite = barrels[WhichBarrel()][chosenColor];
        SetTankModelBackGround(chosenTank);
    }

    public void ArrowLeftTank()
    {
        // Steps left and wraps from 0 to the last prefab.
        if (chosenTank == 0)
        {
            MainMenu.tankPrefabs[chosenTank].SetActive(false);
            chosenTank = MainMenu.tankPrefabs.Length - 1;
            MainMenu.tankPrefabs[chosenTank].SetActive(true);
        }
        else
        {
            MainMenu.tankPrefabs[chosenTank].SetActive(false);
            chosenTank--;
            MainMenu.tankPrefabs[chosenTank].SetActive(true);
        }
        MainMenu.tankPrefabs[chosenTank].transform.FindChild("Plate").GetComponent<Image>().sprite = plates[chosenColor][0];
        MainMenu.tankPrefabs[chosenTank].transform.FindChild("Barrel").GetComponent<Image>().sprite = barrels[WhichBarrel()][chosenColor];
        SetTankModelBackGround(chosenTank);
    }

    void SetMap()
    {
        // Loads the folder named by the current count (count 3 loads maps_screen/3) and shows its
        // first map.
        maps = Resources.LoadAll<Sprite>("maps_screen/" + tanks);
        mapNumber = 0;
        map.sprite = maps[mapNumber];
    }

    public void MapRight()
    {
        // The map arrows stop at the ends of maps instead of wrapping.
        if (mapNumber < maps.Length - 1)
        {
            mapNumber++;
            map.sprite = maps[mapNumber];
        }
    }

    public void MapLeft()
    {
        if (mapNumber > 0)
        {
            mapNumber--;
            map.sprite = maps[mapNumber];
        }
    }

    /// <summary>
    /// Maps the tank model to a barrel style index into barrels: 0→1, 1→0, 2→3, 3→0, 4→2. Any other
    /// model falls back to 0.
    /// </summary>
    int WhichBarrel()
    {
        int barrel = 0;

        switch (chosenTank)
		{
			case 0: barrel = 1; break;
			case 1: barrel = 0; break;
            case 2: barrel = 3; break;
            case 3: barrel = 0; break;
            case 4: barrel = 2; break;
        }
        return barrel;
    }
}
