/*
 * Plays the tankShoot animation whenever the left mouse button is released.
 */
using UnityEngine;

public class shotAnimation : MonoBehaviour {

	public Animation anim;

	void Start () {
	
	}
	
	void Update () {
		if (Input.GetMouseButtonUp (0)) {
			anim.Play("tankShoot");
		}
	}
}
