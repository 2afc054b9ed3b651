/*
 * Marks a tank as drowning when a layer 9 collider enters this trigger, through the groundDetector
 * under that collider's root object; layers 4 and 12 stop colliding on start.
 */
using UnityEngine;

public class Water : MonoBehaviour {

	float timer;
	bool startTimer;

	// Use this for initialization
	void Start () {

		Physics2D.IgnoreLayerCollision (4, 12);
	
	}
	
	// Update is called once per frame
	void Update () {
		if (startTimer)
			timer += Time.deltaTime;
			
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.layer == 9) {
			Debug.LogError(other.gameObject.name + " touched water");
			other.gameObject.transform.root.Find("groundDetector").GetComponent<GroundDetector>().drowning=true;
		}
	}

	void OnTriggerExit2D(Collider2D other){
	}

	void OnTriggerStay2D(Collider2D other){
	}
}
