using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with no fields or logic of its own.
/// </summary>
public class PowerShootBar : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
