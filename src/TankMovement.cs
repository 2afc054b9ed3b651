/*
 * Controls one tank: the UI arrow handlers set the horizontal input h or the gravity scale, and
 * FixedUpdate turns h into animation, facing flips and velocity. In online play MakeMoveMP replays
 * the other side's moves from MultiplayerManager's queue. It holds each target in x or y until the
 * rounded position reaches it, then takes the next move and, once the queues are empty, fires.
 * canHurt gates damage: Hurt clears it and rocket contacts set it again. Update calls Kill once HP
 * reaches 0, which removes the tank from its team and updates the active player's tallies.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TankMovement : MonoBehaviour {
    
    Animator anim;
    Animator animExhaust;
    Animator indicate;
    public int rotate;
    /// <summary>
    /// Applied to the Rigidbody2D as its centre of mass in Awake.
    /// </summary>
    public Vector3 massCenter = new Vector3(0,-1,0);
    public float maxSpeed = 5f;
    public float moveForce = 1.5f;
    public float accelerationRate = 500f;
    public bool facing = true;
    Transform canon;
    RaycastHit2D hit;
    public Transform hpBar;
    public Transform[] digits;
    public Button[] btns;

    public int HP = 10;
    /// <summary>
    /// Horizontal input of 1, -1 or 0, from the arrow handlers or from the dir of a replayed move.
    /// In online vertical flight it also sets the sign of gravity.
    /// </summary>
    public float h
    {
        get;
        set;
    }
    private bool fly;
    private bool horizontalMove;
    /// <summary>
    /// Hurt applies damage only while this is true and then clears it; SingleRocket sets it again
    /// on contact, so each contact allows one hit.
    /// </summary>
    public bool canHurt = true;
    public bool isActive;
    /// <summary>
    /// While replaying, MakeMove takes a new move only while this is true; MakeMoveMP sets it once
    /// a target is reached.
    /// </summary>
    public bool shouldMove = true;
    public int teamNumber;
    public bool lastMove;

    GameObject plate;


    int suma;
    float timer;
    public float timer2;

    /// <summary>
    /// posx and posy are the current position rounded to one decimal; x and y are the rounded
    /// target of the move being replayed.
    /// </summary>
    float posx;
    float posy;
    float x;
    float y;



    GameManager gm;
    BattleManager bm;
    MultiplayerManager mm;
    AudioManager am;


    void Awake () {
        gm = GameManager.getInstance;
        if(gm.gameState == GameManager.GameState.Online)
        {
            mm = MultiplayerManager.getInstance;
        }
        bm = FindObjectOfType<BattleManager>();
        am = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        plate = transform.FindChild("plate").gameObject;
        anim = GetComponent<Animator>();
        animExhaust = transform.FindChild("exhaust").GetComponent<Animator>();
        canon = transform.FindChild("canon");
        GetComponent<Rigidbody2D>().centerOfMass = massCenter;
        hpBar = transform.FindChild("hpBar");
        // The array also includes hpBar itself, not just its children.
        digits = hpBar.GetComponentsInChildren<Transform>();
        btns = FindObjectsOfType<Button>();
        indicate = transform.FindChild("indicator").GetComponent<Animator>();
    }
    void Start()
    {
        GetComponent<Rigidbody2D>().gravityScale = 1;
        GetComponent<Rigidbody2D>().mass = 5;
        h = 0;
        fly = false;
        horizontalMove = false;
    }

    void Update()
    {
        if(HP <= 0)
        {
            Kill();
        }
    }

	void FixedUpdate () {
        // The animation flags are cleared every step and set again only while moving on the
        // ground, so they switch off as soon as input stops or the tank leaves the ground.
        anim.SetBool("isStarted", false);
        animExhaust.SetBool("exhaust", false);
        fly = transform.FindChild("groundDetector").GetComponent<GroundDetector>().isFlying;
        
        if(h != 0 && isActive)
        {

            if(!fly)
            {
                anim.SetBool("isStarted", true);
                animExhaust.SetBool("exhaust", true);
            }

            // Flips only on horizontal moves that point against the current facing. The digits are
            // detached first so the scale flip does not mirror them, and Flip puts them back.
            if (h > 0 && !facing && horizontalMove)
            {
                hpBar.DetachChildren();
                Flip();
            }
            else if (h < 0 && facing && horizontalMove)
            {
                hpBar.DetachChildren();
                Flip();
            }

            if (BattleManager.isMP)
            {
                MakeMoveMP();
            }
            else
            {
                // Sets a fixed 5 units/s only while |h × velocity.x| is below maxSpeed. With h = 1
                // and velocity.x = 3 the velocity becomes 5, and with the default maxSpeed of 5 it
                // is then left alone until it drops.
                if (Mathf.Abs(h * GetComponent<Rigidbody2D>().velocity.x) < maxSpeed)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(5,0) * h;
                }
            }
            
        }
    }

    void MakeMoveMP()
    {
        // Rounding to one decimal matches the rounding of targets in MakeMove, so 3.46 and 3.5
        // compare as equal.
        posx = (float) Math.Round((transform.position.x), 1);
        posy = (float) Math.Round((transform.position.y), 1);

        bool compared;
        // Vertical flight compares y and every other move compares x, as chosen in MakeMove.
        if (fly && !horizontalMove)
        {
            compared = ComparePosition(posy, y);
        }
        else
        {
            compared = ComparePosition(posx, x);
        }

        mm.ShowMPStatus("mm compared: " + compared + " fly: " + fly + " vert: " + horizontalMove);

        // Only a tank replaying the other side's turn acts on a reached target. On the local
        // player's turn, control falls to direct movement below.
        if (BattleManager.turn != MultiplayerManager.myPos && compared)
        {
            arrowOff();
            shouldMove = true;
            // After the reached move is dropped, the next queued move is loaded; when both queues
            // are empty, a pending shot is fired.
            if(mm.moves.Count > 0)
                MakeMove();
            if(mm.moves.Count == 0 && mm.bMoves.Count == 0 && canon.gameObject.GetComponentInChildren<Lufa>().shouldShoot == true)
                canon.gameObject.GetComponentInChildren<Lufa>().Shoot(true);
        }
        else
        {
            if (fly && !horizontalMove)
            {
                // The gravity sign follows h: h = 1 gives -1 and the tank rises, while h = -1
                // gives 1 and it sinks.
                gameObject.transform.GetComponent<Rigidbody2D>().gravityScale = -1f * h;
                mm.ShowMPStatus("gravity: " + gameObject.transform.GetComponent<Rigidbody2D>().gravityScale);
            }
            else
            {
                mm.ShowMPStatus("velo");
                if (Mathf.Abs(h * GetComponent<Rigidbody2D>().velocity.x) < maxSpeed)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0) * h;
                }
            }
        }
    }

    /// <summary>
    /// Reached means at or past the target in the direction of h: with h = -1, position 3.2 and
    /// target 3.4 give true. With h = 0 the result stays false.
    /// </summary>
    bool ComparePosition(float posX, float expX)
    {
        bool isAtCorrectSpot = false;
        if (h > 0)
        {
            if (posX >= expX)
            {
                isAtCorrectSpot = true;
            }
            else
            {
                isAtCorrectSpot = false;
            }
        }
        if (h < 0)
        {
            if (posX <= expX)
            {
                isAtCorrectSpot = true;
            }
            else
            {
                isAtCorrectSpot = false;
            }
        }
        return isAtCorrectSpot;
    }


    public void rightArrowOn()
    {
        if (!fly)
        {
            am.PlayTankMove();
        }
        horizontalMove = true;
        h = 1;
    }

    /// <summary>
    /// Stops the engine sound only when grounded, since it only starts on the ground; zeroing the
    /// velocity halts the tank at once.
    /// </summary>
    public void rightArrowOff()
    {
        if (!fly)
        {
            am.Stop();
        }
        horizontalMove = false;
        h = 0;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    public void leftArrowOn()
    {
        if (!fly)
        {
            am.PlayTankMove();
        }
        horizontalMove = true;
        h = -1;
    }

    public void leftArrowOff()
    {
        if (!fly)
        {
            am.Stop();
        }
        horizontalMove = false;
        h = 0;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    public void LeftRightStop()
    {
        if (!fly)
        {
            am.Stop();
        }
        horizontalMove = false;
        h = 0;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>
    /// Uses mm, so it only works online. It drops the finished move from the front of the queue and
    /// halts the tank; in vertical flight it also sets gravity to 0 so the tank hovers where the
    /// move ended.
    /// </summary>
    public void arrowOff()
    {
        if (mm.moves.Count > 0)
        {
            mm.moves.RemoveFirst();
        }
        h = 0;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        if (fly && !horizontalMove)
        {
            gameObject.transform.GetComponent<Rigidbody2D>().gravityScale = 0f;
        }

    }

    /// <summary>
    /// Takes the front queued move once, until the target is reached and shouldMove is set again. A
    /// flying move with horizontal 0 targets y; any other move targets x.
    /// </summary>
    public void MakeMove()
    {
        if (shouldMove)
        {
            MultiplayerManager.Move m = mm.moves.First.Value;
            h = m.dir;
            if (fly && m.horizontal == 0)
            {
                y = (float)Math.Round((m.x), 1);
                horizontalMove = false;
                mm.ShowMPStatus("mm Move: " + m.x + " vert: " + horizontalMove);
            }
            else
            {
                x = (float)Math.Round((m.x), 1);
                horizontalMove = true;
                mm.ShowMPStatus("mm Move: " + m.x + " vert: " + horizontalMove);
            }
            shouldMove = false;
        }
    }

    /// <summary>
    /// A negative gravity scale lifts the tank. The Off handlers zero both velocity and gravity so
    /// it hangs in place.
    /// </summary>
    public void MoveUpOn()
    {
        gameObject.transform.GetComponent<Rigidbody2D>().gravityScale = -1f;
    }

    public void MoveUpOff()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        gameObject.transform.GetComponent<Rigidbody2D>().gravityScale = 0f;
    }

    public void MoveDownOn()
    {
        gameObject.transform.GetComponent<Rigidbody2D>().gravityScale = 1f;
    }
    public void MoveDownOff()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        gameObject.transform.GetComponent<Rigidbody2D>().gravityScale = 0f;
    }



    public void Flip()
    {
        facing = !facing;
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
        // plate is a direct child, so negating its scale cancels the parent's flip and the plate
        // keeps its world orientation.
        Vector3 theScaleP = plate.transform.localScale;
        theScaleP.x *= -1;
        plate.transform.localScale = theScaleP;

        // SetParent keeps world transforms by default, so the digits come back unmirrored.
        foreach(Transform dig in digits)
        {
            dig.SetParent(hpBar);
        }
        
    }

    public void PickUpBox(int number)
    {
        // number indexes the team's armory, and the weapon-count UI is then refreshed for that
        // player.
        gm.playersList[teamNumber].armory[number]++;
        bm.updateWeaponsCount(gm.playersList[teamNumber], false);
    }

    public void PickUpHP(int hp)
    {
        HP = HP + hp;
        // setDigits receives both the change and the new total.
        hpBar.GetComponent<health>().setDigits(hp, HP);
    }

    public void Hurt(int dmg)
    {
        if (canHurt)
        {
            HP = HP - dmg;
            hpBar.GetComponent<health>().setDigits(dmg, HP);
            Debug.LogError("!! HURT !!");
            canHurt = false;
            BattleManager.wasHit = true;
        }
    }

    void Kill()
    {

        // If the tank dies while its propeller runs, the propeller is stopped and the power bar
        // and weapon button are restored.
        if (GetComponentInChildren<Propeller>() != null)
        {
            GetComponentInChildren<Lufa>().StopPropeller();
            BattleManager.powerBar.SetActive(true);
            GameObject.Find("WeaponSelectBtn").GetComponent<Button>().interactable = true;
        }

        // Destroy takes effect at the end of the frame, so the bookkeeping below still runs and
        // Update does not call Kill a second time.
        Destroy(gameObject);
        gm.playersList[teamNumber].tanks.Remove(gameObject);

        // When the active player's own team loses a tank, the active player's tanksLost goes up;
        // any other kill raises their tanksDefeated.
        if(gm.playersList[teamNumber].Equals(BattleManager.activePlayer))
        {
            BattleManager.activePlayer.tanksLost++;
        }
        else
        {
            BattleManager.activePlayer.tanksDefeated++;
        }

        // A team with no tanks left is removed from the temporary players list.
        if (gm.playersList[teamNumber].tanks.Count == 0)
        {
            bm.tempPlayersList.Remove(gm.playersList[teamNumber]);
        }
    }

    public void startIndicate()
    {
        indicate.SetBool("indicate", true);
        Debug.Log("dupa: " + indicate.GetBool("indicate"));
    }

    public void stopIndicate()
    {
        indicate.SetBool("indicate", false);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Only the active tank freezes opponents it touches, so pushing them cannot move them.
        // Opponents and Enemy-tagged bodies are frozen until contact ends.
        if (col.gameObject.CompareTag("Player") && col.gameObject.GetComponent<TankMovement>().teamNumber != teamNumber && isActive)
        {
            col.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        if (col.gameObject.CompareTag("Enemy"))
        {
            col.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    void OnCollisionStay2D(Collision2D col)
    {
    }

    void OnCollisionExit2D(Collision2D col)
    {
        // Releases any Player or Enemy body when contact ends, whatever froze it and whether or
        // not this tank is active.
        if (col.gameObject.CompareTag("Enemy") || col.gameObject.CompareTag("Player"))
        {
            col.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
        }
    }
    

}
