/*
 * Counts down five seconds and shows the rounded seconds left as a digit sprite. At zero it
 * removes itself and spawns an explosion carrying explosionDmg.
 */
using UnityEngine;

public class GranadeTime : MonoBehaviour {

public GameObject explosion;
    
private SpriteRenderer sp;
	private float timer = 5.0f;
	private Sprite[] numbers;
	private bool start;
	public int explosionDmg;

	// Use this for initialization

	void Awake () {
		sp = transform.GetChild (1).GetComponent<SpriteRenderer>();
		numbers = Resources.LoadAll<Sprite>("time/font_time_indicator");
	}

	void Start () {
		start = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (start) {
			timer -= Time.deltaTime;
			// Rounding shows 5 just after start and reaches 0 once timer drops below 0.5. Only the
			// first digit picks the sprite.
			int time = Mathf.RoundToInt(timer);
			char[] numberS = time.ToString().ToCharArray();

			sp.sprite = numbers[int.Parse(numberS[0].ToString())];
			if(time == 0){
				start = false;
				Explode();
			}
		}
	}

	void Explode(){
		Debug.LogError("minetaboom");
		// Destroy takes effect at the end of the frame, so transform.position is still readable
		// for the explosion below.
		Destroy(gameObject);
		GameObject r = (GameObject)Instantiate(explosion, transform.position, Quaternion.identity);
        r.GetComponent<ExplonsionCollider>().dmg = explosionDmg;
		
	}
}
