/*
 * Fires hitscan shots. Each of concurrentShots rays is cast on layers 9 to 11, and its hits are
 * processed nearest first, damaging each enemy on the ray once. A ray stops at the first enemy
 * unless the weapon pierces, or at an obstacle it cannot pierce, and a tracer is drawn to that
 * point. Ammo is decremented on every call, and true is returned once it reaches zero.
 */
using UnityEngine;

public class InstantWeapon : Weapon {
  public int concurrentShots;
  public float spreadAngle;
  public Color tracerStartColor;
  public Color tracerEndColor;
  public float tracerDuration;
  /// <summary>
  /// multiplies the force of the hit (default is 500)
  /// </summary>
  public float stoppingPower;

  public SoundType shootSoundType;
  public Object hitObject;

  protected override bool attack(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction) {
    float traversedDist;
    // if concurrent shots>1, then draw the tracers from the hero transform
    if(concurrentShots > 1) {
      shotOrigin = visualOrigin;
      traversedDist = 0.0f;
    } else {
      // determine how long the line is that was traversed when the weapon was fired
      Vector3 traversedLine = Vector3.Project(visualOrigin - shotOrigin, direction);
      traversedDist = traversedLine.magnitude;
    }

    // tracking the number of kills that were made
    System.Collections.Generic.List<Enemy> enemiesKilled = new System.Collections.Generic.List<Enemy>();
    int numEnemiesKilled = 0;

    if(ammo > 0) {
      SoundsManager.PlaySound(shootSoundType, 1f);
      for(int i=0;i<concurrentShots;i++) {
        // tracking the enemies that are hit by this specific shot
        System.Collections.Generic.List<Enemy> shotEnemies = new System.Collections.Generic.List<Enemy>();

        Vector3 shootDirection;
        if(concurrentShots==1) {
          // A single shot lands at a random angle within plus or minus half the spread.
          shootDirection = Quaternion.AngleAxis(Random.Range(0.0f,1.0f)*spreadAngle-spreadAngle*0.5f,Vector3.up)*direction;
        } else {
          // Several shots are spaced evenly, so 3 shots over 30 degrees go at -10, 0 and 10
          // degrees.
          shootDirection = Quaternion.AngleAxis(((float)i+0.5f)/(float)concurrentShots*spreadAngle-spreadAngle*0.5f,Vector3.up)*direction;
        }
        Vector3 endPoint = visualOrigin+shootDirection*range;
        System.Collections.Generic.List<RaycastHit> hits = new System.Collections.Generic.List<RaycastHit>();
        int enemyLayerMask = 1 << 9; // enemy
        enemyLayerMask |= 1 << 10; // obstacle
        enemyLayerMask |= 1 << 11; // walkable
        RaycastHit[] shotHits = Physics.RaycastAll(shotOrigin, shootDirection, range, enemyLayerMask);
        foreach(RaycastHit hit in shotHits) {
          hits.Add(hit);
        }

        bool stopShot = false;
        while(hits.Count>0 && !stopShot) {
          // RaycastAll returns hits in no set order, so each pass picks the closest remaining hit.
          RaycastHit nextHit = hits[0];
          foreach(RaycastHit hit in hits) {
            if(hit.distance<nextHit.distance) {
              nextHit = hit;
            }
          }
          Enemy enemy = nextHit.collider.gameObject.GetComponent<Enemy>();
          // An enemy with several colliders on the ray is damaged only once per shot.
          if(enemy!=null && !shotEnemies.Contains(enemy)) {
            shotEnemies.Add(enemy);
            bool killedEnemy = enemy.Damage(damage,nextHit.point,shootDirection*500.0f*stoppingPower,destructionEffect,true);

            // Kills are counted once per enemy across all concurrent shots.
            if(killedEnemy && !enemiesKilled.Contains(enemy)) {
              enemiesKilled.Add(enemy);
              numEnemiesKilled++;
            }
            PlayFleshImpactSound();
            if(piercing == Piercing.NONE) {
              endPoint = visualOrigin+shootDirection*(nextHit.distance-traversedDist);
              stopShot = true;
            }
          } else {
            Obstacle obstacle = nextHit.collider.gameObject.GetComponent<Obstacle>();
            if(obstacle != null) {
              if(hitObject!=null) {
                Instantiate(hitObject,visualOrigin + shootDirection * (nextHit.distance - traversedDist),
                    Quaternion.LookRotation(shootDirection));
              }
              if(!obstacle.CanPierce(piercing)) {
                // should be the last thing that we hit
                endPoint = nextHit.point;
                endPoint = visualOrigin+shootDirection*(nextHit.distance-traversedDist);
                stopShot = true;
              }
            }
          }
          hits.Remove(nextHit);
        }
        // Tracer duration is at least 0.05 seconds, even when tracerDuration is zero.
        LineFader.Create(visualOrigin,endPoint,Mathf.Max(tracerDuration,0.05f),tracerStartColor,tracerEndColor);
      }
    }

    return --ammo <= 0;
  }
}
