/*
 * Re-arms the hurt flag of the tanks or layer-10 bodies it touches, so their next Hurt applies
 * damage again, and removes itself from mr when destroyed.
 */
using UnityEngine;
public class SingleRocket : MonoBehaviour {
	public MultiRocket mr;
	// Use this for initialization
	void Start () {
        Physics2D.IgnoreLayerCollision(0, 8);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "Player" || col.gameObject.tag == "Barrel") 
		{
			col.gameObject.GetComponent<TankMovement>().canHurt = true;
			return;
		}

        if (col.gameObject.layer == 10)
        {
            col.gameObject.GetComponent<EnemyAI>().canHurt = true;
        }
    }
	
	void OnDestroy()
    {
		mr.RemoveRocket(gameObject);
    }
	
}
