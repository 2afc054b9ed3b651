/*
 * A shell that only does the camera chase. Awake takes the camera from the child named "Camera"
 * and switches off MainCamera. FixedUpdate puts that camera on the shell, and LateUpdate clamps it
 * inside the SubCamera bounds. There is no damage, collision handling or lifetime timer here; the
 * shell goes away once it passes the horizontal bounds. OnDestroy then lowers a raised timeScale
 * and passes the last position to SubCamera.
 */
using UnityEngine;

public class Bullet2 : MonoBehaviour
{
    private Camera camera;
    private Vector2 dir;
    private Transform cameraTransform;
    private Transform toFollow;
    private float interpVelocity;
    private Vector3 offset;
    private Vector3 cameraPosition;
    private Vector3 cameraRot;
    /// <summary>
    /// Static, so one value is shared by every Bullet2.
    /// </summary>
    public static bool explosionDmg;
    bool isFollowing;
    // Use this for initialization
    void Awake()
    {
        // Requires a child named "Camera"; without one, Find returns null and the GetComponent
        // call fails.
        camera = transform.Find("Camera").GetComponent<Camera>();
        cameraTransform = transform.Find("Camera");
        GameObject.Find("MainCamera").GetComponent<Camera>().enabled = false;

    }
    void Start()
    {
        isFollowing = true;
        cameraPosition = cameraTransform.position;
        toFollow = transform;
        cameraRot = cameraTransform.localEulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
            dir = GetComponent<Rigidbody2D>().velocity;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            if (transform.position.x > SubCamera.getBoundsMax().x || transform.position.x < SubCamera.getBoundsMin().x)
            {
                isFollowing = false;
                // Leaving the bounds horizontally removes the shell, and OnDestroy then reports
                // this position.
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

            cameraTransform.position = new Vector3(transform.position.x, transform.position.y, posNoZ.z);
        }
    }
    void LateUpdate()
    {
        // The camera is a child of the rotating shell, so its rotation is reset to zero each frame
        // to keep the view level.
        cameraTransform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        float CamWidth = camera.orthographicSize * ((float)Screen.width / (float)Screen.height);
        cameraTransform.position = new Vector3(Mathf.Clamp(cameraTransform.position.x, SubCamera.getBoundsMin().x + CamWidth, SubCamera.getBoundsMax().x - CamWidth), Mathf.Clamp(cameraTransform.position.y, SubCamera.getBoundsMin().y + camera.orthographicSize, SubCamera.getBoundsMax().y - camera.orthographicSize), -10f);
    }
    void OnDestroy()
    {
        if (Time.timeScale > 1.0f) Time.timeScale = 1.0f;
        GameObject.Find("SubCamera").GetComponent<SubCamera>().setUpTargetPoint(
            new Vector2(transform.position.x, transform.position.y)
            );
    }
}
