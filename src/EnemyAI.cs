/*
 * Runs a computer-controlled tank's turn and health. MakeMove shows the speech bubble and starts
 * StartMove, which after timed pauses picks the nearest player tank, hides the bubble and turns to
 * face it. RotateCanon then takes an elevation from ElevationAngle and turns the canon to it one
 * degree at a time. FireOneShot spawns a randomly chosen stocked ammo prefab with a ballistic
 * velocity. Hurt lowers HP, and Update calls Kill once HP reaches zero, which updates team lists
 * and the active player's statistics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Random = UnityEngine.Random;

public class EnemyAI : MonoBehaviour
{
	private GameManager gm;
	private BattleManager bm;

	private GameObject plate;

	private Transform hpBar;

	private Transform[] digits;

	private GameObject[] targets;

    /// <summary>
    /// Index into GameManager.playersList that is credited when a box is picked up.
    /// </summary>
    public int teamNumber { get; set; }

    private float angle;
	private float distance;
	private bool lookLeft=false;

	private GameObject missile;
    int[] weapons;
    /// <summary>
    /// Static, so every EnemyAI shares it. It is read from the PlayerPrefs key "togs" (default 1),
    /// and in DifficultyRandomizer values outside 0 to 2 add no spread.
    /// </summary>
    public static int diff;
    public Transform canon;
	public Transform target;
    public GameObject bullet;
    public GameObject bubble;
    int rotate = 1;
    bool canShoot = true;
	public int HP = 100;
    /// <summary>
    /// Any call to Hurt(int) clears this, so later Hurt(int) calls change nothing while it stays
    /// false.
    /// </summary>
    public bool canHurt = true;

    void Awake()
    {
		gm = GameManager.getInstance;
		bm = FindObjectOfType<BattleManager>();
		weapons=new int[6]{0,1,2,3,4,5};

        canon = transform.FindChild("canon");
        GetComponent<Rigidbody2D>().centerOfMass = new Vector3(0, -1, 0);
		hpBar = transform.FindChild ("hpBar");
		plate=transform.FindChild ("plate").gameObject;
		// GetComponentsInChildren also returns hpBar's own transform along with its descendants.
		digits = hpBar.GetComponentsInChildren<Transform>();
		diff = PlayerPrefs.GetInt("togs",1);
	}

    // Use this for initialization
    void Start()
    {
        DissableBubble();
    }

    // Update is called once per frame
    void Update()
    {
        if (HP <= 0)
            Kill();
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Mirrors the tank by negating its x scale. The plate is negated too, so its two mirrorings
    /// cancel and it keeps reading the right way. The digits were detached before this call and are
    /// reparented here with their world pose kept, so they are not mirrored either.
    /// </summary>
    void Flip()
    {
        lookLeft = !lookLeft;
        Vector3 scale = transform.localScale;
		scale.x *= -1;
        transform.localScale = scale;
		Vector3 plateScale = plate.transform.localScale;
		plateScale.x *= -1;
		plate.transform.localScale = plateScale;
		foreach (var child in digits) 
		{
			child.SetParent (hpBar);
		}
    }

	public void MakeMove()
	{
		EnableAndStartBubble();

        StartCoroutine(StartMove());
    }
    /// <summary>
    /// The order matters: target must be set before TurnTowardTarget and RotateCanon read it, and
    /// the one-second waits keep the bubble visible.
    /// </summary>
    public IEnumerator StartMove() 
	{
        yield return new WaitForSeconds(1.0f);
		SearchNearestTarget ();
        yield return new WaitForSeconds(1.0f);
        DissableBubble();
        TurnTowardTarget();
        RotateCanon();
        
    }

	void TurnTowardTarget ()
	{
		// A flip happens only when the target is on the side the tank is not facing; the digits
		// are detached first so Flip does not mirror them.
		if(!lookLeft)
		{
			if(target.position.x<transform.position.x)
			{
				hpBar.DetachChildren();
				Flip();
				rotate = 1;
			}
		}
		if(lookLeft)
		{
			if(target.position.x>transform.position.x)
			{
				hpBar.DetachChildren();
				Flip();
				rotate = -1;
			}
		}
	}

	void SearchNearestTarget()
	{
        // Candidates are Player-tagged objects whose name contains "player". At least one is
        // required, since targets[number] is read even when none is found.
        GameObject[] go = GameObject.FindGameObjectsWithTag ("Player");
        List<GameObject> golist=new List<GameObject>();
        foreach (var child in go)
        {
            if (child.name.Contains("player"))
                golist.Add(child);
        }
        targets = golist.ToArray();
		float dist=float.MaxValue;
		int number = 0;
		for (int i=0; i<targets.Length;i++) 
		{		
			float d = Vector2.Distance (transform.position, targets [i].transform.position);
            if (d < dist)
            {
                dist = d;
                number = i;
            }
		}
        distance = dist;
        target=targets[number].transform;
	}
    void RotateCanon()
    {
        angle = ElevationAngle(target);

        // Rounded to whole degrees, because RotateCoroutine turns the canon one degree per step
        // and compares rounded angles.
        float angleFloored = (float)Math.Round(angle, 0);
        StartCoroutine(RotateCoroutine(angleFloored));
    }

    IEnumerator RotateCoroutine(float angle)
    {
        // Turns the canon one degree every 0.01 seconds, in the direction of the sign, until its
        // rounded z angle has moved by angleDiff from the start. From 10 to 40 degrees that is 30
        // steps, about 0.3 seconds, followed by a one-second pause before firing.
        float ang = (float)Math.Round(canon.localEulerAngles.z,0);
        float angleDiff = angle - ang;
		float diff = 0;
        Vector3 rot;
        if (Mathf.Sign(angleDiff) < 0)
            rot = Vector3.back;
        else
            rot = Vector3.forward;

        while (diff != angleDiff)
        {
            yield return new WaitForSeconds(0.01f);
            canon.Rotate(rot,1,Space.Self);
            diff=(float)Math.Round(canon.localEulerAngles.z,0)-ang;
        }
        yield return new WaitForSeconds(1.0f);
        FireOneShot();
    }
    void Fire()
    {
        canShoot = true;
    }
	/// <summary>
	/// A random slot from 0 to 5 is tried against the active player's armory. If that slot has no
	/// ammo, another slot is drawn.
	/// </summary>
	GameObject ChoseWeapon ()
	{
        int chosenWeapon=UnityEngine.Random.Range(0, 6);
        GameObject bullet=BattleManager.ammoPrefabs[0];
        if (BattleManager.activePlayer.armory[chosenWeapon] > 0)
        {
            bullet=BattleManager.ammoPrefabs[chosenWeapon];
        }
        else
        {
            bullet = ChoseWeapon();
        }
        return bullet;
	}
    void FireOneShot()
	{
        GetComponentInChildren<AudioSource>().Play();
        // Spawns the chosen prefab at the canon's first child and puts it at z 1 on the
        // "Character" sorting layer. Its velocity comes from BallisticVel, using the angle found
        // in RotateCanon.
        missile =(GameObject) Instantiate(ChoseWeapon(), canon.GetChild(0).position, Quaternion.Euler(new Vector3(0, 0, 0)));
		Vector3 v = missile.transform.position;
		v.z = 1;
		missile.transform.position = v;
		missile.GetComponent<SpriteRenderer> ().sortingLayerName = "Character";
		missile.GetComponent<Rigidbody2D>().velocity = BallisticVel(target, angle,missile.GetComponent<Rigidbody2D>().mass);

        // Ignore collision between missile and canon
        Physics2D.IgnoreCollision(missile.GetComponent<Collider2D>(), canon.gameObject.GetComponent<Collider2D>());

        /*Change shooted bullet rotation follow vector*/
        if (missile != null)
        {
            Vector2 dir = missile.GetComponent<Rigidbody2D>().velocity;
            // Subtracting 90 degrees points the sprite's local up axis, instead of its right axis,
            // along the velocity.
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
            missile.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
    }

    bool RaycastPath()
    {
		// Casts from the canon's first child to the target and keeps the distinct layers 10, 12,
		// 18 and 9 in hit order. It returns false when the first of these is 10, 12 or 18 and true
		// when it is 9. At least one such hit is required, because layers.First is read
		// unconditionally.
		Vector3 direction = target.position - canon.GetChild(0).position;
        Debug.DrawRay(
		canon.GetChild(0).position,
            direction, Color.red, 100);
		RaycastHit2D[] hit = Physics2D.RaycastAll(canon.GetChild(0).position, direction, direction.magnitude);

		LinkedList<int> layers = new LinkedList<int>();
		int layer;
		RaycastHit2D a;
        for (int i = 0; i < hit.Length;i++ )
        {
			a=hit[i];
            layer= a.collider.gameObject.layer;
            if(layer==10 || layer==12 ||layer==18||layer==9)
            if (!layers.Contains(layer))
                layers.AddLast(layer);
        }
        int low=layers.First.Value;

        if (low == 10 || low == 12 || low == 18 )
            return false;
        else
            return true;
	}

    float ElevationAngle(Transform target)
    {
        // Starts from the angle between the target direction and its horizontal part (0 to 90
        // degrees) and adjusts it. A clear, nearly level shot uses 7.5 unless a later branch
        // replaces it, and an exact 0 becomes 45. A blocked target whose y is at least twice the
        // tank's, or a target more than 2 units lower, gets the complement plus 5, kept under 90.
        // Example: a target 10 right and 5 below, with the first branch not taken, gives about
        // 26.6 degrees, so 63.4 + 5 = 68.4 is returned.
        Vector3 dir = target.position - transform.position;
        float diffY = Mathf.Abs((float)Math.Round(transform.position.y - target.position.y,0));
        float diffX = Mathf.Abs((float)Math.Round(transform.position.x - target.position.x, 0));

        Vector3 dirAngle;
        bool passRay = RaycastPath();
        dirAngle = new Vector3(dir.x, 0, 0);
        float angle = Vector3.Angle(dir,dirAngle);
        float stdAng = angle;

		Debug.Log("ANGLE Before: "+angle+" | xDiff: "+diffX+" | yDiff:"+diffY);
        if (diffY < 1 && passRay)
        {
            stdAng = 7.5f;
        }
        if (angle >90)
        {
            angle = 90 - (angle - 90);
            stdAng = angle;
        }
        if (angle == 0)
        {
            angle += 45;
            stdAng = angle;
        }
        if (target.position.y >= 2 * transform.position.y && !passRay )
        {
            angle =90 - angle;
			Debug.Log ("DIFF: " + diffY);
            if (angle + 5 < 90)
                stdAng = angle + 5;
            else
                stdAng = angle;
        }
        else if (diffY > 2)
        {
            if (target.position.y < transform.position.y)
            {
                angle = 90 - angle;
                if (angle + 5 < 90)
                    stdAng = angle + 5;
                else
                    stdAng = angle;
                Debug.Log("DIFF else");
            }
        }
		return stdAng;
	}

	void AngleAndVelo(float velo)
	{
		float grav = UnityEngine.Physics2D.gravity.magnitude;
		float power = 20;

		Vector3 targetDir = target.position - transform.position;

		float minAngle =Mathf.Rad2Deg*Mathf.Asin(grav*Mathf.Abs(targetDir.x)/(power*power))/2;
		float maxAngle = Mathf.Rad2Deg*Mathf.Asin(grav*Mathf.Abs(targetDir.x)/(velo*velo))/2;
	}

    float DifficultyRandomizer()
    {
        // Returns a random speed offset. Difficulty 0 draws from -6 to 6, 1 from -4 to 3 and 2
        // from -1.2 to 1, so higher settings scatter less.
        float speed = 0.0f;
        switch (diff)
        {
            case 0: speed = Random.Range(-6.0f, 6.0f); break;
            case 1: speed = Random.Range(-4.0f, 3.0f); break;
            case 2: speed = Random.Range(-1.2f, 1.0f); break;
        }
        return speed;
    }

    Vector3 BallisticVel(Transform Target, float angle,float mass)
    {
		// target.y - transform.y
		Vector3 dir = Target.position - transform.position;
        float height = dir.y;  // Get Height
		dir.y = 0;  // Retain only the horizontal direction
		float dist = dir.magnitude ;
        float a = angle * UnityEngine.Mathf.Deg2Rad;  // Convert angle to radians
        dir.y = dist * UnityEngine.Mathf.Tan(a);  // Set dir to the elevation angle.
        dist += height / UnityEngine.Mathf.Tan(a);  // Correction for small height
        // Calculate the velocity magnitude
        float velo = UnityEngine.Mathf.Sqrt(dist * UnityEngine.Physics2D.gravity.magnitude / UnityEngine.Mathf.Sin(2 * a));

        Debug.Log("Gora: "+dist * Physics2D.gravity.magnitude +" | Dol: "+Mathf.Sin(2*a));
        Debug.Log("V: "+velo +" | ang: "+angle);
        /*Add DifficultyRandomizer*/
        velo+=DifficultyRandomizer();

        if (velo > 50)
            Time.timeScale = 1.75f;

        return velo * dir.normalized;
    }

	public void PickUpBox(int number) 
	{
		gm.playersList[teamNumber].armory[number]++;
		bm.updateWeaponsCount (gm.playersList[teamNumber],true);
	}
	public void PickUpHP(int hp)
	{
        HP = HP + hp;
		hpBar.GetComponent<health>().setDigits(hp, HP);

	}
	public void Hurt() 
	{
		HP = HP -10;
	}

	public void Hurt(int dmg) {
        // Damage lands only while HP is positive and canHurt is set; the hpBar digits then show
        // the damage and the new HP.
        if (HP > 0 && canHurt)
        {
            HP = HP - dmg;
            transform.FindChild("hpBar").GetComponent<health>().setDigits(dmg, HP);
        }
        canHurt = false;
    }

	public void Kill () {

        Destroy(this.gameObject);
        // Always works on playersList[1]. The tank leaves that team's list, and the active player
        // gains tanksLost if it is that team and tanksDefeated otherwise. A team left with no
        // tanks is dropped from tempPlayersList.
        gm.playersList[1].tanks.Remove(this.gameObject);
        if(gm.playersList[1].Equals(BattleManager.activePlayer))
            BattleManager.activePlayer.tanksLost++;
        else
            BattleManager.activePlayer.tanksDefeated++;
        if (gm.playersList[1].tanks.Count == 0)
        {
            bm.tempPlayersList.Remove(gm.playersList[1]);
        }
	}
    public void DissableBubble()
    {
        bubble.SetActive(false);
    }
    public void EnableAndStartBubble()
    {
        bubble.SetActive(true);
        // When the bubble's x-scale sign differs from the tank's, its scale and local x position
        // are multiplied by the tank's sign. With the tank at -1 and the bubble at +1, both become
        // negative.
        float tsX = Mathf.Sign(transform.localScale.x);
        float bsX = Mathf.Sign(bubble.transform.localScale.x);
        if (tsX != bsX)
        {
            Vector3 s = bubble.transform.localScale;
            s.x *= tsX;
            bubble.transform.localScale = s;
            Vector3 p = bubble.transform.localPosition;
            p.x *= tsX;
            bubble.transform.localPosition = p;
        }
        bubble.GetComponentInChildren<Animator>().SetBool("start",true);
    }
}
