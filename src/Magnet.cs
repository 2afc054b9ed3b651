/*
 * Spawns a magnet tool at the active tank's bullet spawn and drives its pull. InitalizeMagnet
 * instantiates the prefab chosen by index, mirrors its x scale to the tank and parents it under
 * the spawn point. startMagnet then sets the "SetMagnet" animator flag, arms the collider script
 * on the first child and sets BattleManager.wasHit, which stopMagnet clears. InitializeMP spawns
 * only in multiplayer and only when the current turn is not this device's position.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using AssemblyCSharp;

public class Magnet : MonoBehaviour, ITool {
	private GameObject tool;
	private Animator animator;
	private GameObject startPoint;
	private Vector3 moveTo;
	private bool start;
	private Vector3 parentPos;

	// Use this for initialization
	private void Awake() {
		animator = GetComponent<Animator>();
	}

	private void Start () {
		startPoint = transform.GetChild(0).gameObject;
	}

	// Update is called once per frame
	private void Update () {

	}

	public void InitializeMP(int index)
	{
		if(BattleManager.isMP && BattleManager.turn!=MultiplayerManager.myPos)
		{
			tool = InitalizeMagnet(GameObject.Find("BattleManager").GetComponent<BattleManager>().getActiveTank(),index);
		}
	}

	public GameObject InitalizeMagnet(GameObject parent, int index)
	{
		Transform parentRoot = parent.transform.FindChild("canon").Find("bulletSpawn");
		
		tool = Instantiate(BattleManager.ammoPrefabs[index],parentRoot.position,parentRoot.rotation) as GameObject;
		// Multiplying by the tank's x scale mirrors the tool with the tank: a prefab x scale of 1
		// under a tank scaled -1 becomes -1.
		Vector3 toolScale = tool.transform.localScale;
		toolScale.x *= parent.transform.localScale.x;
		tool.transform.localScale = toolScale;
		tool.transform.SetParent(parentRoot);
		// Replaces the animator fetched in Awake with the spawned tool's, so startMagnet and
		// stopMagnet drive the spawned object once this has run.
		animator = tool.GetComponent<Animator>();
		parentPos = parentRoot.position;
		return tool;
	}

	public void startMagnet(){
		animator.SetBool("SetMagnet", true);
		// The object's name decides which script to arm: a name containing "Blue" arms
		// MagnetBlueCollider, any other name arms MagnetCollider. Both are read from child 0, the
		// object Start caches as startPoint.
		if(gameObject.name.Contains("Blue"))
		{
			MagnetBlueCollider mc = transform.GetChild(0).gameObject.GetComponent<MagnetBlueCollider>();
			mc.useMagnetForce(true);
		}
		else
		{
			MagnetCollider mc = transform.GetChild(0).gameObject.GetComponent<MagnetCollider>();
			mc.useMagnetForce(true);
		}
		BattleManager.wasHit = true;
	}

	public void stopMagnet(){
		animator.SetBool("SetMagnet", false);
		BattleManager.wasHit = false;
	}

	public void DestroyTool()
	{
		if(tool!=null)
			DestroyObject (tool);

	}


}
