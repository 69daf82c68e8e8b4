/*
 * Counts steps along a walkway; Progress returns true only on the step whose count equals bend.
 */
using UnityEngine;

public class Walkway {
  public int index;
  public int bend;
  public int progress;

  public Walkway(int ind, int bend) {
    index = ind;
    this.bend = bend;
    progress = 0;
  }

  public bool Progress() {
    progress++;
    if(progress==bend) {
      return true;
    } else {
      return false;
    }
  }
}
