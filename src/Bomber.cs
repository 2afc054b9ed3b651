/*
 * Turns its object into a bomb. A hit on anything on layer 12 or 9 fires the animator's "start"
 * trigger. Once the public explode flag is true, Update replaces the object with the explosion
 * prefab, which carries explosionDmg.
 */
using UnityEngine;

public class Bomber : MonoBehaviour
{
    public GameObject explosion;
    public int explosionDmg;
    public bool explode;
    Animator animator;
    float radius;
    float timer = 0;
    bool timerStart=false;
    // Use this for initialization
    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (explode)
        {
            Explode();
        }
    }
    public void Explode()
    {
        Debug.LogError("minetaboom");
        // Destroy takes effect at the end of the frame, so transform.position below still holds
        // the bomb's position.
        Destroy(gameObject);
        var exp = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
        exp.GetComponent<ExplonsionCollider>().dmg = explosionDmg;
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        int layer = col.gameObject.layer;
        if(layer==12 || layer == 9)
            animator.SetTrigger("start");
    }
}
