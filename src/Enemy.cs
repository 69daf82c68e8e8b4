/*
 * Drives an enemy that hops one grid column at a time. Each frame Update ticks the attack and
 * movement cooldowns, then does one of three things: finishes a turn, advances a hop toward
 * groundTarget, or, when idle, attacks or picks a new target. Movement uses claims: pickTarget
 * claims the destination column on a slice or floater before the hop, landing releases the
 * previous claim, and OnDestroy releases whatever is still held. pickTarget takes candidate
 * directions from ChooseDirection, which records each one in failedDirections so that a retry gets
 * a different direction. Landing on a death column kills the enemy through Damage, which ends in
 * explode. Subclasses override the attack, the effect hooks and the sounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    protected MainPlayer player;
    /// <summary>
    /// When set, the enemy neither claims nor releases slice columns, and Update skips the off-grid
    /// explode check.
    /// </summary>
    public bool ignoreClaims;

    /// <summary>
    /// After each hop's sound, PlayMoveSound plays one of these clips at random with chance
    /// moveSoundProbability.
    /// </summary>
    public AudioClip[] moveSoundClips = null;
    public float moveSoundProbability = 1.0f;
    public AudioClip hopSound = null;
    public AudioClip landingSound = null;
    public AudioClip regularDeathSound = null;
    public Object splashEffectPrefab = null;
    public AudioClip splashSound = null;
    public AudioClip carHitSound = null;

    public int health;

    /// <summary>
    /// Number of slices ahead of the player's slice within which pickTarget lets the enemy move.
    /// </summary>
    public float activationRange;

    public float hopSpeed;
    public float turnSpeed;

    /// <summary>
    /// Bounds of the random pause after each landing, also added after an attack's duration.
    /// </summary>
    public float minHopPeriod;
    public float maxHopPeriod;

    public float minPreferredDistance;
    public float maxPreferredDistance;

    /// <summary>
    /// Animation names. An empty string means nothing is played.
    /// </summary>
    public string idlePose = string.Empty;

    public int primaryAttackDamage = 0;
    public float primaryAttackDuration = 0.0f;
    public float minPrimaryAttackPeriod;
    public float maxPrimaryAttackPeriod;
    public float minPrimaryAttackRange = 0.0f;
    public float maxPrimaryAttackRange;
    public float primaryAttackWarningPeriod;
    public string primaryAttackPose = string.Empty;
    public string primaryAttackAnimation = string.Empty;

    public bool hasSecondaryAttack = false;

    public int secondaryAttackDamage = 0;
    public float secondaryAttackDuration = 0.0f;
    public float minSecondaryAttackPeriod;
    public float maxSecondaryAttackPeriod;
    public float minSecondaryAttackRange = 0.0f;
    public float maxSecondaryAttackRange;
    public float secondaryAttackWarningPeriod;
    public string secondaryAttackPose = string.Empty;
    public string secondaryAttackAnimation = string.Empty;

    /// <summary>
    /// Scales the arc from getHopHeight. The result is still capped at 1.
    /// </summary>
    public float hopHeightMultiplier = 1.0f;

    /// <summary>
    /// Position on the ground grid. transform.position is this plus the hop height.
    /// </summary>
    protected Vector3 groundPosition;

    // target world position (seen by enemy)
    protected Vector3 groundTarget;
    /// <summary>
    /// slice is where the enemy stands and targetSlice is where it is hopping to; they are the same
    /// once a cross-slice hop lands. Update destroys the enemy if either is null.
    /// </summary>
    protected Slice slice;
    protected Slice targetSlice;
    protected bool isTurning;
    protected Vector3 turnDirection;

    /// <summary>
    /// Column indices claimed on slice and targetSlice. On landing, nextClaim becomes curClaim.
    /// </summary>
    protected int curClaim;
    protected int nextClaim;

    /// <summary>
    /// Each flag stays true while its remaining time counts down in Update. The timers only run
    /// during GAME_PLAY.
    /// </summary>
    protected bool movementCoolingDown;
    protected float movementCoolDownRemaining;

    protected bool primaryAttackCoolingDown;
    protected float primaryAttackCoolDownRemaining;
    protected bool secondaryAttackCoolingDown;
    protected float secondaryAttackCoolDownRemaining;
    protected bool isAttacking;

    /// <summary>
    /// Directions already tried in the current pickTarget call. The list is cleared on success and
    /// after every retry is used.
    /// </summary>
    protected List<Direction> failedDirections;

    /// <summary>
    /// Squash applied on landing, then eased back to restScale at unbounceSpeed per second. Start
    /// rescales both by the spawned scale.
    /// </summary>
    private Vector3 bounceScale = new Vector3(1.1f, 0.8f, 1.1f);
    private Vector3 restScale = new Vector3(1.0f, 1.0f, 1.0f);
    private bool isBouncing = false;
    private float unbounceSpeed = 2.0f;
    private bool isTutorialEnemy = false;

    /// <summary>
    /// The floater ridden now and the one being hopped to, with the index claimed on each.
    /// </summary>
    public Floater curFloater = null;
    public Floater nextFloater = null;
    public int nextFloaterClaim;
    public int curFloaterClaim;

    /// <summary>
    /// Set by pickTarget when leaving a floater. The column under the enemy is then claimed in
    /// Update, not in pickTarget.
    /// </summary>
    private bool jumpToLog = false;
    private bool jumpOffLog = false;

    private bool hasPickedTarget = false;
    private bool firstMoveToTarget = false;

    /// <summary>
    /// When false, landing skips targetSlice.Step.
    /// </summary>
    public bool doesStep = true;

    public void MakeTutorialEnemy()
    {
        isTutorialEnemy = true;
    }

    public int Health()
    {
        return health;
    }

    void OnTriggerEnter(Collider other) {

    }

    /// <summary>
    /// Returns true if the enemy is dead, either already or from this hit. A lethal hit runs the
    /// electricity, fire or laser hook and then falls through to explode with the same effect.
    /// </summary>
    virtual public bool Damage(int damage, Vector3 position, Vector3 force, DestructionEffect effect, bool isWeapon = false)
    {
        if (health <= 0)
        {
            return true;
        }
        else
        {
            health -= damage;
            if (health <= 0)
            {
                switch (effect)
                {
                    case DestructionEffect.Electricity:
                        Electrify();
                        goto default;
                    case DestructionEffect.Fire:
                        Burn();
                        goto default;
                    case DestructionEffect.Laser:
                        Melt();
                        goto default;
                    default:
                        explode(force, effect, false);
                        break;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Empty hooks for subclasses, called just before explode on a lethal hit.
    /// </summary>
    virtual protected void Electrify() {

    }

    virtual protected void Burn() {

    }

    virtual protected void Melt() {

    }

    virtual protected void Start()
    {
        player = MainPlayer.Instance;

        movementCoolDownRemaining = 0.0f;
        // Marked as cooling down with zero time left, so the first GAME_PLAY frame frees movement.
        movementCoolingDown = true;

        // The first attacks wait a random period, without the attack duration that Attack adds
        // later.
        primaryAttackCoolDownRemaining = Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
        primaryAttackCoolingDown = true;

        secondaryAttackCoolDownRemaining = Random.Range(minSecondaryAttackPeriod, maxSecondaryAttackPeriod);
        secondaryAttackCoolingDown = true;

        failedDirections = new List<Direction>();

        // The squash and rest scales become relative to the spawned scale, e.g. a prefab at scale
        // 2 squashes to (2.2, 1.6, 2.2).
        bounceScale = Vector3.Scale(transform.localScale, bounceScale);
        restScale = Vector3.Scale(transform.localScale, restScale);

        if (idlePose != string.Empty)
        {
            animation.Play(idlePose);
        }
    }

    /// <summary>
    /// Moves the enemy and its hop target by delta. While a jump-off is pending the target is left
    /// alone, because Update rebuilds it from the shifted groundPosition.
    /// </summary>
    public void Shift(Vector3 delta)
    {
        groundPosition += delta;
        if (!jumpOffLog)
        {
            groundTarget += delta;
        }
        transform.position += delta;
    }

    public Vector3 GroundPosition()
    {
        return groundPosition;
    }

    virtual protected void Update()
    {
        // Tutorial enemies skip all movement, attacks and cleanup.
        if (isTutorialEnemy)
        {
            return;
        }

        // An enemy whose slice or target slice is missing is destroyed.
        if (slice == null || targetSlice == null)
        {
            Destroy(gameObject);
            return;
        }

        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }

        float hopHeight = 0.0f;

        // The cooldowns tick only in GAME_PLAY. In other states that are not paused they freeze,
        // while turning and hopping carry on.
        if (primaryAttackCoolingDown && GameData.gameState == GameState.GAME_PLAY)
        {
            primaryAttackCoolDownRemaining -= Time.deltaTime;
            if (primaryAttackCoolDownRemaining <= 0.0f)
            {
                primaryAttackCoolingDown = false;
            }
        }

        if (hasSecondaryAttack && secondaryAttackCoolingDown && GameData.gameState == GameState.GAME_PLAY)
        {
            secondaryAttackCoolDownRemaining -= Time.deltaTime;
            if (secondaryAttackCoolDownRemaining <= 0.0f)
            {
                secondaryAttackCoolingDown = false;
            }
        }

        if (movementCoolingDown && GameData.gameState == GameState.GAME_PLAY)
        {
            movementCoolDownRemaining -= Time.deltaTime;
            if (movementCoolDownRemaining <= 0.0f)
            {
                movementCoolingDown = false;
            }
        }

        // Turning comes first. The hop only starts once the enemy faces within 1 degree of
        // turnDirection, where it snaps exactly.
        if (isTurning)
        {
            Vector3 newForward = Vector3.RotateTowards(transform.forward, turnDirection, turnSpeed * Time.deltaTime, 0.0f);
            transform.rotation = Quaternion.LookRotation(newForward);

            if (Vector3.Angle(transform.forward, turnDirection) < 1.0f)
            {
                transform.forward = turnDirection;
                isTurning = false;
            }
        }
        else if (groundPosition != groundTarget)
        {
            // Plays the hop sound once at the start of each hop.
            if (firstMoveToTarget)
            {
                PlayMoveSound();
                firstMoveToTarget = false;

                if (idlePose != string.Empty)
                {
                    animation.Play(idlePose);
                }
            }

            if (jumpToLog) {

                Floater floater = targetSlice.FloaterAt(groundTarget.x, 0.0f);

                if (floater != null) {
                    int claim = floater.IndexAt(groundTarget.x);
                    if (floater.Claim(claim))
                    {

                        if (curFloater != null)
                        {
                            curFloater.UnbindEnemy(this);
                        }

                        groundTarget = floater.PositionAt(claim);
                        nextFloater = floater;
                        nextFloater.BindEnemy(this);
                        nextFloaterClaim = claim;
                    }
                }
                jumpToLog = false;
            }

            bool cantClaim = false;
            // Leaving a floater: claim the column nearest the current x on targetSlice. If it is
            // taken, cantClaim holds the enemy in place this frame and the claim is retried next
            // frame.
            if (jumpOffLog) {

                int nextIndex = (int)Mathf.Round(groundPosition.x);
                if (targetSlice.Claim(nextIndex))
                {
                    nextClaim = nextIndex;
                    groundTarget = new Vector3(
                        nextIndex, 
                        targetSlice.SurfaceHeight(), 
                        targetSlice.Index());

                    if (curFloater != null)
                    {
                        curFloater.UnbindEnemy(this);
                    }
                    jumpOffLog = false;
                }
                else {
                    cantClaim = true;
                }
            }

            if (!cantClaim) {
                // MoveTowards lands exactly on groundTarget, which the equality check below relies
                // on.
                groundPosition = Vector3.MoveTowards(groundPosition, groundTarget, Time.deltaTime * hopSpeed);
                if (groundPosition == groundTarget)
                {
                    movementCoolingDown = true;
                    movementCoolDownRemaining = Random.Range(minHopPeriod, maxHopPeriod);

                    if (doesStep)
                    {
                        targetSlice.Step(groundPosition, transform.rotation);
                    }

                    // Releases the claim left behind (floater index or slice column), then
                    // promotes the claim taken at the destination.
                    if (curFloater != null)
                    {
                        curFloater.Unclaim(curFloaterClaim);
                        curFloater = null;
                    }
                    else if (!ignoreClaims)
                    {
                        slice.Unclaim(curClaim);
                    }

                    if (nextFloater != null)
                    {
                        curFloater = nextFloater;
                        curFloater.Bump();
                        curFloaterClaim = nextFloaterClaim;

                        nextFloater = null;
                    }
                    else if (!ignoreClaims)
                    {
                        curClaim = nextClaim;
                    }

                    // Crossing to another slice moves the enemy between the two slices' enemy
                    // lists.
                    if (targetSlice != slice)
                    {
                        slice.RemoveEnemy(this);
                        targetSlice.AddEnemy(this);

                        slice = targetSlice;
                    }

                    transform.localScale = bounceScale;
                    isBouncing = true;

                    // A death column kills the enemy unless it landed on a floater. The damage
                    // equals its full health, and the force pushes down plus the slice's force.
                    if (slice.DeathAt((int)groundPosition.x) && curFloater == null)
                    {
                        Damage(health, transform.position, 50 * Vector3.down + slice.Force(), DestructionEffect.None);

                        if (splashEffectPrefab != null)
                        {
                            Instantiate(splashEffectPrefab, groundPosition, Quaternion.identity);
                            if (splashSound != null)
                            {
                                AudioSource.PlayClipAtPoint(splashSound, transform.position + 0.5f * Vector3.up);
                            }
                        }
                    }
                    else if (landingSound != null)
                    {
                        audio.PlayOneShot(landingSound);
                    }
                }
                else
                {
                    // Mid-hop only: the height comes from the distance still to go.
                    hopHeight = getHopHeight();
                }
            }
        }
        else if (!isAttacking)
        {
            // When an attack is ready, the enemy tries it 8 times in 9, provided the player has
            // started and is alive. The base Attack always returns true, so on that path
            // pickTarget runs only when an override returns false. Otherwise the enemy moves once
            // its movement cooldown ends.
            if (!primaryAttackCoolingDown || (!secondaryAttackCoolingDown && hasSecondaryAttack))
            {
                if (Random.Range(0, 9) != 0 && player.HasStartedPlaying() && !player.IsDead())
                {
                    if (!Attack())
                    {
                        if (!movementCoolingDown)
                        {
                            pickTarget();
                        }
                    }
                }
                else
                {
                    if (!movementCoolingDown) {
                        pickTarget();
                    }
                }
            }
            else
            {
                if (!movementCoolingDown) {
                    pickTarget();
                }
            }
        }

        if (isBouncing)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, restScale, Time.deltaTime * unbounceSpeed);
            if (transform.localScale == restScale)
            {
                isBouncing = false;
            }
        }

        transform.position = groundPosition + Vector3.up * hopHeight;

        // An x below -1 or at 10 or more destroys the enemy through explode, with no force.
        if ((transform.position.x < -1f || transform.position.x >= 10f) && !ignoreClaims)
        {
            explode(Vector3.zero, DestructionEffect.None);
        }
    }

    public void SendToBackgroundLayer()
    {
        if (gameObject == null)
        {
            return;
        }

        // GetComponentsInChildren includes this object's own Transform, so the root and every
        // descendant move to layer 27.
        Transform[] transforms = GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms)
        {
            t.gameObject.layer = 27;
        }
    }

    /// <summary>
    /// Primary wins when both attacks are ready. The cooldown is the attack's duration plus a
    /// random period. Movement is blocked for the same duration plus a hop period, e.g. a duration
    /// of 0.5 and a hop period of 1.2 hold the enemy for 1.7 s. Returns true even when neither
    /// attack was ready.
    /// </summary>
    virtual protected bool Attack()
    {
        if (!primaryAttackCoolingDown)
        {
            if (primaryAttackAnimation != string.Empty)
            {
                animation.Play(primaryAttackAnimation);
            }
            else if (primaryAttackPose != string.Empty)
            {
                animation.Play(primaryAttackPose);
            }
            primaryAttackCoolingDown = true;
            primaryAttackCoolDownRemaining = primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);

            movementCoolingDown = true;
            movementCoolDownRemaining = primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
        }
        else if (!secondaryAttackCoolingDown && hasSecondaryAttack)
        {
            if (secondaryAttackAnimation != string.Empty)
            {
                animation.Play(secondaryAttackAnimation);
            }
            else if (secondaryAttackPose != string.Empty)
            {
                animation.Play(secondaryAttackPose);
            }
            secondaryAttackCoolingDown = true;
            secondaryAttackCoolDownRemaining = secondaryAttackDuration + Random.Range(minSecondaryAttackPeriod, maxSecondaryAttackPeriod);

            movementCoolingDown = true;
            movementCoolDownRemaining = secondaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
        }
        return true;
    }

    protected void pickTarget()
    {
        if (!player.HasStartedPlaying())
        {
            return;
        }

        // If too far from player, don't activate
        if (slice.Index() > player.SliceIndex() + activationRange)
        {
            return;
        }

        if ((player.curSlice() is Starship) && !(slice is Starship))
        {
            // If the player is on the ship, enemies outside of the ship don't move
            return;
        }

        // With retry at 4 the loop body runs at most five times, each on a new direction. One
        // extra direction is fetched after the last try fails.
        int retry = 4;
        Vector3 direction = ChooseDirection();

        for (; retry-- >= 0; direction = ChooseDirection())
        {
            // A zero vector means ChooseDirection had nothing left to offer.
            if (direction == Vector3.zero) {
                continue;
            }

            Vector3 potentialTarget = groundPosition + direction;

            Slice sliceAtTarget = MapGenerator.Instance.SliceAt(potentialTarget.z);

            // Enemies outside a Starship never hop onto one.
            if (sliceAtTarget is Starship && !(slice is Starship))
            {
                continue;

            }

            if (sliceAtTarget != null)
            {
                // Water slices and death columns are never chosen as targets.
                Water water = sliceAtTarget.GetComponent<Water>();
                if (water != null || sliceAtTarget.DeathAt((int)Mathf.Round(potentialTarget.x)))
                {
                    continue;
                }

                if (curFloater != null)
                {
                    // On a floater, the jump-off is set up without a claim; Update claims the
                    // column after the turn. The enemy always turns to face back.
                    jumpOffLog = true;
                    failedDirections.Clear();
                    targetSlice = sliceAtTarget;
                    groundTarget = new Vector3(
                        (int)Mathf.Round(potentialTarget.x),
                        potentialTarget.y,
                        (int)Mathf.Round(potentialTarget.z));
                    turnDirection = Vector3.back;
                    isTurning = true;
                    break;
                }

                // Only a successful Claim commits the hop. With ignoreClaims no claim is taken or
                // recorded.
                if (ignoreClaims || sliceAtTarget.Claim((int)Mathf.Round(potentialTarget.x)))  {
                    failedDirections.Clear();

                    if (!ignoreClaims)
                    {
                        nextClaim = (int)Mathf.Round(potentialTarget.x);
                    }
                    // The target height is the destination slice's surface, and x and z are
                    // rounded to the grid.
                    potentialTarget.y = sliceAtTarget.SurfaceHeight();
                    targetSlice = sliceAtTarget;

                    groundTarget = new Vector3(
                        (int)Mathf.Round(potentialTarget.x),
                        potentialTarget.y,
                        (int)Mathf.Round(potentialTarget.z));

                    // Only a change of direction starts a turn.
                    if (direction != turnDirection)
                    {
                        turnDirection = direction.normalized;
                        isTurning = true;
                    }
                    break;
                }
            }
            else {
                // wait until slice is created
            }
        }
        
        // retry ends up negative once the fifth try has run. The list is then cleared for the next
        // call.
        if (retry < 0)
        {
            failedDirections.Clear();
        }

        hasPickedTarget = true;
        // Set even when nothing was chosen. It only acts once groundPosition differs from
        // groundTarget.
        firstMoveToTarget = true;
    }

    /// <summary>
    /// Records its choice in failedDirections before returning, so the next call from pickTarget
    /// moves on. Once every allowed direction is listed, it returns Direction.None with a zero
    /// vector. Riding a floater always gives back.
    /// </summary>
    virtual protected Vector3 ChooseDirection()
    {
        Vector3 direction = Vector3.zero;
        Direction chosenDirection = Direction.None;

        if (curFloater != null) {
            direction = Vector3.back;
            chosenDirection = Direction.Back;
        }
        else if (slice.Index() == player.SliceIndex() && !player.IsDead())
        {
            // where is the player?

            // first favor going back
            if (!failedDirections.Contains(Direction.Back))
            {
                // On the player's slice only back is offered. Once back has failed, the enemy
                // stays put.
                direction = Vector3.back;
                chosenDirection = Direction.Back;
            }
        }
        else if (slice.Index() < player.SliceIndex())
        {
            // Behind the player's slice: back, then left, then right.
            if (!failedDirections.Contains(Direction.Back))
            {
                direction = Vector3.back;
                chosenDirection = Direction.Back;
            }
            else if (!failedDirections.Contains(Direction.Left))
            {
                direction = Vector3.left;
                chosenDirection = Direction.Left;
            }
            else if (!failedDirections.Contains(Direction.Right))
            {
                direction = Vector3.right;
                chosenDirection = Direction.Right;
            }
        }
        else
        {
            // randomly, we'll just move... i dunno what this will look like
            int whatToDo = Random.Range(0, 4);
            if (whatToDo != 0)
            {
                if (!failedDirections.Contains(Direction.Back))
                {
                    direction = Vector3.back;
                    chosenDirection = Direction.Back;
                }
                else if (!failedDirections.Contains(Direction.Left))
                {
                    direction = Vector3.left;
                    chosenDirection = Direction.Left;
                }
                else if (!failedDirections.Contains(Direction.Right))
                {
                    direction = Vector3.right;
                    chosenDirection = Direction.Right;
                }
            }
            else
            {
                Vector3 playerPosition = player.transform.position;
                float playerRelX = playerPosition.x - groundPosition.x;
                // where is the player?

                if (playerRelX < -0.5f && !failedDirections.Contains(Direction.Left))
                {
                    direction = Vector3.left;
                    chosenDirection = Direction.Left;
                }
                else if (playerRelX > 0.5f && !failedDirections.Contains(Direction.Right))
                {
                    direction = Vector3.right;
                    chosenDirection = Direction.Right;
                }
                else if (!failedDirections.Contains(Direction.Back))
                {
                    direction = Vector3.back;
                    chosenDirection = Direction.Back;
                }
            }
        }
        // Direction.None is recorded too when nothing was chosen.
        failedDirections.Add(chosenDirection);
        return direction;
    }

    /// <summary>
    /// horizRatio is the horizontal distance left. For a one-unit hop, 1 - (2d - 1)^2 is 0 at both
    /// ends and 1 halfway, e.g. d = 0.25 gives 0.75 before the multiplier. The result is clamped to
    /// 0..1.
    /// </summary>
    private float getHopHeight()
    {
        float horizRatio = new Vector3(groundPosition.x - groundTarget.x, 0.0f, groundPosition.z - groundTarget.z).magnitude;
        return Mathf.Min(1.0f, Mathf.Max(0.0f, (1.0f - Mathf.Pow(2.0f * horizRatio - 1.0f, 2.0f)) * hopHeightMultiplier));
    }

    /// <summary>
    /// Releases every claim the enemy may hold: its column, the pending column, and the claims and
    /// bindings on both floaters.
    /// </summary>
    virtual protected void OnDestroy()
    {
        if (slice != null && !ignoreClaims)
        {
            slice.Unclaim(curClaim);
        }

        if (targetSlice != null && !ignoreClaims)
        {
            targetSlice.Unclaim(nextClaim);
        }

        if (curFloater != null)
        {
            curFloater.Unclaim(curFloaterClaim);
            curFloater.UnbindEnemy(this);
        }

        if (nextFloater != null)
        {
            nextFloater.Unclaim(nextFloaterClaim);
            nextFloater.UnbindEnemy(this);
        }
    }

    /// <summary>
    /// Plays the death sound, then starts each Gibs child and pushes it with force. An Explosion
    /// effect rotates the force randomly for each gib. The enemy is destroyed afterwards.
    /// </summary>
    virtual protected void explode(Vector3 force, DestructionEffect effect, bool isWeapon = false)
    {
        PlayRegularDeathSound();

        Gibs[] gibObjects = GetComponentsInChildren<Gibs>();
        foreach (Gibs gibObject in gibObjects)
        {
            Quaternion torquePerturbation = Quaternion.identity;
            if (effect == DestructionEffect.Explosion)
            {
                torquePerturbation = Random.rotation;
            }
            gibObject.StartGibbing();
            gibObject.AddForce(torquePerturbation * force, ForceMode.Force);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Only during GAME_PLAY. The hop sound plays on every hop if set, followed by one random clip
    /// with chance moveSoundProbability.
    /// </summary>
    protected virtual void PlayMoveSound()
    {
        if (GameData.gameState != GameState.GAME_PLAY)
        {
            return;
        }

        if (audio != null && hopSound != null)
        {
            audio.PlayOneShot(hopSound);
        }

        if (Random.Range(0f, 1f) < moveSoundProbability && audio != null && moveSoundClips.Length > 0)
        {
            audio.PlayOneShot(moveSoundClips[Random.Range(0, moveSoundClips.Length)]);
        }
    }

    /// <summary>
    /// PlayClipAtPoint uses its own temporary source, so the sound keeps playing after explode
    /// destroys the enemy. It plays half a unit above the enemy.
    /// </summary>
    protected virtual void PlayRegularDeathSound()
    {
        if (regularDeathSound != null)
        {
            AudioSource.PlayClipAtPoint(regularDeathSound, transform.position + Vector3.up * 0.5f);
        }
    }
}
