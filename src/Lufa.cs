/*
 * Drives a tank barrel. While an arrow is held, upDown turns it one degree per frame within a
 * fixed arc, and while the shot button is held, shotPower charges and lights power bars. Releasing
 * the button calls Shoot, which fires a projectile toward the crosshair or, for ammo not tagged
 * "Bullet", runs a tool through UseTool. Each path reduces the ammo count and resets ammoIndex to
 * 0. Online, an opponent's barrel moves are replayed from the MultiplayerManager queue by counting
 * steps against counter, and a received shot waits in shouldShoot until those moves finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using AssemblyCSharp;

/**
 * Lufa - helps player to adjust barrel position and power, also handles shooting event
 */
public class Lufa : MonoBehaviour {

	private GameManager gm;
	private BattleManager bm;
	private MultiplayerManager mm;
	private Vector3 mouse_pos;
	private Vector3 object_pos;
	private float angle;
	private GameObject bullet;
    private GameObject ammo;
    public int ammoIndex = 0;
	public Vector3 spawn;
    private float bulletSpeed = 500f;
    private float bulletLifeTime = 2f;
	public Transform crosshair;
	public Transform parent;

    public bool isShooting = false;
	private float shotPower;

	public Animator shotAnimator;
	public Animation anim;
	private AudioSource shotSound;

	public int upDown { get; set; }
	public int counter { get; set; }
	private bool shouldMove = true;
	
	private Text angleText;
	public Image[] shotLvls;
    public bool shouldShoot = false;

	private GameObject tool;
    private bool active;
    private static float maxPower = 7;
    private int oldAmmo = 0;
    private TankMovement tankMove;
    private int steps;

    /// <summary>
    /// mm is set only in online games, and every step-counting and replay branch checks it for
    /// null.
    /// </summary>
    void Awake(){
        gm = GameManager.getInstance;
        if (gm.gameState == GameManager.GameState.Online)
        {
            mm = MultiplayerManager.getInstance;
        }
        bm = GameObject.Find ("BattleManager").GetComponent<BattleManager> ();
		parent = this.transform.root;
		spawn = this.transform.FindChild ("bulletSpawn").position;
		crosshair =this.transform.FindChild("crosshair");
		shotAnimator = this.transform.FindChild ("bulletSpawn").GetComponent<Animator> ();
		anim = this.transform.FindChild ("bulletSpawn").GetComponent<Animation> ();
		shotSound = GetComponent<AudioSource> ();
		shotLvls = GameObject.Find ("full").GetComponentsInChildren<Image> ();
    }

	void Start () {
		angleText = FindObjectOfType<Text> ();
		angleText.text = "Angle:" + 0.ToString();
		tankMove = this.transform.root.GetComponent<TankMovement> ();
		// -1 keeps the replay check in Update off, since that check needs counter above 0.
		counter = -1;
	}

	void Update () {
        //taking parts
		spawn = this.transform.FindChild ("bulletSpawn").position;
		crosshair =this.transform.FindChild("crosshair");
		parent = this.transform.root;

		float tempAngle = this.transform.localEulerAngles.z;
		if (upDown > 0) {
			// localEulerAngles.z wraps into 0..360, so raising is allowed from 330 (-30 degrees)
			// up to 89 and ends at 90.
			if (tempAngle < 90 || tempAngle >= 330) {
				this.transform.Rotate (Vector3.forward, 1, Space.World );
                // Online, steps counts the 1-degree turns so a remote move can be replayed step for step.
                if (mm != null)
                {
                    steps++;
                }
            }
		}
		if (upDown < 0) {
			// Lowering stops at 331: for example, 332 steps to 331 and no further. The test below
			// 91 lets a barrel at 90 come down.
			if (tempAngle > 331 || tempAngle < 91) {
				this.transform.Rotate (Vector3.back, 1,Space.World );
                if (mm != null)
                {
                    steps++;
                }
            }
		}
        
		setCanonAngleToText ();
		// Replays an opponent's move: once steps reaches the recorded step count, drops that move and
		// starts the next queued one. Only when no barrel or tank move is left does a pending shot fire.
		if (mm != null && BattleManager.turn != MultiplayerManager.myPos && steps == counter && counter > 0) {

            mm.ShowMPStatus("bar c: "+steps);
            StopBarrelMove();
			shouldMove = true;
			if (mm.bMoves.Count > 0) {
				StartBarrelMove ();
				return;
			} else {
				if(shouldShoot && mm.moves.Count == 0){
					Shoot (true);
				}
			}


        }


        // Charging happens only while the button is held and the active player may still shoot.
        if (isShooting && BattleManager.activePlayer.canShoot)
        {
            setShotPower();
        }
        

    }

   public void ShouldShot(){
     Debug.Log("dupa: "+shouldShoot);
		Shoot (shouldShoot);
		shouldShoot = false;
   }

    void FixedUpdate(){
    }

	public void Shoot(bool canShot){
		if (canShot) {
			// The Bullet tag separates projectiles from tools, which go to UseTool instead.
			if(ammo.tag == "Bullet"){
            
				// active is the propeller state saved by the last UseTool call.
				if(active){
					Destroy(tool);
				}
				
				BattleManager.activePlayer.shotsCount++;
				
				float power=0; 
				// Clamps charge to the range 1..maxPower (7). Shot force is bulletSpeed * power,
				// e.g. shotPower 3 gives 1500 along the aim direction.
				if (shotPower > maxPower){
					power = maxPower; 
				}
				if (shotPower <= maxPower){
					power = shotPower; 
				}
				if (shotPower < 1){
					power = 1; 
				}
				
				// Aims from the spawn point to the crosshair, and the bullet's rotation is that
				// direction's angle. For example, dir (0,1) gives 90 degrees.
				Vector3 dir = (crosshair.position - spawn).normalized;
				Quaternion bulletRot = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
				Vector2 shotForce = new Vector2(dir.x, dir.y) * bulletSpeed*power;
				
				bullet = Instantiate(ammo, spawn, bulletRot) as GameObject;
				// Name substrings pick the launch. MultiRocket gets the force and this barrel's
				// collider, and artillery spawns itself with no force applied here. Other bullets
				// ignore the barrel's collider before the force is applied, so they don't hit it
				// at spawn.
				if (ammo.name.Contains("Multi")) {
					
					bullet.GetComponent<MultiRocket>().InitRockets(spawn, bulletRot, shotForce, GetComponent<Collider2D>());
					shotSound.PlayOneShot (GetComponent<AudioSource>().clip);
					
				}else if(ammo.name.Contains("Arti")){
					
					bullet.GetComponent<Artillery>().SpawnArtillery();
					
				}
				else
				{
					shotSound.PlayOneShot (GetComponent<AudioSource>().clip);
					Physics2D.IgnoreCollision(bullet.GetComponent<Collider2D>(), GetComponent<Collider2D>());
					bullet.GetComponent<Rigidbody2D>().AddForce(shotForce);
				}
				shotAnimator.SetTrigger("shoot");

				ReduceAmmoCount();
				GameObject.Find ("Timer").GetComponent<Timer> ().stopTimer ();
				shouldShoot = false;
				// Clearing canShoot stops further charging and makes the next ShotBtnOff do
				// nothing.
				BattleManager.activePlayer.canShoot = false;
			}else{
				UseTool();
			}
		}
	}

	/// <summary>
	/// Each tool is found by a name substring on the ammo prefab. Puncher, Magnet and Mine end the
	/// turn through waitForSeconds. Propeller toggles: the first use switches it on and locks
	/// weapon choice, and the second switches it off and ends the turn after one second.
	/// </summary>
	private void UseTool()
	{
        if (ammo.name.Contains("Puncher"))
        {
            ammo.GetComponent<Puncher>().InitializeMP(ammoIndex);
            ammo.GetComponent<Puncher>().Punch();
            GameObject.Find("Timer").GetComponent<Timer>().stopTimer();
            ITool c = ammo.GetComponent<Puncher>();

            StartCoroutine(waitForSeconds(2, c));

        }

        if (ammo.name.Contains("Magnet"))
        {
            ammo.GetComponent<Magnet>().InitializeMP(ammoIndex);
            ammo.GetComponent<Magnet>().startMagnet();
            GameObject.Find("Timer").GetComponent<Timer>().stopTimer();

            ITool c = ammo.GetComponent<Magnet>();
            StartCoroutine(waitForSeconds(2, c));
        }
        if (ammo.name.Contains("Propeller"))
        {
            active = ammo.GetComponent<Propeller>().isActive;
            Debug.Log("DUPA shoot: "+active);
            if (!active)
            {
                ammo.GetComponent<Propeller>().InitializeMP(ammoIndex);
                ammo.GetComponent<Propeller>().On();
                bm.DisableChooseWeaponBtn();
                shouldShoot = false;
            }
            else
            {
                ITool c = ammo.GetComponent<Propeller>();
                ammo.GetComponent<Propeller>().Off();
                bm.EnableChooseWeaponBtn();
                StartCoroutine(waitForSeconds(1, c));
            }
        }
        if (ammo.name.Contains("Mine"))
        {
            ammo.GetComponent<Mine>().SpawnMine(this.transform.root.gameObject, ammoIndex);
            StartCoroutine(waitForSeconds(2, null));
        }

    }

    /// <summary>
    /// Blocks shooting for s seconds, then destroys the tool if one is given. After that it shows
    /// the power bar again, reduces ammo and finally switches tank.
    /// </summary>
    public IEnumerator waitForSeconds(float s, ITool c)
    {
        BattleManager.activePlayer.canShoot = false;
        yield return new WaitForSeconds(s);
        if (c != null)
        {
            c.DestroyTool();
        }
        BattleManager.powerBar.SetActive(true);
        ReduceAmmoCount();
        bm.ChangeTank();
    }

    /// <summary>
    /// Turns the propeller off and removes it without changing the turn, unlike the second
    /// Propeller use in UseTool.
    /// </summary>
    public void StopPropeller()
    {
        ammo.GetComponent<Propeller>().Off();
        this.ammo.GetComponent<Propeller>().DestroyTool();
        ReduceAmmoCount();
        bm.EnableChooseWeaponBtn();
        BattleManager.powerBar.SetActive(true);
    }

    private void LoadAmmo()
    {
        ammo = BattleManager.ammoPrefabs[ammoIndex];
        Debug.LogError("Ammo: " + ammoIndex + " ammo.length: " + BattleManager.ammoPrefabs.Length);
    }

    private void ReduceAmmoCount()
    {
            // Only counts from 1 to 98 go down; 0 and 99 or more stay as they are.
            if (BattleManager.activePlayer.armory[ammoIndex] > 0 && BattleManager.activePlayer.armory[ammoIndex] < 99)
            {
                BattleManager.activePlayer.armory[ammoIndex]--;
            }

		bm.updateWeaponsCount (BattleManager.activePlayer, true);
		ammoIndex = 0;
    }

    private void setShotPower()
    {
        // shotPower grows by deltaTime plus 0.05 each frame, about 0.067 a frame at 60 fps, so it
        // rounds to 7 after roughly 1.6 seconds. Bars up to index 7 get lit, so shotLvls needs at
        // least eight images.
        shotPower += Time.deltaTime + 0.05f;
        int bar = Mathf.RoundToInt(shotPower);
        if (bar <= maxPower)
        {
            shotLvls[bar].enabled = true;
        }
 
    }

    private void clearShotPower()
    {
        // The loop starts at 1, so image 0 stays lit.
        for (int i = 1; i < shotLvls.Length; i++)
        {
            shotLvls[i].enabled = false;
        }
    }

	private void setCanonAngleToText(){
        if (upDown != 0)
        {
            angleText.text = "Angle:" + Mathf.RoundToInt(this.transform.localEulerAngles.z).ToString();
        }	
	}

	/// <summary>
	/// Pressing an arrow clears counter, so the replay check is off while the player turns the
	/// barrel by hand.
	/// </summary>
	public void upArrowOn(){
		counter = -1;
		upDown = 1;	
	}
	
	public void upArrowOff(){
        upDown = 0;
        // Releasing keeps the number of online 1-degree steps in counter and restarts steps for
        // the next move.
        counter = steps;
        steps = 0;
	}
	
	public void downArrowOn(){
		counter = -1;
		upDown = -1;
	}
	
	public void downArrowOff(){
        upDown = 0;
        counter = steps;
        steps = 0; 
	}

	/// <summary>
	/// Takes the direction and step count from the first queued move. shouldMove stops it from
	/// re-reading until Update has finished that move and set shouldMove again.
	/// </summary>
	public void StartBarrelMove(){
		if (shouldMove) {
			upDown = mm.bMoves.First.Value.dir;		
			counter = mm.bMoves.First.Value.count;	
			shouldMove = false;
		}
	}

	/// <summary>
	/// Expects bMoves to hold at least one move, and clears direction and steps for the next one.
	/// </summary>
	public void StopBarrelMove(){
		mm.bMoves.RemoveFirst ();
		upDown = 0;
		steps = 0;
	}

    public void ShotBtnOn()
    {
        shotPower = 0;
        LoadAmmo();
        isShooting = true;
        

    }

    public void ShotBtnOff()
    {
        
        Shoot(BattleManager.activePlayer.canShoot);
        clearShotPower();
        isShooting = false;
        
    }

    private void EnableShotBtn()
    {
     }

    public float getPowerShot()
    {
        return shotPower;
    }
    
    /// <summary>
    /// Sets the remote power and ammo. With no queued moves it fires at once. Otherwise the first
    /// call only sets shouldShoot, so Update fires after the last barrel move ends; a call made
    /// while shouldShoot is already true fires at once.
    /// </summary>
    public void ShotMP(float power, int ammo)
    {

        this.shotPower = power;
        this.ammoIndex = ammo;
        LoadAmmo();
        if (mm.moves.Count == 0&&mm.bMoves.Count==0) {
			shouldShoot = true;
		}
		if (shouldShoot) {
			Shoot (true);
		} else {
			shouldShoot = true;
		}
	}

    public string GetAmmoName()
    {
        return BattleManager.ammoPrefabs[ammoIndex].name;
    }

}
