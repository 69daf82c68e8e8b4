/*
 * Passes hits from projectiles on this piece to the Turret on it or on a parent, and records a
 * kill on the killing hit.
 */
using UnityEngine;

public class TurretTop : MonoBehaviour
{
	Turret turret;

	// Use this for initialization
	void Start ()
	{
		turret = GetComponentInParent<Turret> ();
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (turret == null) {
			return;
		}	
		
		Projectile proj = other.gameObject.GetComponent<Projectile> ();
		
		if (proj != null) {
			// Damage returns true only on the hit that kills, so RecordKill runs once per turret.
			bool killed = turret.Damage (proj.Damage ());
            if( killed )
            {
				GameServiceManager.Instance.RecordKill();            
            }
            
		}
	}

}
