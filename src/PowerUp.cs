/*
 * A falling supply crate that takes its kind (health, tool or ammo) from its object name in Awake.
 * It floats slowly under a parachute for three seconds, then drops freely. On touching a tank it
 * destroys itself and hands the reward to the tank's TankMovement or EnemyAI. Ammo also spawns a
 * rising icon over the tank, which LateUpdate keeps upright. Hitting other layers either explodes
 * the crate or removes it quietly.
 */
using System;
using UnityEngine;

public class PowerUp : MonoBehaviour {
    enum Box { HP, TBOX, AMMO}

    public GameObject explosion;
    public Sprite _sprite;
    public int numberOfSprite;

    private GameObject parachute;
    private float timeToDrop;
    private Box typeOfBox;
    private GameObject picked;

    void Awake() {
        parachute = gameObject.transform.GetChild(0).gameObject;

        // If the name contains none of the checked substrings, typeOfBox keeps its default value,
        // HP. If the name contains several, the last matching check wins.
        if(gameObject.name.Contains("hp_box")) {
            typeOfBox = Box.HP;
        }
        if(gameObject.name.Contains("tool_box")) {
            typeOfBox = Box.TBOX;
        }
        if(gameObject.name.Contains("ammo_box")) {
            typeOfBox = Box.AMMO;
        }

    }

	// Use this for initialization
	void Start () {
        // High drag makes the crate fall slowly while the parachute is up; Update sets drag to 0
        // after three seconds.
        GetComponent<Rigidbody2D>().drag = 10;
    }
	
	// Update is called once per frame
	void Update () {
        timeToDrop += Time.deltaTime;

        // timeToDrop accumulates frame time, so the drop happens after three seconds regardless of
        // frame rate.
        if(timeToDrop >= 3) {
            GetComponent<Animator>().SetTrigger("stop");
            Destroy(parachute);
            GetComponent<Rigidbody2D>().drag = 0f;
        }
    }

    void LateUpdate() {
        if (picked) {
            // The icon is parented to the tank, so it would tilt with it. Resetting its world
            // rotation after movement each frame keeps it level.
            picked.transform.rotation = Quaternion.identity;
        }
    }

    void PickUpByPlayer(GameObject go) {
        switch (typeOfBox) {
            case Box.HP:
                go.GetComponentInParent<TankMovement>().PickUpHP(20);
                break;
            case Box.TBOX:
                
                break;
            case Box.AMMO:
                // The inspector value numberOfSprite is forwarded as-is to PickUpBox.
                go.GetComponentInParent<TankMovement>().PickUpBox(numberOfSprite);
                PickAnimation(go);
                break;
        }
    }

    void PickUpByAI(GameObject go) {
        switch (typeOfBox) {
            case Box.HP:
                go.GetComponentInParent<EnemyAI>().PickUpHP(20);
                break;
            case Box.TBOX:

                break;
            case Box.AMMO:
                go.GetComponentInParent<EnemyAI>().PickUpBox(numberOfSprite);
                PickAnimation(go);

                break;
        }
    }

    public void PickAnimation(GameObject go) {
        picked = new GameObject();
        picked.transform.SetParent(go.transform);

        picked.AddComponent<SpriteRenderer>();
        picked.GetComponent<SpriteRenderer>().sprite = _sprite;

        picked.AddComponent<Animation>();
        Animation anim = picked.GetComponent<Animation>();
        // The linear curve moves the icon's local y from 1 to 3 over 2 seconds. Because the icon
        // is destroyed at 1.75 s, it stops at about 2.75.
        AnimationCurve animCurve = AnimationCurve.Linear(0, 1, 2, 3);

        AnimationClip clip = new AnimationClip();
        clip.legacy = true;
        clip.SetCurve("", typeof(Transform), "localPosition.y", animCurve);
       
        anim.AddClip(clip, "test");
        anim.Play("test");

        Destroy(picked, 1.75f);
    }

    void OnCollisionEnter2D(Collision2D col) {
        if(col.gameObject.tag == "Player") {
            // Destroy is deferred to the end of the frame, so the pickup call below still runs on
            // this object.
            Destroy(gameObject);
            PickUpByPlayer(col.gameObject);
        }
        else if(col.gameObject.tag == "Enemy") {
            Destroy(gameObject);
            PickUpByAI(col.gameObject);
        }
        else if(col.gameObject.layer == 8) { 
            DestroyWithExp();
        }
        else if(col.gameObject.layer == 4) {
            Destroy(gameObject);
        }
    }

    public void DestroyWithExp() {
        Destroy(gameObject);
        Instantiate(explosion, gameObject.transform.position, Quaternion.identity);
    }
}
