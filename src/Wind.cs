using UnityEngine;

public class Wind : MonoBehaviour {

	public int windLvl;			//Level of wind 0-3
	public int windPower;		//number of power to push the shots
	public int windDirection;	//negative is left, positive for right

	void Start () {
		// Under an object named Enemy the wind has no effect, because the force becomes zero.
		if (transform.root.gameObject.name.Contains ("Enemy")) {
			windPower = 0;
			windDirection = 0;
		}
	
	}

	void Update () {
	
	}

	void FixedUpdate(){

	}

	void OnTriggerEnter2D(Collider2D other){
	
	}

	void OnTriggerExit2D(Collider2D other){
		if (other.tag.Contains ("Bullet")) {
			// Applied once, as an impulse, as the bullet leaves the trigger, scaled down by 10. For
			// example direction -1 with power 30 gives a push of 3 to the left.
			other.attachedRigidbody.AddForce (windDirection * Vector2.right * windPower / 10f, ForceMode2D.Impulse);
		}
	}

	void OnTriggerStay2D(Collider2D other){

	}
	
}
