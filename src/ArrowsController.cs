/*
 * Turns on-screen button presses into calls on the active tank's TankMovement and its child Lufa,
 * and in online games reports them through MultiplayerManager. Update finds the active tank again
 * every frame and reads whether it is flying, and that decides whether up and down move the tank
 * or the Lufa. While a left or right button is held online, FixedUpdate sends the position about
 * every 0.2 seconds. Releasing a button sends a final position, barrel value or shot. btnDown,
 * isShot, dir and horizontal are shared between the press handlers, the release handlers and
 * FixedUpdate.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class ArrowsController : MonoBehaviour {

    private GameManager gm;
    private MultiplayerManager mm;
    private GameObject player;
    private bool fly;
    /// <summary>
    /// mm is set only when this is true, and the press handlers set btnDown only under isMP, which
    /// is what lets FixedUpdate reach mm.
    /// </summary>
    private bool isMP;
    private float time;
    private bool isShot;
    private bool isBarrel;
    private float angle;

    private int dir,horizontal;

    public bool btnDown
    {
        get;
        set;
    }

    public bool isDown
    {
        get;
        set;
    }

    void Awake()
    {
        gm = GameManager.getInstance;
        if (gm.gameState == GameManager.GameState.Online)
        {
            isMP = true;
            mm = MultiplayerManager.getInstance;
        }
       
    }

    void Start()
    {
        fly = false;
        btnDown = false;
        isBarrel = false;
        BtnDownOff();

    }

	void Update () {
        // Looked up each frame so control follows whichever tank is active; with no active tank,
        // fly keeps its last value.
        player = GameObject.Find("BattleManager").GetComponent<BattleManager>().getActiveTank();
        if(player != null)
        {
            fly = player.transform.FindChild("groundDetector").GetComponent<GroundDetector>().isFlying;
        }
           

	}

    void OnEnable(){

    }


    void FixedUpdate()
    {
        // isShot pauses the periodic sends during shots and barrel or height changes, while time
        // still resets on release.
        if (btnDown && !isShot)
        {
            time += Time.deltaTime;
            // Rounding to one decimal lets an accumulated total such as 0.19999 pass the 0.2
            // check; time restarts from 0 after each send.
            if ((float) Math.Round(time,1) >= 0.2f)
            {
                PlayerPosition();
                time = 0;
            }
        }else if(!btnDown)
        {
            time = 0;
        }
    }

    public void PlayerPosition()
    {
        Vector3 pos = player.transform.position;
        mm.SendMyPosition(dir, pos.x, pos.y, fly,horizontal);
    }
   
    public void moveRightON()
    {

        // dir 1 is right and 2 left; horizontal 1 marks horizontal movement.
        if (isMP) { btnDown = true;dir = 1;horizontal = 1; }
        player.GetComponent<TankMovement>().rightArrowOn();
        stopPlayerIndicate();
    }

    public void moveRightOFF()
    {
        
        player.GetComponent<TankMovement>().rightArrowOff();
        // The btnDown check limits the final send to once per online press.
        if (isMP && btnDown)
        {
            btnDown = false;
            Vector3 pos = player.transform.position;
            mm.SendMyPosition(1, pos.x, pos.y, fly,1);
        }
    }

    public void moveLeftON()
    {
        
        player.GetComponent<TankMovement>().leftArrowOn();
        if (isMP) { btnDown = true;dir = 2; horizontal = 1; }
        stopPlayerIndicate();
    }

    public void moveLeftOFF()
    {
       
        player.GetComponent<TankMovement>().leftArrowOff();
        if (isMP && btnDown)
        {
            btnDown = false;
            Vector3 pos = player.transform.position;
            mm.SendMyPosition(2, pos.x, pos.y, fly,1);
        }
    }

    public void moveUpON()
    {
        // On the ground up and down turn the Lufa; in flight they move the tank vertically.
        if (!fly)
        {
            player.GetComponentInChildren<Lufa>().upArrowOn();
            stopPlayerIndicate();
        }else
        {
            player.GetComponent<TankMovement>().MoveUpOn();
        }

        if (isMP)
        {
            // horizontal 0 marks vertical input; isShot stops the periodic position sends while the
            // barrel or height changes.
            btnDown = true; isShot = true; isBarrel = true; dir = 1; horizontal = 0;
        }
    }

    public void moveUpOFF()
    {
        if (!fly){
            player.GetComponentInChildren<Lufa>().upArrowOff();
        }else
        {
            player.GetComponent<TankMovement>().MoveUpOff();
        }
        
        if (isMP && btnDown)
        {
            btnDown = false;
            isShot = false;
            // A flying tank's vertical move is reported as a position with horizontal 0, while on
            // the ground the Lufa's counter goes out with direction 1 for up.
            if (fly)
            {
                Vector3 pos = player.transform.position;
                mm.SendMyPosition(1, pos.x, pos.y, fly,0);
            }
            else
            {
                mm.SendBarrelMove(player.GetComponentInChildren<Lufa>().counter, 1);
                isBarrel = false;
            }
               
        }
    }

    public void moveDownON()
    {
        if (!fly)
        {
            player.GetComponentInChildren<Lufa>().downArrowOn();
            stopPlayerIndicate();
        }
        else
        {
            player.GetComponent<TankMovement>().MoveDownOn();
        }
        
        if (isMP)
        {
            btnDown = true; isShot = true;isBarrel = true;dir = 2;horizontal = 0;
        }
    }

    public void moveDownOFF()
    {
        if (!fly)
        {
            player.GetComponentInChildren<Lufa>().downArrowOff();
        }
        else
        {
            player.GetComponent<TankMovement>().MoveDownOff();
        }
     
        if (isMP && btnDown)
        {
            btnDown = false;
            isShot = false;
            if (fly)
            {
                Vector3 pos = player.transform.position;
                mm.SendMyPosition(2, pos.x, pos.y, fly,0);
            }
            else
            {
                mm.SendBarrelMove(player.GetComponentInChildren<Lufa>().counter, 2);
                isBarrel = false;
            }
        }
    }

    public void shotON()
    {
       
        player.GetComponentInChildren<Lufa>().ShotBtnOn();
        stopPlayerIndicate();
        if (isMP)
        {
            isShot = true;
            btnDown = true;
           
        }
    }

    public void shotOFF()
    {       
        // Power and ammo index are read and sent before ShotBtnOff is called on the Lufa.
        if (isMP && isShot)
        {
            mm.SendShot(player.GetComponentInChildren<Lufa>().getPowerShot(),
                player.GetComponentInChildren<Lufa>().ammoIndex);
            isShot = false;
        }
        btnDown = false;
        player.GetComponentInChildren<Lufa>().ShotBtnOff();
    }

    /// <summary>
    /// Clears the hold timer along with the flag so the next hold counts from zero.
    /// </summary>
    public void BtnDownOff()
    {
        btnDown = false;
        time = 0;
    }

    private void stopPlayerIndicate()
    {
        player.GetComponent<TankMovement>().stopIndicate();
    }

    public void SelectedButton()
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        // Sends a pointer-up to the currently selected UI object so its release handler runs as if
        // the finger had lifted.
        ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject.gameObject,pointer,ExecuteEvents.pointerUpHandler);
    }


    public void IsDown()
    {
        isDown = true;
    }

    public void IsUp()
    {
        isDown = false;
        
    }

}
