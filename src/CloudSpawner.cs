/*
 * Spawns drifting clouds at one end of the level and removes them at the other. SetSpawner uses
 * the wind direction and the SpawnPoint position to decide whether this object emits, then appends
 * 0 or 1 to its name. An emitting object calls SpawnCloud every 5 seconds, starting after one
 * second. A non-emitting object destroys clouds that enter its trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudSpawner : MonoBehaviour
{
    public Sprite cloud;
    int spawner;
    int dir;
    int power;
    BattleManager bm;
    HashSet<GameObject> clouds;
    int freq;

    void Awake()
    {
        bm = GameObject.Find("BattleManager").GetComponent<BattleManager>();
        clouds = new HashSet<GameObject>();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void LateUpdate()
    {
    }
		
    // dir: -1 left, 0 middle, 1 right 
    public void SetSpawner(int _dir, int _power,int lvl){
        dir = _dir;
        power = _power;
        freq = lvl;

        float spawnerX = GameObject.Find("SpawnPoint").transform.position.x;

        // The emitter is the object the wind blows away from. With dir 1 clouds move right, so the
        // object left of SpawnPoint emits; with dir -1 it is the object on its right.
        if (spawnerX > transform.position.x && dir == 1)
        {
            spawner = 1;
        }
        if (spawnerX < transform.position.x && dir == -1)
        {
            spawner = 1;
        }
        else if (dir == 0)
        {
            if (spawnerX > transform.position.x)
            {
                spawner = 1;
            }
            // With no wind only the object left of SpawnPoint emits, and its clouds have zero
            // speed.
            freq = 5;
        }
        this.gameObject.name += spawner;
        if (spawner == 1)
        {
            InvokeRepeating("SpawnCloud", 1, 5);
        }
    }
    void SpawnCloud()
    {
        GameObject go = new GameObject("cloud");
        go.AddComponent<SpriteRenderer>().sprite = cloud;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        float randS = Random.Range(-1f, 1f);
        float randScale = Random.Range(0.5f, 1.5f);
        go.transform.position = GetComponent<Collider2D>().bounds.center + new Vector3(0, randS, 1);
        go.transform.localScale *= randScale;
        // Speed is dir × power / 500, so dir -1 with power 250 gives -0.5 units per second.
        go.GetComponent<Rigidbody2D>().velocity = new Vector2(dir * power / 500f, 0);
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name.Contains("cloud") && spawner != 1)
        {
            Destroy(col.gameObject);
        }
    }
 
    void OnTriggerExit2D(Collider2D col)
    {
    }
}
