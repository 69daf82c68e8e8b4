/*
 * Adds a vertical sine bob to a Character around its starting local position. The bob runs after
 * the base update, only while the game is unpaused, and stops at death.
 */
using UnityEngine;

public class HoveringCharacter : Character {
  private float hoverParam;
  public float hoverSpeed = 1.0f;
  public float hoverMagnitude = 1.0f;
  private Vector3 basePos;
  private bool hovering = true;

  protected override void Start () {
    base.Start();
    hoverParam = 0.0f;
    // The start point is the centre of the bob, so it moves equally above and below.
    basePos = transform.localPosition;
  }

  // Update is called once per frame
  protected override void Update () {
    if(GameData.gameState == GameState.PAUSED) {
      return;
    }

    base.Update();

    if(hovering) {
      hoverParam += Time.deltaTime;
      hoverParam %= 2.0f*Mathf.PI/hoverSpeed;
      transform.localPosition = basePos+Vector3.up*hoverMagnitude*Mathf.Sin(hoverParam*hoverSpeed);
    }
  }

  public override void Die(DeathState deathType) {
    base.Die(deathType);
    hovering = false;
    hoverParam = 0.0f;
  }
}
