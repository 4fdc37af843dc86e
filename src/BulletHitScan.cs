/*
 * On start, sweeps a sphere once along the player's aim vector and applies effects to the first
 * thing it meets. A hit pushes its rigidbody, subtracts health when the object has a Health
 * component, and spawns this object's explosion at the hit point; each effect is skipped when its
 * component is absent.
 */
using UnityEngine;

public class BulletHitScan : MonoBehaviour
{

    public string targetTag = "Enemy";
    public float distance = 500.0f;
    public float sphereRadius = 1f;
    public int damage = 1;
    public float explosionForce = 5;
    public float explosionRadius = 2;

    // Use this for initialization
    void Start()
    {
        TargetCheck();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void TargetCheck()
    {
        RaycastHit hit = new RaycastHit();

        // The sphere of sphereRadius lets near misses count. Layers named Player, UI, Water and
        // AimAssist are excluded from the sweep.
        if (Physics.SphereCast(transform.position, sphereRadius, ShipInput.Instance.AimVector, out hit, distance, UnityTool.LayerMaskSelectAllBut("Player")))
        {
            if (hit.rigidbody != null)
            {
                hit.rigidbody.AddExplosionForce(explosionForce, hit.point, explosionRadius);
            }

            Health hitHealth = hit.transform.gameObject.GetComponent<Health>();
            if (hitHealth != null)
            {
                hitHealth.SubtHealth(damage);
            }

            ExplodeAtPosition explode = gameObject.GetComponent<ExplodeAtPosition>();
            if (explode != null)
            {
                explode.Explode(hit.point);
            }
        }
    }
}
