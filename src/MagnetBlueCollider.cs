/*
 * Trigger zone that pushes one tagged object each time the magnet is armed. The trigger callbacks
 * keep target and inField current, and useMagnetForce sets the static move flag that every
 * instance shares. The next Update that sees both flags true makes the target's Rigidbody2D
 * dynamic, gives it a fixed sideways velocity and clears move, so each arming causes one push.
 */
using UnityEngine;

public class MagnetBlueCollider: MonoBehaviour {

	public static bool move = false;
	bool inField;
	GameObject target;

	// Use this for initialization
	void Start () {
		inField = false;
		// This switches off collisions between layers 14 and 12 across the whole 2D physics world,
		// not only for this object.
		Physics2D.IgnoreLayerCollision(14, 12);
	}

	// Update is called once per frame
	void Update () {
		if(move && inField)
		{
			Vector3 line = transform.position - target.transform.position;
			float dist = line.magnitude;
			Vector3 force = line.normalized;
			float fComponent = 20f;
			
			Debug.LogError("HIT: " + dist);
			target.GetComponent<Rigidbody2D>().isKinematic = false;
			// The velocity is 20 along x, against the sign of the root's x scale: a root scale of
			// 1 gives (-20, 0) and a scale of -1 gives (20, 0).
			target.GetComponent<Rigidbody2D>().velocity =   -transform.root.localScale.x * Vector2.right * fComponent;
			move = false;
		}
	}

	public void useMagnetForce(bool set)
	{
		move = set;
	}

	void OnTriggerEnter2D(Collider2D col) {
		if(col.gameObject.tag == "Player" || col.gameObject.tag == "Mine" || col.gameObject.tag == "Keg"){
			inField = true;
			target = col.gameObject;
		}
		
	}
	
	void OnTriggerStay2D(Collider2D col) {
		// Stay matches on a name containing "player", while Enter and Exit match the "Player" tag.
		// An object can therefore become the target here even if Enter did not match it.
		if(col.gameObject.name.Contains("player") || col.gameObject.tag == "Mine" || col.gameObject.tag == "Keg"){
			target = col.gameObject;
			inField = true;
		}
		
	}
	
	void OnTriggerExit2D(Collider2D col) {
		if(col.gameObject.tag == "Player" || col.gameObject.tag == "Mine" || col.gameObject.tag == "Keg"){
			inField = false;
			target = null;
		}
	}
}
