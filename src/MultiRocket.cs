/*
 * Spawns and tracks a group of rockets, and destroys itself once the last one is gone. InitRockets
 * fires a three-rocket spread from a barrel, and InitArtilleryRockets drops a row from above. Each
 * rocket gets this instance as its mr so that it can call RemoveRocket. When the list empties,
 * this object is destroyed, and so is its root if the root's name contains "Arti".
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiRocket : MonoBehaviour {
	List<GameObject> rockets;
	public GameObject rocketPrefab;
	public Camera camera;
	public float[] offset;

	int count = 3;

	void Awake(){
		rockets = new List<GameObject>();

	}

	public void InitRockets(Vector3 spawn, Quaternion rot, Vector2 force, Collider2D barrelCol)
	{
		for(int i=0; i<count; i++){
			// Each rocket's extra force scales with offset[i] and the launch force's y, so offset
			// needs at least three entries. For example, force.y of 140 with offset 1 adds (2,
			// 2.8).
			Vector2 rForce = new Vector2(offset[i]*(force.y/70f),offset[i]*(force.y/50f));
			GameObject go = Instantiate(rocketPrefab, spawn, rot) as GameObject;
			rockets.Add(go);
			// Ignoring the barrel collider keeps new rockets from hitting their own launcher.
			Physics2D.IgnoreCollision(barrelCol, rockets[i].GetComponent<Collider2D>());
			rockets[i].GetComponent<Rigidbody2D>().AddForce(force+rForce);
			rockets[i].GetComponent<Bullet>().camera = camera;
			rockets[i].GetComponent<SingleRocket>().mr = this;
		}
	}


	public void InitArtilleryRockets(int count, Vector3 pos, float offsetX, float offsetY)
	{
		for(int i=0; i<count; i++){

			// Rockets start at pos.x - 2*offsetX and step right by offsetX and up by offsetY,
			// rotated 270 degrees about z. With count 3 and offsetX 1, the x offsets are -2, -1
			// and 0.
			GameObject go = Instantiate(rocketPrefab, new Vector2(pos.x - offsetX*2+i*offsetX,pos.y+(i*offsetY)), 
			                            Quaternion.Euler(new Vector3(0f,0f,270f))) as GameObject;
			rockets.Add(go);
			rockets[i].GetComponent<Bullet>().camera = camera;
			rockets[i].GetComponent<SingleRocket>().mr = this;
		}
	}

	public void RemoveRocket(GameObject go){
		rockets.Remove(go);
		if(rockets.Count == 0){
			rockets.Clear();
			if(this.transform.root.name.Contains("Arti"))
				Destroy(this.transform.root.gameObject);

			Destroy(this.gameObject);
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
}
