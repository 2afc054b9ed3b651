/*
 * Tool that lets the active tank fly. InitalizePropeller spawns the propeller prefab under the
 * tank's "tools" child and caches the tank and its animator, which On needs, so it must run first.
 * On locks the tank's rotation, flags its ground detector as flying and starts the sound; Off
 * reverses these.
 */
using UnityEngine;
using AssemblyCSharp;

public class Propeller : MonoBehaviour, ITool {
    private GameObject tool, parent;
    private Animator animator;
    private  int indx;

    public bool isActive { get; private set; }

    void Awake(){}

	void Start () {}

	void Update () {
		
	}

    /// <summary>
    /// In multiplayer, only clients whose position isn't the current turn build the propeller here,
    /// on whichever tank BattleManager reports as active.
    /// </summary>
    public void InitializeMP(int index) {
        if (BattleManager.isMP) {
            if (BattleManager.turn != MultiplayerManager.myPos) {
                tool = InitalizePropeller(GameObject.Find("BattleManager").GetComponent<BattleManager>().getActiveTank(), index);
            }
        }
    }

    public void On() {
        animator.SetBool("start", true);
        isActive = true;
        parent.GetComponent<Rigidbody2D>().fixedAngle = true;
        parent.transform.Find("groundDetector").GetComponent<GroundDetector>().isFlying = true;
        GameObject.Find("AudioManager").GetComponent<AudioManager>().PlayTankPropeller();
    }

    public void Off() {
        // Re-reads the active tank, so Off does not depend on InitalizePropeller having run.
        parent = GameObject.Find("BattleManager").GetComponent<BattleManager>().getActiveTank();
        Debug.Log("Dupa: "+parent+" "+animator);
        isActive = false;
        parent.GetComponent<Rigidbody2D>().fixedAngle = false;
        // Gravity is set back to 1 here, although On itself does not change it.
        parent.GetComponent<Rigidbody2D>().gravityScale = 1f;
        parent.transform.Find("groundDetector").GetComponent<GroundDetector>().isFlying = false;
        GameObject.Find("AudioManager").GetComponent<AudioManager>().Stop();
    }

    public GameObject InitalizePropeller(GameObject parent, int index) {
        Transform tools = parent.transform.FindChild("tools");
        Quaternion rotation = parent.transform.localRotation;

        tool = Instantiate(BattleManager.ammoPrefabs[index], tools.position, rotation) as GameObject;
        tool.transform.SetParent(tools);
        this.parent = parent;
        indx = index;

        animator = tool.GetComponent<Animator>();

        return tool;
    }

    public void DestroyTool() {
        if (tool != null)
            DestroyObject(tool);
    }

    /// <summary>
    /// Delegates to Off.
    /// </summary>
    public void dupa() {
        Off();
    }
}
