/*
 * Runs the armory shop screen. The static weapons array holds each weapon's stock and is saved
 * through PlayerPrefsX under "weapons". Start runs four steps in order: set default arrays, merge
 * them with saved stock, build one button per weapon, then hide the purchase panel so count starts
 * at MIN. Clicking a button records whichWeapon and whichButton and opens the panel. The arrows
 * pick a quantity, and BuyWeapon spends coins, adds the stock, saves it and redraws that button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class Armory : MonoBehaviour {

    /// <summary>
    /// Quantity range for one purchase; count also indexes GameManager.selectNumbers, so sprites
    /// for 1 through 9 are needed.
    /// </summary>
    private const int MIN = 1,
                      MAX = 9;

    private GameManager gm;
    public GameObject rankPanel;
    public GameObject button;
    public Sprite locked;

    private Canvas armory,
                   menu;
    private GameObject panel,
                       weaponPanel;
    private CanvasGroup cg;

    private Text mainText,
                 textBuy;

    private Image toBuy,
                  usage;

    private Sprite[] usageWeapon;


    //Weapond lefted - -1 and +99 values for locked and inf numbers
    public static int[] weapons,
                 weaponsForSpawn;
    /// <summary>
    /// Coin price per unit, indexed like weapons; index 0 costs 0.
    /// </summary>
    private int[] costs;
    private int whichWeapon;
    private GameObject whichButton;
    private Animator animator;
    
    /// <summary>
    /// count is the quantity chosen in the weapon panel and is reset to MIN whenever the panel
    /// hides.
    /// </summary>
    private int count,
                totalCost;



    void Awake()
    {
        gm = GameManager.getInstance;
        // These sprites are indexed by weapon index in the click handler, so there must be one for
        // every weapon.
        usageWeapon = Resources.LoadAll<Sprite>("Armory/");
        usage = GameObject.Find("Usage").GetComponent<Image>();

        menu = GameObject.Find("MenuUI").GetComponent<Canvas>();
        armory = GetComponentInParent<Canvas>();
        panel = armory.transform.GetChild(0).gameObject;
        mainText = transform.GetChild(2).GetComponent<Text>();
        weaponPanel = transform.FindChild("Weapon").gameObject;
        cg = weaponPanel.GetComponent<CanvasGroup>();
        toBuy = weaponPanel.transform.FindChild("Number").GetComponent<Image>();
        textBuy = weaponPanel.transform.FindChild("Text").GetComponent<Text>();
        animator = transform.FindChild("Coin").GetComponent<Animator>();
    }

    void Start()
    {
        InitalizeArrays();
        IntializeWeaponArrays();
        InitalizePanelButtons();
        HideWeaponPanel();
        
    }

    void Update () {
	  
	}

    private void InitalizeArrays()
    {
        // Default stock per weapon, where 99 is unlimited and -1 is locked; IntializeWeaponArrays
        // replaces these with saved stock.
        costs = new int[] { 0, 1, 2, 2, 4, 4, 4,3,2,2,2,3,4,5 };
        weapons = new int[] { 99, 5, 3, 3, 3, 3, 3,3,2,2,1,1,2,1 };

        // Runs before UpdateWeapons clears "1stime", so the starting coins are given on the first
        // launch only.
        if (PlayerPrefsX.GetBool("1stime", true))
        {
            ScoreManager.SetCoins(20);
        }
        
    }

    private void IntializeWeaponArrays()
    {
        // A stored length that differs from the defaults (0 when none is stored) means a first
        // launch or a changed weapon list, so the saved array is created or extended before it is
        // read back.
        if(weapons.Length 
            != PlayerPrefs.GetInt("weaponsLength",0))
        {
            UpdateWeapons();
            Debug.Log("Weapons UPDATE !");
        }
      
        weapons = PlayerPrefsX.GetIntArray("weapons");
       
        List<int> temp = new List<int>();

        for (int i = 0;i<weapons.Length;i++)
        {
            // Only stock from 0 to 98 counts, which leaves out locked (-1) and unlimited (99)
            // weapons; saved stock {99, 5, -1, 0} gives weaponsForSpawn {1, 3}.
            if ( weapons[i] > -1 && weapons[i] < 99)
            {
                temp.Add(i);
               
            }
        }

        weaponsForSpawn = temp.ToArray();
    }

    private void UpdateWeapons()
    {
        if(PlayerPrefsX.GetBool("1stime",true) == true)
        {
            PlayerPrefsX.SetIntArray("weapons", weapons);
            PlayerPrefsX.SetBool("1stime", false);
        }else
        {
            // Saved counts keep their slots and only new trailing slots get defaults: 12 saved
            // entries against 14 defaults give slots 12 and 13 the values 2 and 1.
            int[] temp = PlayerPrefsX.GetIntArray("weapons");
            int[] newWeapons = new int[weapons.Length];

            Debug.Log("Weapons: " + newWeapons.Length + temp.Length);

            temp.CopyTo(newWeapons, 0);

            // New weapons start with their default stock.
            for (int i = temp.Length; i < newWeapons.Length; i++)
                newWeapons[i] = weapons[i];

            PlayerPrefsX.SetIntArray("weapons", newWeapons);
        }
       

        // Stored so later launches skip the merge until the default array length changes.
        PlayerPrefs.SetInt("weaponsLength", weapons.Length);
        
        
    }

    private void InitalizePanelButtons()
    {
        UpdateCoinsTxt();
        for (int i = 0; i < weapons.Length; i++)
        {
            // Per-iteration copy for the listener, because a for-loop variable is shared by all
            // closures and would leave every button with the final index.
            int ii = i;
            GameObject btn = Instantiate(button);
            btn.transform.FindChild("weapon").GetComponent<Image>().sprite = GameManager.ammoImages[i];

            btn.GetComponent<Button>().onClick.AddListener(delegate 
            {
                whichWeapon = ii;
                whichButton = btn;
                ShowWeaponPanel();
                usage.sprite = usageWeapon[whichWeapon];
                GameObject.Find("AudioManager").GetComponent<AudioManager>().PlayChooseWeapon();
            });

            btn.transform.SetParent(panel.transform, false);
            setNumberOfAmmo(btn, i);
        }
    }
    private void SetUsageForButton()
    {
        usage.sprite = usageWeapon[whichWeapon];
    }

    private void setNumberOfAmmo(GameObject go, int weapon)
    {
        if (weapons[weapon] == -1)
        {
            go.GetComponent<Button>().interactable = false;
            return;
        }

        go.GetComponent<Button>().enabled = true;

        Image num = go.transform.FindChild("number1").GetComponent<Image>();
        Image num2 = go.transform.FindChild("number2").GetComponent<Image>();

        // Stock is drawn as two digit sprites with a leading zero, so 7 shows as 0 and 7 and 12
        // shows as 1 and 2.
        if (weapons[weapon] < 99 && weapons[weapon] >= 0)
        {
            char[] AmmoString = weapons[weapon].ToString().ToCharArray();
            num.enabled = true;
            num2.enabled = true;
            go.transform.FindChild("cross").GetComponent<Image>().enabled = true;
            if (AmmoString.Length > 1)
            {

                num.sprite = GameManager.ammoNumbers[int.Parse(AmmoString[0].ToString())];
                num2.sprite = GameManager.ammoNumbers[int.Parse(AmmoString[1].ToString())];
            }
            else
            {
                num.sprite = GameManager.ammoNumbers[0];
                num2.sprite = GameManager.ammoNumbers[int.Parse(AmmoString[0].ToString())];
            }

        }
        // Unlimited weapons show the infinity image instead of digits.
        if (weapons[weapon] == 99)
        {
            go.transform.FindChild("inf").GetComponent<Image>().enabled = true;

        }




    }

    private void UpdateWeaponButton()
    {
        // count still holds the purchased quantity here because HideWeaponPanel resets it only
        // after this runs.
        weapons[whichWeapon] += count;
        PlayerPrefsX.SetIntArray("weapons", weapons);
        setNumberOfAmmo(whichButton, whichWeapon);
        UpdateCoinsTxt();
    }

    public void UpdateCoinsTxt()
    {
        mainText.text = "x " + ScoreManager.GetCoins();
    }

  
    //------ WEAPON PANEL -------
    
    public void ArrowRight()
    {
        if(count < MAX)
        {
            count++;
            toBuy.sprite = GameManager.selectNumbers[count];
            // Price text is unit cost times quantity: weapon 4 costs 4, so stepping from 2 to 3
            // shows "x 12".
            textBuy.text = "x " + costs[whichWeapon] * count;
        }
    }
    
    public void ArrowLeft()
    {
        if (count > MIN)
        {
            count--;
            toBuy.sprite = GameManager.selectNumbers[count];
            textBuy.text = "x " + costs[whichWeapon] * count;
        }
    }

    public void BuyWeapon()
    {
        int temp = ScoreManager.GetCoins();
        // With too few coins, or a stock that would reach 99 (unlimited), nothing happens and the
        // panel stays open.
        if (costs[whichWeapon] * count <= temp && weapons[whichWeapon] + count < 99)
        {
            // Passes the price as a negative amount; three units of weapon 5 pass -12.
            ScoreManager.SetCoins(- ( costs[whichWeapon]*count ) );
            animator.SetTrigger("coin");
            UpdateWeaponButton();
            Analytics.CustomEvent("Armory", new Dictionary<string, object>
            {
                { "Buy Weapon: " + GameManager.ammoImages[whichWeapon].name, count }
            });
            HideWeaponPanel(); 
            return;
        }
        
    } 

    public void Enable()
    {
        menu.enabled = false;
        armory.enabled = true;
        
    }

    public void Disable()
    {
        menu.enabled = true;
        armory.enabled = false;
    }

    void ShowWeaponPanel()
    {
        // Unlimited weapons can't be bought, so the panel opens with Buy and both arrows disabled
        // until HideWeaponPanel re-enables them.
        if(weapons[whichWeapon] == 99)
        {
            weaponPanel.transform.FindChild("Buy").GetComponent<Button>().interactable = false;
            weaponPanel.transform.FindChild("Left").GetComponent<Button>().interactable = false;
            weaponPanel.transform.FindChild("Right").GetComponent<Button>().interactable = false;
        }
        // Shows the one-unit price, which matches count because HideWeaponPanel left it at MIN.
        textBuy.text = "x " + costs[whichWeapon];
        cg.alpha = 1;
        cg.blocksRaycasts = true;
        cg.interactable = true;
    }

    public void HideWeaponPanel()
    {
        // Zero alpha and no raycasts hide the panel while it stays active, so the references found
        // in Awake remain usable.
        cg.alpha = 0;
        cg.blocksRaycasts = false;
        cg.interactable = false;
        count = MIN;
        toBuy.sprite = GameManager.selectNumbers[count];
        weaponPanel.transform.FindChild("Buy").GetComponent<Button>().interactable = true;
        weaponPanel.transform.FindChild("Left").GetComponent<Button>().interactable = true;
        weaponPanel.transform.FindChild("Right").GetComponent<Button>().interactable = true;
    }

    public void ShowRankPanel()
    {
        CanvasGroup cg = rankPanel.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;
    }

}
