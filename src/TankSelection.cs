using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TankSelection : MonoBehaviour {	//script for the choose tank model q& color menu

	/// <summary>
	/// Outer index is the barrel style from WhichBarrel (0-3), inner index is the colour, so every
	/// barrel sheet must hold at least as many sprites as there are colour buttons.
	/// </summary>
	List<Sprite[]> barrels = new List<Sprite[]>();	//contains the tank barrels with colors
	/// <summary>
	/// Outer index is the colour and only sprite 0 of each sheet is used, so the seven sheets must
	/// line up with the colour buttons in order.
	/// </summary>
	List<Sprite[]> plates = new List<Sprite[]>();	//contains the tank plates with colors
	GameObject[] tankModels;						//contains all tanks models GameObjects
	GameObject[] tankPrefabs;						//contains all tanks models prefabs

	/// <summary>
	/// Indexed by tank model and must be at least as long as tankModels. 1 means available and 0
	/// means it is shown as a black silhouette.
	/// </summary>
	int[] tanks;									//an array that holds value to which tanks are available
	Button[] colorBtns;								//colors buttons
	/// <summary>
	/// Same length and order as colorBtns. A colour turns false once a player applies it and true
	/// again when that player cancels.
	/// </summary>
	bool[] activeColor;								//an array that stores which colors are available
	GameObject canvas;								//refernce to this canvas (TankModelChooseMenu canvas)
	GameObject mainCanvas;								//reference to the main canvas (Main canvas)
	GameObject panel;								//reference to the players panel canvas (Main-Panel)
	Button OkButton;								//reference to the ok button (yep that works)
	int chosenTank, chosenColor;					//last chosen tank & color

	GameManager gm;									//reference to the gm
	int player;										//the current player

	void Awake(){
		
		gm = GameManager.getInstance;										//get reference to GameManager

		tanks = PlayerPrefsX.GetIntArray("tank");							//loads the availability of each tank model
		
		canvas = GameObject.Find("ChooseTankMenu");							//gets reference to this canvas
		mainCanvas = GameObject.Find("Main");									//gets reference to the main canvas
		panel = mainCanvas.transform.Find("Panel").gameObject;					//gets reference to the players panel canvas (Main-Panel)
		tankModels = Resources.LoadAll<GameObject>("tankModels/tankModels/");			//load all the tank models GameObjects
		tankPrefabs = new GameObject[tankModels.Length];									//initialize the new GameObjects array
		// The button order from GetComponentsInChildren is the colour index used everywhere else,
		// so reordering the buttons changes which sprites each one shows.
		colorBtns = canvas.transform.FindChild("ColorSelect").GetComponentsInChildren<Button>();		//contains all the coloros buttons
		activeColor = new bool[colorBtns.Length];															//sets the arrays size acording to the colors buttons
		OkButton = GameObject.Find("OkButton").GetComponent<Button>();										//gets reference to the Ok Button

		for (int i = 0; i < activeColor.Length; i++) {			//sets all activeColor to true
			activeColor[i] = true;
		}

		// The new Sprite[7] is only a placeholder that LoadAll replaces at once. The count of 4
		// has to cover every value WhichBarrel can return.
		for (int i = 0; i < 4; i++) {							//initializes the barrels List
			barrels.Add (new Sprite[7]);						
			barrels[i] = Resources.LoadAll<Sprite> ("tankModels/barrels/tanks_barrel_"+(i+1));
		}

		// The count of 7 has to cover every colour index a button can produce.
		for (int i = 0; i < 7; i++) {							//initializes the plates List
			plates.Add (new Sprite[12]);
			plates[i] = Resources.LoadAll<Sprite> ("tankModels/plates/plates"+(i+1));
		}

	}

	void Start () {
	
		// Runs in Start instead of Awake so the prefabs are created only after every Awake,
		// including the one that loads the sprite lists, has finished.
		initateTankPrefabs ();
		addColorsListener ();
	
	}

	void Update () {
	
	}

	void OnEnable(){

	}

	void initateTankPrefabs(){								//initializes the tankPrefabs
		
		for (int i = 0; i < tankModels.Length; i++) {												//instantiate every tank GameObject
			tankPrefabs[i] = Instantiate (tankModels[i]);
			tankPrefabs[i].transform.SetParent (canvas.transform, false);
			tankPrefabs[i].SetActive (false);
			// A model with no entry in tanks throws here, so the saved array needs a slot for
			// every model in the folder.
			if (tanks[i] == 0) {																	//if not available, set as silhouette
				for (int j = 0; j < 3; j++) {
					tankPrefabs[i].transform.GetChild (j).GetComponent<Image> ().color = Color.black;
				}
			}
		}

		// The preview always opens on model 0, which works because chosenTank starts at 0.
		tankPrefabs [0].SetActive (true);															//reset the first tank to active (image shown)
		tankPrefabs [chosenTank].transform.FindChild ("Plate").GetComponent<Image> ().sprite = plates [chosenColor] [0];
		tankPrefabs [chosenTank].transform.FindChild ("Barrel").GetComponent<Image> ().sprite = barrels [WhichBarrel()] [chosenColor];
	}

	void addColorsListener(){								//adds listeners for the colors buttons.
															//this is purely for changing the image shown
		for (int i = 0; i < colorBtns.Length; i++) {
			// A fresh local per pass, so each listener holds its own index rather than sharing the
			// loop variable.
			int btnIndex = i;
			colorBtns [i].onClick.AddListener (delegate {								//chng barrel and plate images
				tankPrefabs [chosenTank].transform.FindChild ("Plate").GetComponent<Image> ().sprite = plates [btnIndex] [0];
				tankPrefabs [chosenTank].transform.FindChild ("Barrel").GetComponent<Image> ().sprite = barrels [WhichBarrel()] [btnIndex];
				chosenColor = btnIndex;																	//store the last chosen color
			});
		}

	}

	/// <summary>
	/// If every colour is taken, chosenColor stays on its previous value and the preview shows a
	/// colour that is already in use.
	/// </summary>
	public void SetAvailableColor(){					//go through activeColor and look for the first available color.
		for (int i = 0; i < colorBtns.Length; i++) {
			if (activeColor [i]) {
				chosenColor = i;						//set the chosenColor
				break;
			}
		}																								//update images
		tankPrefabs [chosenTank].transform.FindChild ("Plate").GetComponent<Image> ().sprite = plates [chosenColor] [0];
		tankPrefabs [chosenTank].transform.FindChild ("Barrel").GetComponent<Image> ().sprite = barrels [WhichBarrel()] [chosenColor];
	}

	/// <summary>
	/// The model index maps to a barrel style, for example model 2 uses barrels[3]. Any model index
	/// above 4 falls back to style 0.
	/// </summary>
	public int WhichBarrel(){							//returns int depending on tank model. 
														//made dumb to be hard for users to hack
		int barrelPos = 0;
		switch (chosenTank) {
			case 0: 		 				
				barrelPos=1;     
				break;
			case 1:
				barrelPos=0;
				break;
			case 2:
				barrelPos=3;
				break;
			case 3:
				barrelPos=0;
				break;
			case 4:
				barrelPos=2;
				break;
		}
		return barrelPos;
	}

	void CanChooseModel(int model){						//checks if the player can choose the selected model
		tankPrefabs [chosenTank].transform.FindChild ("Plate").GetComponent<Image> ().sprite = plates [chosenColor] [0];			//updates the image of the model
		tankPrefabs [chosenTank].transform.FindChild ("Barrel").GetComponent<Image> ().sprite = barrels [WhichBarrel()] [chosenColor];
		// Only enables or disables OK. The preview image still changes for locked models.
		if (tanks [model] == 1)																//if available, unlocks the OK button
			OkButton.interactable = true;
		else																				//if not, disable the OK button
			OkButton.interactable = false;
	}

	public void ArrowRight(){						//on clicking the right arrow button, change tank shown
		if (chosenTank == tankModels.Length - 1) {					//if it's the last tank, set the first to be shown
			tankPrefabs [chosenTank].SetActive (false);
			chosenTank = 0;
			tankPrefabs [chosenTank].SetActive (true);
		} else {									//else, set the next tank to be shown
			tankPrefabs [chosenTank].SetActive (false);
			chosenTank += 1;
			tankPrefabs [chosenTank].SetActive (true);
		}
		CanChooseModel (chosenTank);				//check if can be chosen
	}

	public void ArrowLeft(){						//on clicking the left arrow button, change tank shown
		if (chosenTank == 0) {						//if it's the first tank, set the last to be shown
			tankPrefabs [chosenTank].SetActive (false);
			// This uses tankPrefabs.Length while ArrowRight uses tankModels.Length. They are equal
			// because the prefab array is sized from the models in Awake.
			chosenTank = tankPrefabs.Length - 1;
			tankPrefabs [chosenTank].SetActive (true);
		} else {									//else, set the previous tank to be shown
			tankPrefabs [chosenTank].SetActive (false);
			chosenTank -= 1;
			tankPrefabs [chosenTank].SetActive (true);
		}
		CanChooseModel (chosenTank);				//check if can be chosen

	}

	public void Apply(){								//applys the chosen tank and color
		
		player = PlayerSelection.player;				//gets which player is choosing the tank

		gm.playersList [player].chosenTankModel = chosenTank;		//stores the chosen tank & color
		gm.playersList [player].chosenColor = chosenColor;
		
		// Clones the preview object, including whatever sprites it has at this moment. The sprites
		// are set again just below so the clone shows the chosen colour.
		GameObject newTankPrefab = Instantiate (tankPrefabs [chosenTank], panel.transform.GetChild (player).FindChild ("Button").position, Quaternion.identity)
																			as GameObject;									//instantiate the new tank GameObject
		newTankPrefab.transform.FindChild("Plate").GetComponent<Image>().sprite = plates [chosenColor] [0];						//updates images
		newTankPrefab.transform.FindChild("Barrel").GetComponent<Image>().sprite = barrels [WhichBarrel()] [chosenColor];
		tankPrefabs [chosenTank].transform.FindChild ("Plate").GetComponent<Image> ().sprite = plates [chosenColor] [0];		//updates the background tank images
		tankPrefabs [chosenTank].transform.FindChild ("Barrel").GetComponent<Image> ().sprite = barrels [WhichBarrel()] [chosenColor];
		
		gameObject.GetComponent<Canvas> ().enabled = false;		//switch between canvases
		mainCanvas.GetComponent<Canvas> ().enabled = true;

		// worldPositionStays is false here, so the world position is set again after the scale
		// change.
		newTankPrefab.transform.SetParent (panel.transform.GetChild (player), false);									//instantiate the tank as a child of the relavant player panel

		newTankPrefab.transform.localScale = new Vector3 (0.018f, 0.018f, 1);								
		float textPosition = panel.transform.GetChild (player).FindChild ("Text").position.y;
		float playerXBtn = panel.transform.GetChild (player).FindChild ("Button").position.x;			//sets its position
		newTankPrefab.transform.position = new Vector3(playerXBtn,textPosition,newTankPrefab.transform.position.z);
	
		panel.transform.GetChild (player).FindChild ("Button").gameObject.SetActive (false);						//disable the relevant choose tank button
		panel.transform.GetChild (player).FindChild ("CancelModel").gameObject.SetActive (true);					//unlock the cancel tank button										
		
		// The cancel listener runs later, after player may have changed for another panel, so it
		// captures its own copy of the index.
		int p = player;																										//sets up a listener for the cancel tank button

		// Removes the old listener first so each apply leaves exactly one cancel handler, and a
		// single cancel does not decrement the ready count more than once.
		panel.transform.GetChild (player).FindChild ("CancelModel").GetComponent<Button>().onClick.RemoveAllListeners ();
		panel.transform.GetChild (player).FindChild ("CancelModel").GetComponent<Button> ().onClick.AddListener (delegate {

			// Assumes the applied tank is still the last child of the player's panel, since
			// SetParent appends it at the end.
			Destroy(panel.transform.GetChild (p).GetChild(panel.transform.GetChild (p).childCount - 1).gameObject);			//destroy the created tank
			panel.transform.GetChild (p).FindChild ("Button").gameObject.SetActive (true);							//unlock the choose tank button
			mainCanvas.GetComponent<PlayerSelection>().DecRdyPlayers();															//updates number of unready players
			panel.transform.GetChild (p).FindChild ("CancelModel").gameObject.SetActive (false);						//lock the cancel tank button
			// Reads the colour from the player record when the button is clicked, so it frees
			// whatever colour is stored for that player at that moment.
			colorBtns[gm.playersList[p].chosenColor].interactable = true;								//enables the current color selection
			activeColor [gm.playersList [p].chosenColor] = true;																//sets the availability of the color to true

			SetAvailableColor();																								//updates the preview tank image
		});

		mainCanvas.GetComponent<PlayerSelection>().IncRdyPlayers();															//updates number of  ready players
		// The colour is locked only after the player record has stored it, and then the preview
		// moves on to the next free colour.
		colorBtns [chosenColor].interactable = false;												//disables the current used color selection
		activeColor [chosenColor] = false;																					//sets the availability of the color to false
		SetAvailableColor ();																								//updates the preview tank image

	}

	public void Back(){																										//cancel button code, applies when "X" is clicked
		
		gameObject.GetComponent<Canvas> ().enabled = false;					//switches from this canvas to the player selection canvas
		mainCanvas.GetComponent<Canvas> ().enabled = true;

	}

	public void ClearColors(){								//for debug purposes, resets the colors availability
		for (int i = 0; i < activeColor.Length; i++) {
			activeColor [i] = true;								//sets all to availble
			colorBtns [i].interactable = true;
			// Called on every pass, so the preview ends up on colour 0 once the loop is done.
			SetAvailableColor ();
		}
	}

}
