/*
 * Drives an airstrike. SpawnAim places an aim marker near the active tank. When this component
 * wakes, it reads the drop position from that marker, or online from MultiplayerManager.aimPos,
 * and destroys the marker. SpawnArtillery plays the airstrike sound, waits, and has a MultiRocket
 * component drop rockets at that position.
 */
using UnityEngine;
using System.Collections;

public class Artillery : MonoBehaviour {

    public Vector3 spawnPos
    {
        get;
        set;
    }
    private bool canSpawn;

    const int count = 4;
    const float offestX = 0.8f;
    const float offestY = 1;
    private GameObject aim;
    public Camera camera;
    public GameObject rocket;
    public GameObject aimPrefab;


    void Awake()
    {
        canSpawn = true;
        // Awake finds the marker by its clone name, so SpawnAim must have run before this
        // component wakes.
        SetDropPosition();
    }

	// Use this for initialization
	void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        
	}

    public void SpawnArtillery()
    {
        StartCoroutine(PlayDropSoundAndSpawn());
    }

    IEnumerator PlayDropSoundAndSpawn()
    {

        GameObject.FindObjectOfType<AudioManager>().PlayAirstike();

        yield return new WaitForSeconds(1.2f);

        // Only x and z come from the aim; the drop starts at the CloudSpawner's height.
        Vector3 pos = new Vector3(spawnPos.x, GameObject.FindObjectOfType<CloudSpawner>().transform.position.y, spawnPos.z);
        MultiRocket mr = gameObject.AddComponent<MultiRocket>();
        mr.camera = camera;
        mr.rocketPrefab = rocket;
        // Drops count rockets, 4, spaced by the two offsets.
        mr.InitArtilleryRockets(count, pos, offestX, offestY); 

    }

    public void SetDropPosition()
    {
        aim = GameObject.Find("Aim(Clone)");
        if (BattleManager.isMP)
        {
            spawnPos = GameObject.FindObjectOfType<MultiplayerManager>().aimPos;
        }
        else
        {
            spawnPos = aim.transform.position;
        }

        Debug.Log("aim: " + aim.transform.position + " | " + spawnPos);
        DestroyAim();
    }
    
    public GameObject SpawnAim()
    {
        Vector2 tankPos = BattleManager.GetActiveTank().transform.position;
        // The marker appears 3 units right of and above the tank, and the camera is set to follow
        // it.
        GameObject go = Instantiate(aimPrefab, new Vector2(tankPos.x + 3f, tankPos.y + 3f), Quaternion.identity) as GameObject;

        Camera.main.GetComponent<FollowCamera>().target = go;
        if (BattleManager.isMP)
        {
            // Both sides drop at the shared aim position, so the marker's place goes out first.
            GameObject.FindObjectOfType<MultiplayerManager>().aimPos = new Vector3(go.transform.position.x, 0);
            GameObject.FindObjectOfType<MultiplayerManager>().SendArtilleryAimPosition(go.transform.position.x);
        }
        return go;
    }

    public void DestroyAim()
    {
        Destroy(aim);
    }
}
