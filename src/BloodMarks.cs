/*
 * Turns particle collisions into blood pools. For each collision point it takes a pool of the
 * configured type from the level controller and places and orients it on the hit surface. It then
 * stretches the pool randomly, resets it and parents it to the object hit.
 */
using UnityEngine;

public class BloodMarks : MonoBehaviour
{
	public Transform bloodDroplet;
    public BLOOD_TYPE type;

	ParticleCollisionEvent[] collisionEvents = new ParticleCollisionEvent[16];

	void OnParticleCollision( GameObject other )
	{
		int safeLength = GetComponent<ParticleSystem>().GetSafeCollisionEventSize();
		// The buffer only grows, up to the size the particle system reports as safe, so no
		// collision event is cut off.
		if( collisionEvents.Length < safeLength )
			collisionEvents = new ParticleCollisionEvent[safeLength];

		int numCollisionEvents = GetComponent<ParticleSystem>().GetCollisionEvents( other, collisionEvents );

		for( int i = 0; i < numCollisionEvents; i++ )
		{
			Vector3 intersection = collisionEvents[i].intersection;

			BloodPool bloodPool = @global.gameController.GetLevelController().SpawnBloodPool(type);

            bloodPool.transform.parent.position = intersection;
            // Turns the pool's up axis onto the surface normal so it lies flat on walls and
            // slopes.
            bloodPool.transform.parent.rotation = Quaternion.FromToRotation(Vector3.up, collisionEvents[i].normal);

            // x and z get the same factor from 0.9 to 1.9; e.g. 1.5 turns a 1×1 footprint into
            // 1.5×1.5 and leaves the height unchanged.
            float random = Random.Range(0.9f, 1.9f);
			bloodPool.transform.parent.localScale = new Vector3(bloodPool.transform.parent.localScale.x * random, bloodPool.transform.parent.localScale.y, bloodPool.transform.parent.localScale.z * random);

			bloodPool.Reset();

			// Parenting comes last so the pool follows the hit object after being placed in world
			// space.
			bloodPool.transform.parent.parent = other.transform;
		}
	}
}
