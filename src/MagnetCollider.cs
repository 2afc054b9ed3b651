/*
 * Trigger zone with the same push-once flow as MagnetBlueCollider, but with its own static move
 * flag that is separate from that class's. It accepts objects on layers 9 or 10 or tagged Mine or
 * Keg. It targets the root object of the collider that entered, so touching a child part moves the
 * whole hierarchy's root.
 */
using UnityEngine;

public class MagnetCollider : MonoBehaviour {

	public static bool move = false;
	bool inField;
	GameObject target;


	// Use this for initialization
	void Start () {
		inField = false;
		Physics2D.IgnoreLayerCollision(14, 12);
	}
	
	// Update is called once per frame
	void Update () {
		if(move && inField)
		{
			Debug.LogError("HIT");
			Vector3 line = transform.position - target.transform.position;
			float dist = line.magnitude;
			Vector3 force = line.normalized;
			float fComponent = 100f;

			target.GetComponent<Rigidbody2D>().isKinematic = false;
			// This pushes along the root's facing rather than against it, at speed 25: a root x
			// scale of 1 gives (25, 0) and -1 gives (-25, 0). Turning isKinematic off first makes
			// the target a dynamic body, so physics acts on it.
			target.GetComponent<Rigidbody2D>().velocity = transform.root.localScale.x * Vector2.right * 25f;
			move = false;
		}
	}

	public void useMagnetForce(bool set)
	{
		move = set;
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if(col.gameObject.layer == 9 || col.gameObject.layer == 10 || col.gameObject.tag == "Mine" || col.gameObject.tag == "Keg"){
			inField = true;
			// Storing the root means every collider under one object resolves to the same target.
			target = col.gameObject.transform.root.gameObject;
		}

	}
	
	void OnTriggerStay2D(Collider2D col) {
		if(col.gameObject.layer == 9 || col.gameObject.layer == 10 || col.gameObject.tag == "Mine" || col.gameObject.tag == "Keg"){
			target = col.gameObject.transform.root.gameObject;
			inField = true;
		}
		
	}
	
	void OnTriggerExit2D(Collider2D col) {
		// Clears whatever Enter and Stay match: layers 9 and 10 as well as the tags.
		if(col.gameObject.tag == "Player" || col.gameObject.layer == 9 || col.gameObject.layer == 10 || col.gameObject.tag == "Mine" || col.gameObject.tag == "Keg"){
			inField = false;
			target = null;
		}
	}
}
