/*
 * Handles a playable hero's presentation and attack gating. The public PrimaryAttack and
 * SecondaryAttack both route through Attack. Attack fires only while the trigger is held and the
 * shared timer has reached primaryAttackPeriod; it then plays an animation and calls the
 * overridable primaryAttack or secondaryAttack. Update advances that timer and bobs the hero when
 * hoverMagnitude is non-zero. The animation pickers also store which attack transform matches the
 * chosen pose, and the attack-transform getters read that index back. Sound pickers either cycle
 * through their arrays or pick at random, and LoadHero instantiates a hero prefab from Resources
 * by index.
 */
using UnityEngine;
using System.Collections;

public class Hero : MonoBehaviour {
  public string[] primaryAttackAnimations;
  private int primaryAttackAnimationIndex;
  public bool cyclePrimaryAttackAnimations;
  public string[] secondaryAttackAnimations;
  private int secondaryAttackAnimationIndex;
  public bool cycleSecondaryAttackAnimations;
  public string idlePose = string.Empty;
  public AudioClip[] primaryAttackAudios;
  private int primaryAttackAudioIndex;
  public bool cyclePrimaryAttackAudio;
  public AudioClip[] secondaryAttackAudios;
  private int secondaryAttackAudioIndex;
  public bool cycleSecondaryAttackAudio;
  public AudioClip[] primaryAttackMissAudios;
  private int primaryAttackMissAudioIndex;
  public bool cyclePrimaryAttackMissAudio;
  public AudioClip[] secondaryAttackMissAudios;
  private int secondaryAttackMissAudioIndex;
  public bool cycleSecondaryAttackMissAudio;
  public AudioClip[] hopAudios;
  public AudioClip[] fastHopAudios;
  public AudioClip deathSound;
  public AudioClip[] additionalMovementSounds;
  /// <summary>
  /// Chance per AdditionalMovementSound call that a clip is returned rather than null.
  /// </summary>
  public float additionalMovementSoundProbability = 1.0f;
  public Transform[] primaryAttackTransforms;
  public Transform[] secondaryAttackTransforms;
  public float hopSpeedMultipler = 1.0f;
  public float hopHeightMultiplier = 1.0f;
  public bool doesStep = true;
  public Object[] startPickups;
  public GameObject[] parts;

  // Hovering
  public float hoverSpeed;
  public float hoverMagnitude;
  /// <summary>
  /// Time into the current hover cycle, kept below one sine period by Update.
  /// </summary>
  private float hoverParam;
  /// <summary>
  /// Centre line of the bob, set once in Start.
  /// </summary>
  private Vector3 basePos;
  private bool hovering = false;

  // Weapons
  public float primaryAttackRange;
  public int primaryAttackDamage;
  public float primaryAttackPeriod;
  public DestructionEffect primaryAttackDestructionEffect;
  public float primaryAttackForceMultiplier;
  public ImpactStrength impactStrength;
  /// <summary>
  /// Seconds since the last attack that fired, capped at primaryAttackPeriod by Update. Primary and
  /// secondary attacks share this single timer.
  /// </summary>
  private float timeSinceAttack;
  private bool triggerDown;

  /// <summary>
  /// Resource paths indexed by LoadHero; an index past the end loads entry 0.
  /// </summary>
  private static string[] heroPaths = {
    "Prefabs/Heroes/Luke",
    "Prefabs/Heroes/Solo",
    "Prefabs/Heroes/C3P0",
    "Prefabs/Heroes/Princess",
    "Prefabs/Heroes/Pilot",
    "Prefabs/Heroes/Lando",
    "Prefabs/Heroes/Squid",
    "Prefabs/Heroes/Obi",
    "Prefabs/Heroes/Soldier",
    "Prefabs/Heroes/R2D2",
    "Prefabs/Heroes/Chewy",
    "Prefabs/Heroes/Kirk",
    "Prefabs/Heroes/BlueShirt",
    "Prefabs/Heroes/RedShirt",
    "Prefabs/Heroes/Yoda"
  };

  #region Persistent Level Settings
  public bool cycleHopAudio = false;
  private int hopAudioIndex;
  private int fastHopAudioIndex;
  /// <summary>
  /// Index of the transform matching the last primary pose, written by PlayPrimaryAttackAnimation
  /// and read by PrimaryAttackTransform.
  /// </summary>
  private int primaryAttackTransformIndex;
  private int secondaryAttackTransformIndex;
  #endregion


  /// <summary>
  /// Reports whether the trigger is held, not whether an attack actually fired.
  /// </summary>
  public bool IsAttacking() {
    return triggerDown;
  }

  public virtual void TriggerDown() {
    triggerDown = true;
  }

  public virtual void TriggerUp() {
    triggerDown = false;
  }

  void Attack(Vector3 offset, Vector3 direction, bool primary) {
    // player could have released the trigger between starting and releasing a drag, so go back to content
    if(!triggerDown) {
      return;
    }

    // Shots start from the main player's position shifted by offset, not from this hero's
    // transform.
    Vector3 shotOrigin = MainPlayer.Instance.transform.position+offset;

    // reset the time when we can attack
    if(timeSinceAttack>=primaryAttackPeriod) {
      if(primary) {
        PlayPrimaryAttackAnimation();
        primaryAttack(shotOrigin,direction);
      } else {
        PlaySecondaryAttackAnimation();
        secondaryAttack(shotOrigin,direction);
      }
      // The timer restarts only here, so calls made during the cooldown are dropped rather than
      // queued.
      timeSinceAttack = 0.0f;
    }
  }

  /// <summary>
  /// Cycling walks the clips in order and wraps, so with 3 clips the indices go 0, 1, 2, 0. The
  /// other attack and miss sound methods follow the same scheme, each with its own array and index.
  /// </summary>
  protected void PlayPrimaryAttackSound() {
    if(primaryAttackAudios.Length>0) {
      // cycle
      if(cyclePrimaryAttackAudio) {
        audio.PlayOneShot(primaryAttackAudios[primaryAttackAudioIndex]);
        primaryAttackAudioIndex = (primaryAttackAudioIndex+1)%primaryAttackAudios.Length;
      } else { // random
        audio.PlayOneShot(primaryAttackAudios[Random.Range(0,primaryAttackAudios.Length)]);
      }
    }
  }

  protected void PlaySecondaryAttackSound() {
    if(secondaryAttackAudios.Length>0) {
      // cycle
      if(cycleSecondaryAttackAudio) {
        audio.PlayOneShot(secondaryAttackAudios[secondaryAttackAudioIndex]);
        secondaryAttackAudioIndex = (secondaryAttackAudioIndex+1)%secondaryAttackAudios.Length;
      } else { // random
        audio.PlayOneShot(secondaryAttackAudios[Random.Range(0,secondaryAttackAudios.Length)]);
      }
    }
  }

  protected void PlayPrimaryAttackMissSound() {
    if(primaryAttackMissAudios.Length>0) {
      // cycle
      if(cyclePrimaryAttackMissAudio) {
        audio.PlayOneShot(primaryAttackMissAudios[primaryAttackMissAudioIndex]);
        primaryAttackMissAudioIndex = (primaryAttackMissAudioIndex+1)%primaryAttackMissAudios.Length;
      } else { // random
        audio.PlayOneShot(primaryAttackMissAudios[Random.Range(0,primaryAttackMissAudios.Length)]);
      }
    }
  }

  protected void PlaySecondaryAttackMissSound() {
    if(secondaryAttackMissAudios.Length>0) {
      // cycle
      if(cycleSecondaryAttackMissAudio) {
        audio.PlayOneShot(secondaryAttackMissAudios[secondaryAttackMissAudioIndex]);
        secondaryAttackMissAudioIndex = (secondaryAttackMissAudioIndex+1)%secondaryAttackMissAudios.Length;
      } else { // random
        audio.PlayOneShot(secondaryAttackMissAudios[Random.Range(0,secondaryAttackMissAudios.Length)]);
      }
    }
  }

  public void PrimaryAttack(Vector3 offset, Vector3 direction) {
    Attack(offset,direction,true);
  }

  public void SecondaryAttack(Vector3 offset, Vector3 direction) {
    Attack(offset,direction,false);
  }

  /// <summary>
  /// Subclasses supply the real attack; the base version only logs.
  /// </summary>
  protected virtual void primaryAttack(Vector3 shotOrigin, Vector3 direction) {
    Debug.Log("Base primary attack");
  }

  protected virtual void secondaryAttack(Vector3 shotOrigin, Vector3 direction) {
    Debug.Log("Base secondary attack");
  }

  public AudioClip AdditionalMovementSound() {
    // With no clips, or when the roll is not below the probability, the result is null.
    if(additionalMovementSounds.Length>0 && Random.Range(0.0f,1.0f)<additionalMovementSoundProbability) {
      return additionalMovementSounds[Random.Range(0,additionalMovementSounds.Length)];
    }
    return null;
  }

  /// <summary>
  /// Advances the index before reading it, so cycling starts at the second clip: with 3 clips it
  /// returns 1, 2, 0, 1. The index moves even when cycleHopAudio is off and a random clip is
  /// returned. Returns null if the requested array is empty.
  /// </summary>
  public AudioClip HopAudio(bool fast) {
    if(fast && fastHopAudios.Length>0) {
      fastHopAudioIndex = (fastHopAudioIndex+1)%fastHopAudios.Length;
      return fastHopAudios[cycleHopAudio?fastHopAudioIndex:Random.Range(0,fastHopAudios.Length)];
    } else if(!fast && hopAudios.Length>0) {
      hopAudioIndex = (hopAudioIndex+1)%hopAudios.Length;
      return hopAudios[cycleHopAudio?hopAudioIndex:Random.Range(0,hopAudios.Length)];
    }
    return null;
  }

  public AudioClip DeathAudio() {
    return deathSound;
  }

  public virtual float HopMultiplier() {
    return hopHeightMultiplier;
  }

  /// <summary>
  /// Falls back to element 0 when the stored index is past the end, as happens with more attack
  /// animations than transforms. With no transforms at all, it returns the hero's own transform.
  /// </summary>
  public Transform PrimaryAttackTransform() {
    if(primaryAttackTransforms.Length>0) {
      if(primaryAttackTransformIndex<primaryAttackTransforms.Length) {
        return primaryAttackTransforms[primaryAttackTransformIndex];
      } else {
        return primaryAttackTransforms[0];
      }
    }
    return transform;
  }

  public Transform SecondaryAttackTransform() {
    if(secondaryAttackTransforms.Length>0) {
      if(secondaryAttackTransformIndex<secondaryAttackTransforms.Length) {
        return secondaryAttackTransforms[secondaryAttackTransformIndex];
      } else {
        return secondaryAttackTransforms[0];
      }
    }
    return transform;
  }

  public IEnumerator WaitThenPlayIdlePose(float waitTime) {
    yield return new WaitForSeconds(waitTime);
    PlayIdlePose();
  }

  public void PlayIdlePose() {
    if(idlePose!=string.Empty) {
      animation.Play(idlePose);
    }
  }

  /// <summary>
  /// Sets primaryAttackTransformIndex to the chosen pose's index, so the shot leaves from the
  /// matching transform. When cycling, the current index is used and then advanced; otherwise one
  /// random index picks both the pose and the transform.
  /// </summary>
  public void PlayPrimaryAttackAnimation() {
    if(primaryAttackAnimations.Length>0) {
      string poseName;
      if(cyclePrimaryAttackAnimations) {
        poseName = primaryAttackAnimations[primaryAttackAnimationIndex];
        primaryAttackTransformIndex = primaryAttackAnimationIndex;
        primaryAttackAnimationIndex = (primaryAttackAnimationIndex+1)%primaryAttackAnimations.Length;
      } else {
        primaryAttackTransformIndex = Random.Range(0,primaryAttackAnimations.Length);
        poseName = primaryAttackAnimations[primaryAttackTransformIndex];
      }
      animation.Play(poseName);
      if(idlePose!=string.Empty) {
        // Returns to the idle pose once the attack clip's length has passed.
        StartCoroutine(WaitThenPlayIdlePose(animation.GetClip(poseName).length));
      }
    } else if(primaryAttackTransforms.Length>0) {
      // With no attack animations but several transforms, each attack moves to the next transform,
      // so two transforms alternate.
      primaryAttackTransformIndex = (primaryAttackTransformIndex+1)%primaryAttackTransforms.Length;
    }
  }

  public void PlaySecondaryAttackAnimation() {
    if(secondaryAttackAnimations.Length>0) {
      string poseName;
      if(cycleSecondaryAttackAnimations) {
        poseName = secondaryAttackAnimations[secondaryAttackAnimationIndex];
        secondaryAttackTransformIndex = secondaryAttackAnimationIndex;
        secondaryAttackAnimationIndex = (secondaryAttackAnimationIndex+1)%secondaryAttackAnimations.Length;
      } else {
        secondaryAttackTransformIndex = Random.Range(0,secondaryAttackAnimations.Length);
        poseName = secondaryAttackAnimations[secondaryAttackTransformIndex];
      }
      animation.Play(poseName);
      // Scheduled without checking idlePose; PlayIdlePose itself does nothing when it is empty.
      StartCoroutine(WaitThenPlayIdlePose(animation.GetClip(poseName).length));
    }
  }

  public void Hide() {
    for(int i=0;i<parts.Length;i++) {
      parts[i].renderer.enabled = false;
    }
  }

  public void Toggle() {
    // Flips each part independently, so parts that are already out of step stay out of step.
    for(int i=0;i<parts.Length;i++) {
      parts[i].renderer.enabled = !parts[i].renderer.enabled;
    }
  }

  public virtual void Char() {
    for(int i=0;i<parts.Length;i++) {
      // Reading renderer.material gives each renderer its own material instance, so only this
      // hero's parts turn black.
      parts[i].renderer.material.color = Color.black;
    }
  }

  public virtual void Die(DeathState deathType) {
    // Only crumbling breaks parts apart; parts without a Gibs component are left as they are.
    if(deathType==DeathState.Crumble) {
      for(int i=0;i<parts.Length;i++) {
        Gibs gibs = parts[i].GetComponent<Gibs>();
        if(gibs!=null) {
          gibs.StartGibbing();
          // An upward push of 100, plus a random spin of up to 50 on each axis.
          gibs.AddForce(Vector3.up*100.0f,ForceMode.Force);
          gibs.AddTorque(new Vector3(Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f))*50.0f);
        }
      }
    }
    // Silences every audio source under the hero, including any on the hero itself.
    AudioSource[] sources = GetComponentsInChildren<AudioSource>();
    foreach(AudioSource source in sources) {
      source.enabled = false;
    }
    // Stops the bob wherever it currently is.
    hovering = false;
    hoverParam = 0.0f;
  }

  #region Monobehaviour

  protected virtual void Start() {
    hoverParam = 0.0f;
    // Offsetting by hoverMagnitude makes the sine's lowest point the starting position. With a
    // magnitude of 0.2, the hero moves between its start and 0.4 above it.
    basePos = transform.localPosition+Vector3.up*hoverMagnitude;
    // A zero magnitude leaves hovering off, so Update skips the bob.
    if(hoverMagnitude!=0.0f) {
      hovering = true;
    }
  }

  protected virtual void Update() {
    // While paused, neither the hover nor the attack timer advances.
    if(GameData.gameState == GameState.PAUSED) {
      return;
    }

    if(hovering) {
      hoverParam += Time.deltaTime;
      // Wrapping at the sine's period, 2π/hoverSpeed, keeps the value bounded without a jump.
      hoverParam %= 2.0f*Mathf.PI/hoverSpeed;
      transform.localPosition = basePos+Vector3.up*hoverMagnitude*Mathf.Sin(hoverParam*hoverSpeed);
    }

    if(timeSinceAttack!=primaryAttackPeriod) {
      // MoveTowards stops exactly at primaryAttackPeriod, so the >= test in Attack passes once the
      // period has elapsed. With a 0.5 second period, the next attack is allowed after 0.5
      // unpaused seconds.
      timeSinceAttack = Mathf.MoveTowards(timeSinceAttack,primaryAttackPeriod,Time.deltaTime);
    }
  }

  #endregion

  #region instantiation

  public static Hero LoadHero(int ind, Vector3 position, Quaternion rotation) {
    // An index that is too high loads the first hero instead.
    if(ind>=heroPaths.Length) {
      ind = 0;
    }
    // Resources.Load returns an Object, so the instantiated clone is cast to GameObject before its
    // Hero component is read.
    GameObject charObj = Instantiate(Resources.Load(heroPaths[ind]),position,rotation) as GameObject;
    Hero hero = charObj.GetComponent<Hero>();

    return hero;
  }

  #endregion

}
