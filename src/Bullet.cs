/*
 * Moves a fired shell and makes the assigned camera chase it. Awake switches off MainCamera,
 * FixedUpdate puts the camera on the shell, and LateUpdate clamps it inside the SubCamera bounds.
 * Update turns the shell along its velocity and removes it after ten seconds or once it leaves the
 * bounds horizontally. A hit on an Enemy or Player tank damages it and counts toward the active
 * player's shotsTarget before the explosion spawns. OnDestroy hands the last position to
 * SubCamera.setUpTargetPoint.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int damage;
    public GameObject explosion;
    public int explosionDamage;
    /// <summary>
    /// Must be assigned before Start, which sets its orthographic half-height to 8.
    /// </summary>
    public Camera camera;
    private Vector2 dir;
    private Transform cameraTransform;
    private Transform toFollow;
    private float interpVelocity;
    private Vector3 offset;
    private Vector3 cameraPosition;
    private Vector3 cameraRot;
    private bool isFollowing;
    private float timer = 0;

    void Awake()
    {
        GameObject.Find("MainCamera").GetComponent<Camera>().enabled = false;
    }

    void Start()
    {
        camera.orthographicSize = 8f;
        isFollowing = true;
        cameraTransform = camera.transform;
        cameraPosition = cameraTransform.position;
        toFollow = transform;
        cameraRot = cameraTransform.localEulerAngles;
    }

    void Update()
    {
        timer += Time.deltaTime;
        // The lifetime is capped: after 10 seconds of scaled game time the shell is destroyed,
        // which also runs OnDestroy.
        if (timer >= 10)
        {
            Destroy(this.gameObject);
        }
        dir = GetComponent<Rigidbody2D>().velocity;
        // Atan2 gives the heading in degrees, so the sprite's right axis follows the flight path;
        // a shell moving straight up gets 90.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        if (transform.position.x > SubCamera.getBoundsMax().x || transform.position.x < SubCamera.getBoundsMin().x)
        {
            isFollowing = false;
            DestroyObject(this.gameObject);
        }
    }

    void FixedUpdate()
    {
        if (isFollowing)
        {
            Vector3 posNoZ = cameraTransform.position;
            posNoZ.z = transform.position.z;

            Vector3 targetDirection = (transform.position - posNoZ);

            interpVelocity = targetDirection.magnitude * 5f;

            cameraPosition = cameraTransform.position + (targetDirection.normalized * interpVelocity * Time.deltaTime);

            // The camera jumps straight to the shell's x and y and keeps its own depth.
            cameraTransform.position = new Vector3(transform.position.x, transform.position.y, posNoZ.z);
        }
    }

    void LateUpdate()
    {
        cameraTransform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        // orthographicSize is half the view height, so multiplying it by the aspect ratio gives
        // half the width. Size 8 on a 1920x1080 screen gives about 14.2, so camera x is held
        // between minX + 14.2 and maxX - 14.2 and the view stays inside the bounds.
        float CamWidth = camera.orthographicSize * ((float)Screen.width / (float)Screen.height);
        cameraTransform.position = new Vector3(Mathf.Clamp(cameraTransform.position.x, SubCamera.getBoundsMin().x + CamWidth, SubCamera.getBoundsMax().x - CamWidth),Mathf.Clamp(cameraTransform.position.y, SubCamera.getBoundsMin().y + camera.orthographicSize, SubCamera.getBoundsMax().y - camera.orthographicSize), -10f);
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag.Equals("Enemy") || col.gameObject.tag.Equals("Barrel"))
        {
            col.gameObject.GetComponent<EnemyAI>().Hurt(damage);
            BattleManager.activePlayer.shotsTarget++;
            Explode();
            Handheld.Vibrate();
        }
        else if (col.gameObject.tag.Equals("Player") || col.gameObject.tag.Equals("Barrel"))
        {
            Debug.LogError("DUPA: bullet");
            col.gameObject.GetComponent<TankMovement>().Hurt(damage);
            BattleManager.activePlayer.shotsTarget++;
            Explode();
            Handheld.Vibrate();
            Debug.Log(col.gameObject.tag);
        }
        else
        {
            Explode();
        }
    }
    void Explode()
    {
        // EnemyAI's BallisticVel sets timeScale to 1.75 for very fast shots; impact brings it back
        // to normal.
        if (Time.timeScale > 1.0f) Time.timeScale = 1.0f;
        var exp = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
        exp.GetComponent<ExplonsionCollider>().dmg = explosionDamage;
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        // A sped-up shot returns to normal speed however the shell ends.
        if (Time.timeScale > 1.0f) Time.timeScale = 1.0f;
        GameObject.Find("SubCamera").GetComponent<SubCamera>().setUpTargetPoint(
            new Vector2(transform.position.x, transform.position.y)
            );
        timer = 0;
    }
}
