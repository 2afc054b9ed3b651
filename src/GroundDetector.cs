 /*
  * Watches a tank's trigger contacts. The first ground contact ends its parachute descent and
  * counts the tank as landed for the battle start, and the first water contact makes the tank
  * hurtable. While the tank stays in water with drowning set, it takes damage equal to its full HP
  * once and may pass the turn. The tank script used is chosen by the root object's tag, Player or
  * Enemy.
  */
 using UnityEngine;

public class GroundDetector : MonoBehaviour
{
    private Animator animator;
    public bool landed;
    public bool drowning;
    private bool touchedWater;
    public bool isFlying = false;
	
	void Start ()
	{
		animator = gameObject.GetComponentInParent<Animator>();
	}

	void Update ()
	{
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Layer 12 is treated as ground. landed makes this run once per detector, so countToStart
		// rises by one per tank, and drag is zeroed once the parachute is gone.
		if (col.gameObject.layer == 12 && !landed)
		{
            Debug.Log("hit the ground !" + col.gameObject.name);
            
            Destroy(gameObject.transform.root.Find("tools").Find("parachute").gameObject);
            landed = true;
            BattleManager.countToStart++;
            gameObject.transform.root.GetComponent<Rigidbody2D>().drag = 0;
         
        }

        // Layer 4 is Unity's built-in Water layer. touchedWater is never cleared here, so canHurt
        // is set only on first contact.
        if(col.gameObject.layer == 4 && !touchedWater)
        {
            if (gameObject.transform.root.gameObject.tag.Contains("Player"))
                gameObject.transform.root.gameObject.GetComponentInParent<TankMovement>().canHurt = true;
            if (gameObject.transform.root.gameObject.tag.Contains("Enemy"))
                gameObject.transform.root.gameObject.GetComponentInParent<EnemyAI>().canHurt = true;
            touchedWater = true;        

        }
        
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // Drowning applies damage equal to current HP, then switches turn only when no hit was
        // pending before it, and clears drowning so it happens once.
        if (touchedWater && drowning)
        {
            bool hitPending = BattleManager.wasHit;
            if (gameObject.transform.root.gameObject.tag.Contains("Player"))
            {
                gameObject.transform.root.gameObject.GetComponentInParent<TankMovement>().Hurt(gameObject.transform.root.gameObject.GetComponentInParent<TankMovement>().HP);
            }
            if (gameObject.transform.root.gameObject.tag.Contains("Enemy"))
            {

                gameObject.transform.root.gameObject.GetComponentInParent<EnemyAI>().Hurt(gameObject.transform.root.gameObject.GetComponentInParent<EnemyAI>().HP);
            }
			if(!hitPending){
			GameObject.Find("BattleManager").GetComponent<BattleManager>().ChangeTank();
            BattleManager.wasHit = false;
			}
            drowning = false;
        }
    }
}
