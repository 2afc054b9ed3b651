/*
 * A mine that arms when a tank touches it and explodes on request or when it hits layer 8. A
 * collision with a Player- or Enemy-tagged object fires the animator's "start" trigger. The public
 * explode and playBleep fields are checked every Update, so setting either one from outside acts
 * on the next frame. The sound restarts every frame while playBleep stays true.
 */
using UnityEngine;
using AssemblyCSharp;

public class Mine : MonoBehaviour{
	float radius;
	float timer;

	public Sprite mineOff;
	public Sprite mineOn;
	public GameObject explosion;
	
	bool timerStart;
	public bool playBleep;
	public bool explode;

	SpriteRenderer spr;
	Animator animator;

	void Awake() {
		spr = GetComponent<SpriteRenderer>();
		animator = GetComponent<Animator>();
	}

	void Start () {
		timerStart = false;
	}
	
	void Update () {
		if(explode){
			Explode();
		}
		if(playBleep){
			PlayBleep();
		}
	}

	public void SpawnMine(GameObject parent, int index)
	{
		Vector3 pos = parent.transform.position;
		// Places the mine 1.2 units behind the parent: with an x scale of 1 it lands at x - 1.2,
		// and with -1 at x + 1.2.
		pos.x += -1.2f * parent.transform.localScale.x;
		Instantiate(BattleManager.ammoPrefabs[index],pos, Quaternion.identity);
	}

	void Explode(){
		Debug.LogError ("minetaboom");
		Destroy(gameObject);
		// transform is still readable after Destroy, because destruction happens at the end of the
		// frame, so the explosion spawns where the mine was.
		Instantiate(explosion,transform.position,Quaternion.identity);
	}

	void PlayBleep(){
		GetComponent<AudioSource>().Play();
	}
	
	void OnCollisionEnter2D(Collision2D col) {
		if ((col.gameObject.tag == "Player" && col.gameObject.GetInstanceID() != gameObject.GetInstanceID()) || col.gameObject.tag== "Enemy"){	
			animator.SetTrigger("start");
		}
		else
			if(col.gameObject.layer == 8){
				// A collision on layer 8 detonates the mine immediately, without the arming
				// animation.
				Destroy(gameObject);
				Instantiate(explosion,gameObject.transform.position,Quaternion.identity);

			}
	}

}
