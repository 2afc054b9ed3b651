/*
 * Punching tool mounted on a tank's cannon. InitalizePuncher spawns the prefab under the "canon"
 * child and records the owner's team. Punch then arms a static flag and plays the punch animation.
 * While the flag is set, the first ongoing contact with a matching target shoves that target
 * sideways, points the camera at it, marks BattleManager as hit and clears the flag.
 */
using UnityEngine;
using AssemblyCSharp;

public class Puncher : MonoBehaviour, ITool {

    private Animator animator;
    /// <summary>
    /// Static, so one armed punch is shared by every Puncher instance and consumed by whichever one
    /// collides first.
    /// </summary>
    public static bool animationStarted = false;

    private GameObject tool;
    private bool punch;
    private int parentTeamNumber;

    void Awake(){
        animator = GetComponent<Animator>();
    }

    void Start() {}

    void Update() {
        if (animationStarted) {
            if (punch) {
                Debug.LogError("punch");
                punch = false;
            }
        }
    }

    public void InitializeMP(int index) {
        if (BattleManager.isMP) {
            if (BattleManager.turn != MultiplayerManager.myPos) {
                InitalizePuncher(GameObject.Find("BattleManager").GetComponent<BattleManager>().getActiveTank(), index);
            }
        }
    }

    public void Punch() {
        animationStarted = true;
        animator.SetTrigger("SetPunch");
    }

    public GameObject InitalizePuncher(GameObject parent, int index) {
        Transform canon = parent.transform.FindChild("canon");

        tool = new GameObject();
        tool = Instantiate(BattleManager.ammoPrefabs[index], canon.position, canon.rotation) as GameObject;
        Debug.LogError("parent: " + parent.transform.localScale);
        Debug.LogError("canon: " + canon.localScale);
        Debug.LogError("puncher: " + tool.transform.localScale);
        // Set before parenting. SetParent keeps the world transform by default, so the tool keeps
        // a world scale of 1 whatever the cannon's scale.
        tool.transform.localScale = Vector3.one;

        animator = tool.GetComponent<Animator>();
        parentTeamNumber = parent.GetComponent<TankMovement>().teamNumber;

        tool.transform.SetParent(canon);
        Debug.LogError("puncher: " + transform.localScale);

        return tool;
    }
    
    public void DestroyTool() {
        if (tool != null)
            DestroyObject(tool);
    }

    void OnCollisionEnter2D(Collision2D col) {
        // Since && binds tighter than ||, the team check applies only to Barrel; any Player or
        // Enemy contact matches.
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "Enemy"
            || col.gameObject.tag == "Barrel" && BattleManager.activePlayer.activeTankIndex != parentTeamNumber) {
            punch = true;
        }
    }

    void OnCollisionStay2D(Collision2D col) {
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "Enemy"
                || col.gameObject.tag == "Barrel" && BattleManager.activePlayer.activeTankIndex != parentTeamNumber) {
            if (animationStarted) {
                col.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                // The sign of the root's x scale gives the push direction, so a negative x scale
                // reverses the 5000 force.
                col.gameObject.GetComponent<Rigidbody2D>().AddForce(transform.root.localScale.x * Vector2.right * 5000);
                animationStarted = false;
                GameObject.Find("AudioManager").GetComponent<AudioManager>().PlayPuncher();
                Camera.main.GetComponent<FollowCamera>().target = col.gameObject;
                BattleManager.wasHit = true;
            }
        }
    }
}
