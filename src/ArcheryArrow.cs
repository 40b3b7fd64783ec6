/*
 * Moves a fired arrow each physics step and, only on the owner's client, detects what it hits.
 * StartFly records the launch point, which also serves as the in-flight flag: a zero startPos
 * means the arrow is not flying. The arrow flies straight until it is farther than effectiveRange
 * from that point, then sinks by gravity and turns to face its motion. A hit on a player or body
 * part hides the arrow and applies damage; any other hit leaves it at the hit point for 30 seconds
 * before it is hidden.
 */
using System;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ArcheryArrow : MonoBehaviour {

    private ObscuredFloat speed = 10f;
    private ObscuredVector3 startPos = Vector3.zero;
    private ObscuredFloat effectiveRange = 4f;
    private ObscuredFloat gravity = 0.04f;
    public MonoPlayer owner;
    private ObscuredInt damage = 0;
    private float lifeTime;
    private bool autoDestroy;
    private int weaponId = -1;

    /// <summary>
    /// Call this once the arrow is in place; until then FixedUpdate only runs the lifetime check.
    /// </summary>
    public void StartFly(ObscuredInt hitDamage, int weapon) {
        startPos = transform.position;
        damage = hitDamage;
        weaponId = weapon;
    }

    void FixedUpdate() {
        if (autoDestroy) {
            autoDestroy = false;
            Destroy(gameObject);
            return;
        }

        if (startPos != Vector3.zero) {
            Vector3 oldPos = transform.position;
            // Inside FixedUpdate the delta is the physics step, so with speed 10 and a 0.02 s step
            // the arrow advances 0.2 units each step.
            transform.position += transform.forward * speed * Time.deltaTime;

            // Past 4 units from the launch point, each step also lowers the arrow by gravity times
            // the step. It is then re-aimed along the step it just took, so it tilts down as it
            // falls.
            if (Vector3.Distance(startPos, transform.position) > effectiveRange) {                
                transform.position += new Vector3(0, -gravity * Time.deltaTime, 0);
                Vector3 dir = transform.position - oldPos;
                dir.Normalize();
                transform.forward = dir;
            }

            // Only the owner's copy casts rays, so damage is sent once rather than from every
            // client.
            if (owner != null && owner.IsMine()) {
                int mask = ~(Utils.WEAPON_HIT_IGNORE_LAYERS);
                RaycastHit hit;
                Ray ray = new Ray(transform.position, transform.forward);
                // The ray reaches one step's length ahead of the new position, catching what the
                // arrow would reach on the next step.
                if (Physics.Raycast(ray, out hit, speed * Time.deltaTime, mask)) {
                    Collider targetCollider = hit.collider;
                    Collider collider = targetCollider;
                    GameObject targetGo = targetCollider.gameObject;
                    int layer = targetGo.layer;
                    if (layer == Utils.BODY_PART_LAYER || layer == Utils.PLAYER_LAYER) {
                        gameObject.SetActive(false);
                        
                        // A body-part hit is redirected to the root object's collider when that
                        // root is on the player layer, because MonoPlayer is looked up on the
                        // collider.
                        if (layer == Utils.BODY_PART_LAYER) {
                            Transform parent = targetCollider.transform.root;
                            if (parent.gameObject.layer == Utils.PLAYER_LAYER) {
                                collider = parent.GetComponent<Collider>();
                            }
                        }

                        MonoPlayer targetPlayer = collider.GetComponent<MonoPlayer>();
                        // The hit direction is the reverse of the surface normal, and the owner's
                        // view id identifies the shooter.
                        targetPlayer.TakeDamage(damage, -hit.normal, Vector3.zero, Vector3.zero, true, false, weaponId, owner.GetPhotonView().viewID);
                    } else if (layer == Utils.SHIELD_LAYER) {
                        transform.position = hit.point;
                        // Parenting to the shield keeps the arrow stuck in it while the shield
                        // moves.
                        transform.parent = hit.transform;
                        lifeTime = Time.time + 30f;
                    } else {
                        transform.position = hit.point;
                        lifeTime = Time.time + 30f;
                    }
                    // Clearing startPos ends the flight, so later steps run only the lifetime
                    // countdown.
                    startPos = Vector3.zero;
                }
            }
        } else if (lifeTime < Time.time && lifeTime != 0) {
            // Zero means no countdown is running, so the arrow is hidden only once.
            lifeTime = 0;
            gameObject.SetActive(false);
        }
    }

    public bool IsFlying() {
        return startPos != Vector3.zero;
    }

    /// <summary>
    /// Destruction happens on the next FixedUpdate, before any movement or hit test.
    /// </summary>
    public void SetAutoDestroy() {
        autoDestroy = true;
        owner = null;
    }
}
