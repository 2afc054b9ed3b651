/*
 * Applies an explosion's damage. The spawner sets dmg, and each qualifying collider entering the
 * trigger either hurts its root object's tank or destroys a power-up.
 */
using UnityEngine;
public class ExplonsionCollider : MonoBehaviour
{
    float radius;
    public int dmg;
    // Use this for initialization
    void Start()
    {
        radius = GetComponentInParent<CircleCollider2D>().radius;
        // Physics2D.IgnoreLayerCollision is global, so from the first explosion on, layers 9 and 8
        // stop colliding everywhere.
        Physics2D.IgnoreLayerCollision(9, 8);

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The type checks are exact, so only EdgeCollider2D and PolygonCollider2D count. The
        // root's tag selects EnemyAI or TankMovement; otherwise an object on layer 11 gets
        // PowerUp.DestroyWithExp.
        if (
            col.GetType() == typeof(EdgeCollider2D)
            ||
            col.GetType() == typeof(PolygonCollider2D)
            )

        {
            GameObject root = col.gameObject.transform.root.gameObject;
            
            if (root.tag == "Enemy")
            {
                Handheld.Vibrate();
				root.GetComponent<EnemyAI> ().Hurt (dmg);
            }
            else if (root.tag == "Player")
            {
                Handheld.Vibrate();
                Debug.LogError("DUPA: epxl");
                root.GetComponent<TankMovement>().Hurt(dmg);
            }
            else if (col.gameObject.layer == 11)
            {
                col.gameObject.GetComponent<PowerUp>().DestroyWithExp();
            }
        }
    }
    int setDamageLevel(float distance)
    {
        return 1;
    }
    void OnDestroy()
    {
    }
}
