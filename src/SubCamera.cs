/*
 * A secondary camera that jumps to a target object or point and, after one second, asks
 * BattleManager to change tank. Awake disables it, and the setUp methods enable it and disable
 * MainCamera. Start reads the map's Bounds collider into static fields, and setUpTargetPoint uses
 * them to keep the view inside the map.
 */
using UnityEngine;

public class SubCamera : MonoBehaviour
{
    BattleManager bm;

    public float interpVelocity;
    public float minDistance;
    public float followDistance;
    public GameObject target;
    public bool isTarget;
    public Vector3 offset;
    Vector3 targetPos;
    float time = 0f;


    BoxCollider2D Bounds;
    /// <summary>
    /// These are static, so other code can read the map limits through getBoundsMin and
    /// getBoundsMax without a reference; whichever instance runs Start last sets them.
    /// </summary>
    private static Vector2 min;
    private static Vector2 max;

    private void Awake()
    {
        GetComponent<AudioListener>().enabled = false;
        GetComponent<Camera>().enabled = false;
        bm = GameObject.Find("BattleManager").GetComponent<BattleManager>();
    }

    // Use this for initialization
    void Start () {
        Bounds = GameObject.Find("Map(Clone)").transform.FindChild("Bounds").GetComponent<BoxCollider2D>();
        min = Bounds.bounds.min;
        max = Bounds.bounds.max;
        time = 0;
    }
	
	/// <summary>
	/// Counts time since a setUp call (Time.deltaTime inside FixedUpdate gives the fixed step).
	/// After 1 second ChangeTank runs once, and clearing isTarget stops further calls.
	/// </summary>
	void FixedUpdate () {

        if (isTarget)
        {
            time += Time.deltaTime;
            if (time >= 1)
            {
                bm.ChangeTank();
                isTarget = false;
            }
        }
    }

    public static Vector2 getBoundsMin()
    {
        return min;
    }

    public static Vector2 getBoundsMax()
    {
        return max;
    }

    public void setUpTarget(GameObject obj)
    {
        target = obj;
        isTarget = true;
        time = 0;

        GameObject.Find("MainCamera").GetComponent<Camera>().enabled = false;
        GameObject.Find("SubCamera").GetComponent<Camera>().enabled = true;

        // z of -10 puts the camera in front of the 2D scene. This variant does not clamp to the
        // bounds.
        transform.position = new Vector3(target.transform.position.x, target.transform.position.y, -10f);
    }

    public void setUpTargetPoint(Vector2 point)
    {
        isTarget = true;
        time = 0;
        GameObject.Find("MainCamera").GetComponent<Camera>().enabled = false;
        GameObject.Find("SubCamera").GetComponent<Camera>().enabled = true;
        transform.position = new Vector3(point.x, point.y, -10f);
        float vertExtent = GetComponent<Camera>().orthographicSize;
        // Half-width of the view, from the orthographic half-height and the screen aspect. Size 5
        // on 1920x1080 gives 8.89, so with bounds x -20..20 the centre is clamped to
        // -11.11..11.11.
        float horzExtent = vertExtent * Screen.width / Screen.height;
        transform.position = new Vector3(
        Mathf.Clamp(transform.position.x, min.x + horzExtent, max.x - horzExtent),
        Mathf.Clamp(transform.position.y, min.y + GetComponent<Camera>().orthographicSize, max.y - GetComponent<Camera>().orthographicSize),
        -10f);
    }

}
