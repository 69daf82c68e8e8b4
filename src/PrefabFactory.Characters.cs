/*
 * Builds in code the template objects for enemies, heroes, weapon pickups, shots and effects, and
 * hands out copies through the Create methods, each of which instantiates one template.
 * BuildCharacterPrefabs fixes the build order: shots and effects first, then the explosion, gibs
 * and grenade, then enemies, pickups and heroes, because later templates store references to
 * earlier ones. The templates stay live at the origin and are not destroyed here. Small static
 * builders at the end make each object with its components, colliders, bodies, animation clips and
 * named sounds.
 */
using UnityEngine;

/// <summary>
/// The characters and effects half of the factory: enemies, heroes, weapon pickups, shots, explosions and effects.
/// </summary>
public partial class PrefabFactory
{
	GameObject gunnerPrefab, snowGunnerPrefab, sandGunnerPrefab, grenadierPrefab, sandMeleePrefab, redMeleePrefab, walkerPrefab, yetiPrefab;
	GameObject bulletPrefab, splashPrefab, sparkPrefab, beamPrefab, explosionPrefab, tireGibPrefab, grenadePrefab;
	GameObject lineFaderPrefab, lightningPrefab, glowPrefab, groundShockPrefab, zombieShockPrefab;
	GameObject[] pickupPrefabs; // pistol, shotgun, lightning gun, RPG (Pickup's weapon indices)

	public GameObject CreateGunner() { return (GameObject)Instantiate(gunnerPrefab); }
	public GameObject CreateSnowGunner() { return (GameObject)Instantiate(snowGunnerPrefab); }
	public GameObject CreateSandGunner() { return (GameObject)Instantiate(sandGunnerPrefab); }
	public GameObject CreateGrenadier() { return (GameObject)Instantiate(grenadierPrefab); }
	public GameObject CreateSandMelee() { return (GameObject)Instantiate(sandMeleePrefab); }
	public GameObject CreateRedMelee() { return (GameObject)Instantiate(redMeleePrefab); }
	public GameObject CreateWalker() { return (GameObject)Instantiate(walkerPrefab); }
	public GameObject CreateYeti() { return (GameObject)Instantiate(yetiPrefab); }
	public GameObject CreateLineFader() { return (GameObject)Instantiate(lineFaderPrefab); }
	public GameObject CreateLightningEffect() { return (GameObject)Instantiate(lightningPrefab); }
	public GameObject CreateExplosion() { return (GameObject)Instantiate(explosionPrefab); }
	public GameObject CreateGrenade() { return (GameObject)Instantiate(grenadePrefab); }
	public GameObject CreateGlowEffect() { return (GameObject)Instantiate(glowPrefab); }
	public GameObject CreateGroundShockEffect() { return (GameObject)Instantiate(groundShockPrefab); }
	public GameObject CreateZombieShockEffect() { return (GameObject)Instantiate(zombieShockPrefab); }
	/// <summary>
	/// weapon indexes pickupPrefabs directly, so only 0 to 3 are valid and any other value throws.
	/// </summary>
	public GameObject CreatePickup(int weapon) { return (GameObject)Instantiate(pickupPrefabs[weapon]); }

	/// <summary>Prefabs for what a scene places itself: a car's explosionObject and tireGib, a turret's projectile.</summary>
	public GameObject ExplosionPrefab { get { return explosionPrefab; } }
	public GameObject TireGibPrefab { get { return tireGibPrefab; } }
	public GameObject EnemyBulletPrefab { get { return bulletPrefab; } }

	private void BuildCharacterPrefabs()
	{
		// Shots and effects first: enemies, heroes and weapons hold them.
		splashPrefab = Effect("Splash", 1f);
		sparkPrefab = Effect("HitSpark", 0.3f);
		beamPrefab = Part("Beam", null, Vector3.zero, typeof(LineRenderer), typeof(Beam));
		lineFaderPrefab = Part("LineFader", null, Vector3.zero, typeof(LineRenderer), typeof(LineFader));
		// The fader gets two vertices for a straight line, and the lightning line gets 12 points
		// for its perturbed path.
		lineFaderPrefab.GetComponent<LineRenderer>().SetVertexCount(2);
		lightningPrefab = Part("LightningEffect", null, Vector3.zero, typeof(LineRenderer), typeof(LightningEffect));
		lightningPrefab.GetComponent<LineRenderer>().SetVertexCount(12);
		lightningPrefab.GetComponent<LightningEffect>().perturbPeriod = 0.05f;
		lightningPrefab.GetComponent<LightningEffect>().perturbAmount = 0.1f;
		glowPrefab = Part("GlowEffect", null, Vector3.zero, typeof(Light), typeof(GlowEffect));
		groundShockPrefab = Part("GroundShockEffect", null, Vector3.zero, typeof(Light), typeof(ParticleSystem), typeof(GroundShockEffect));
		zombieShockPrefab = Part("ZombieShockEffect", null, Vector3.zero, typeof(Light), typeof(ParticleSystem), typeof(ZombieShockEffect));
		// The three light effects share one colour and a range of 2.
		foreach (GameObject g in new[] { glowPrefab, groundShockPrefab, zombieShockPrefab })
		{
			g.light.color = new Color(0.5f, 0.7f, 1f, 1f);
			g.light.range = 2f;
		}

		// The bullet's trigger sits on a kinematic body, so it reports trigger contacts while
		// EnemyProjectile moves it through its transform.
		bulletPrefab = Part("EnemyBullet", null, Vector3.zero, typeof(EnemyProjectile), typeof(Renderer));
		bulletPrefab.layer = 26;
		Body(bulletPrefab, true).AddComponent<SphereCollider>().radius = 0.15f;
		bulletPrefab.GetComponent<SphereCollider>().isTrigger = true;

		explosionPrefab = Part("Explosion", null, Vector3.zero, typeof(Explosion), typeof(Light), typeof(ParticleSystem));
		Explosion explosion = explosionPrefab.GetComponent<Explosion>();
		explosion.duration = 1f;
		explosion.damageRadius = 1f;
		explosion.damage = 3;
		// Damage reaches layers 9, 10 and 11; 9 is the layer NewEnemy gives every enemy.
		explosion.damageLayerMask = (1 << 9) | (1 << 10) | (1 << 11);
		explosionPrefab.light.color = new Color(1f, 0.6f, 0.2f, 1f);
		explosionPrefab.light.intensity = 4f;
		Body(explosionPrefab, true).AddComponent<SphereCollider>().radius = 1.5f;   // the trigger that sets off cars
		explosionPrefab.GetComponent<SphereCollider>().isTrigger = true;

		tireGibPrefab = Part("TireGib", null, Vector3.zero, typeof(Renderer), typeof(Gibs));
		// Unlike the bullet's body, the tire gib's body is non-kinematic, so physics moves it.
		Box(Body(tireGibPrefab, false), Vector3.zero, new Vector3(0.3f, 0.3f, 0.1f));

		// Thrown with 550 x distance in one frame's force: this mass lands it about that far away.
		grenadePrefab = Part("Grenade", null, Vector3.zero, typeof(Grenade), typeof(Renderer));
		Body(grenadePrefab, false).GetComponent<Rigidbody>().mass = 5.75f;
		// The collider is solid rather than a trigger, so landing calls Grenade.OnCollisionEnter.
		grenadePrefab.AddComponent<SphereCollider>().radius = 0.1f;

		// Enemies need the bullet and splash templates built above. BuildPickupPrefabs must run
		// before BuildHeroPrefabs, because NewHero gives the Soldier pickupPrefabs[0], which would
		// not exist yet otherwise.
		BuildEnemyPrefabs();
		BuildPickupPrefabs();
		BuildHeroPrefabs();
		// Makes one clip per SoundType value, in the order Enum.GetValues returns them (by
		// underlying value), each named after the value's name in lower case.
		SoundsManager.clips = System.Array.ConvertAll((SoundType[])System.Enum.GetValues(typeof(SoundType)), t => Sound(t.ToString().ToLower()));
	}

	void BuildEnemyPrefabs()
	{
		// The arguments after the name are height, health, minimum and maximum attack range, and
		// warning period. Here a 1-high gunner with 1 health shoots from 0.5 to 6 units after a
		// 1-second warning.
		Gunner gunner = NewEnemy<Gunner>("Gunner", 1f, 1, 0.5f, 6f, 1f, "idle", "aim", "shoot");
		Gun(gunner);
		gunnerPrefab = gunner.gameObject;

		gunner = NewEnemy<Gunner>("SnowGunner", 1f, 2, 0.5f, 6f, 1.2f, "idle", "aim", "shoot");
		// This overrides the hopSpeed of 4 that NewEnemy set, so it has to come after that call.
		gunner.hopSpeed = 3f;
		Gun(gunner);
		snowGunnerPrefab = gunner.gameObject;

		gunner = NewEnemy<Gunner>("SandGunner", 1f, 1, 0.5f, 5f, 0.8f, "idle", "aim", "shoot");
		Gun(gunner);
		sandGunnerPrefab = gunner.gameObject;

		Grenadier grenadier = NewEnemy<Grenadier>("Grenadier", 1f, 1, 1.5f, 3.5f, 1f, "idle", "windup", "throw");
		// The hand sits 1.2 up and 0.2 forward.
		grenadier.handTransform = Part("Hand", grenadier.transform, new Vector3(0f, 1.2f, 0.2f)).transform;
		grenadierPrefab = grenadier.gameObject;

		sandMeleePrefab = NewMelee("SandMelee", 1);
		// The damage argument replaces NewEnemy's default primaryAttackDamage of 1.
		redMeleePrefab = NewMelee("RedMelee", 2);

		// The walker strides over everything (it claims no lane, Walker.Create): its legs squash what they land on.
		Walker walker = NewEnemy<Walker>("Walker", 2f, 6, 2f, 7f, 1.5f, "idle", "aim", "fire");
		walker.ignoreClaims = true;
		// These override NewEnemy's defaults: activation range 6, hop speed 4 and hop periods of
		// 0.8 to 1.6.
		walker.activationRange = 8f;
		walker.hopSpeed = 2f;
		walker.hopHeightMultiplier = 0.3f;
		walker.minHopPeriod = 1.5f;
		walker.maxHopPeriod = 2.5f;
		walker.headPivot = Part("HeadPivot", walker.transform, new Vector3(0f, 1.8f, 0f)).transform;
		// Two muzzles under the head pivot, 0.3 to each side and 0.5 forward, so they turn with
		// the head.
		walker.muzzleTransforms = new[] {
			Part("MuzzleLeft", walker.headPivot, new Vector3(-0.3f, 0f, 0.5f)).transform,
			Part("MuzzleRight", walker.headPivot, new Vector3(0.3f, 0f, 0.5f)).transform };
		walker.bulletProjectile = bulletPrefab;
		walker.shootAudio = Sound("walkerShoot");
		Body(walker.gameObject, true);   // one kinematic body: the legs' trigger reaches the player, never the walker itself
		Box(Part("Legs", walker.transform, Vector3.zero, typeof(WalkerLegs)), new Vector3(0f, 0.25f, 0f), new Vector3(0.9f, 0.5f, 0.9f)).isTrigger = true;
		walkerPrefab = walker.gameObject;

		// A 1.5-high yeti with 3 health whose attack reaches from 0.5 to 1.5 units.
		Yeti yeti = NewEnemy<Yeti>("Yeti", 1.5f, 3, 0.5f, 1.5f, 0.8f, "idle", "roar", "grab");
		yeti.grabHitSound = Sound("yetiGrabHit");
		yeti.grabMissSound = Sound("yetiGrabMiss");
		yetiPrefab = yeti.gameObject;
	}

	/// <summary>An enemy root on layer 9 with its class, tuning, clips [idle, attack pose, attack animation, more...], sounds and sleeping gibs.</summary>
	T NewEnemy<T>(string name, float height, int health, float minRange, float maxRange, float warning, params string[] clips) where T : Enemy
	{
		// Each enemy carries its own AudioSource beside its class.
		GameObject g = Part(name, null, Vector3.zero, typeof(T), typeof(AudioSource));
		g.layer = 9;
		// The box is centred at half the height so it rests on the origin: height 2 gives centre 1
		// and spans 0 to 2.
		Box(g, new Vector3(0f, height * 0.5f, 0f), new Vector3(0.7f, height, 0.7f));
		Clips(g, clips);
		T e = g.GetComponent<T>();
		e.health = health;
		e.activationRange = 6f;
		e.hopSpeed = 4f;
		e.turnSpeed = 10f;
		e.minHopPeriod = 0.8f;
		e.maxHopPeriod = 1.6f;
		e.minPreferredDistance = 1f;
		e.maxPreferredDistance = 4f;
		// clips must hold at least three names, because the first three become the idle pose,
		// attack pose and attack animation; fewer throws.
		e.idlePose = clips[0];
		e.primaryAttackPose = clips[1];
		e.primaryAttackAnimation = clips[2];
		e.primaryAttackDamage = 1;
		e.primaryAttackDuration = 0.5f;
		// Secondary periods copy the primary ones, 2 to 3.5 seconds.
		e.minPrimaryAttackPeriod = e.minSecondaryAttackPeriod = 2f;
		e.maxPrimaryAttackPeriod = e.maxSecondaryAttackPeriod = 3.5f;
		e.minPrimaryAttackRange = minRange;
		e.maxPrimaryAttackRange = maxRange;
		e.primaryAttackWarningPeriod = warning;
		// Sound names are the lowercased name plus a suffix, so Gunner gives gunnerHop, gunnerLand
		// and gunnerDeath.
		string s = name.ToLower();
		e.hopSound = Sound(s + "Hop");
		e.landingSound = Sound(s + "Land");
		e.regularDeathSound = Sound(s + "Death");
		e.moveSoundClips = Sounds(s + "Grunt1", s + "Grunt2");
		e.moveSoundProbability = 0.3f;
		e.splashEffectPrefab = splashPrefab;
		e.splashSound = Sound("splash");
		e.carHitSound = Sound("carHit");
		AddGibs(g.transform, height);
		return e;
	}

	void Gun(Gunner gunner)
	{
		gunner.muzzleTransform = Part("Muzzle", gunner.transform, new Vector3(0f, 0.5f, 0.45f)).transform;
		gunner.bulletProjectile = bulletPrefab;
		// Named from the object's name, so SnowGunner gets snowgunnerShoot.
		gunner.shootAudio = Sound(gunner.name.ToLower() + "Shoot");
	}

	GameObject NewMelee(string name, int damage)
	{
		// Five clips: the first three fill the shared pose and animation fields, and the warn and
		// attack pairs are also kept in warnAnims and attackAnims.
		Melee melee = NewEnemy<Melee>(name, 1f, 2, 0.5f, 1.5f, 0.8f, "idle", "warn1", "attack1", "warn2", "attack2");
		melee.primaryAttackDamage = damage;
		melee.warnAnims = new[] { "warn1", "warn2" };
		melee.attackAnims = new[] { "attack1", "attack2" };
		// RedMelee gives redmeleeHit and redmeleeMiss.
		melee.attackHitSound = Sound(name.ToLower() + "Hit");
		melee.attackMissSound = Sound(name.ToLower() + "Miss");
		return melee.gameObject;
	}

	/// <summary>A child "Gibs" (asleep until the death) of three pieces stacked over the height.</summary>
	static Gibs AddGibs(Transform parent, float height)
	{
		GameObject gibs = Part("Gibs", parent, Vector3.zero, typeof(Gibs), typeof(ParticleSystem), typeof(ParticleFix));
		gibs.GetComponent<Gibs>().startAsleep = true;
		for (int i = 0; i < 3; i++)
		{
			// Pieces are centred at (i + 0.5) / 3 of the height, which for height 1 gives about
			// 0.17, 0.5 and 0.83.
			GameObject piece = Part("Gib" + i, gibs.transform, new Vector3(0f, height * (i + 0.5f) / 3f, 0f), typeof(Renderer));
			// Each piece gets a non-kinematic body and a 0.25 box.
			Box(Body(piece, false), Vector3.zero, Vector3.one * 0.25f);
		}
		return gibs.GetComponent<Gibs>();
	}

	void BuildHeroPrefabs()
	{
		// These nine heroes share the same beam tuning: 1 damage, range 8, period 0.3, laser
		// effect and no piercing.
		foreach (string name in new[] { "Solo", "Princess", "Pilot", "Lando", "Squid", "Soldier", "Kirk", "BlueShirt", "RedShirt" })
		{
			NewBeamHero(name, 1, 8f, 0.3f, DestructionEffect.Laser, Piercing.NONE);
		}
		// These two deal 2 damage and pierce enemies; the first has range 3, the second range 8.
		NewBeamHero("R2D2", 2, 3f, 0.5f, DestructionEffect.Electricity, Piercing.ENEMIES);
		NewBeamHero("Chewy", 2, 8f, 0.5f, DestructionEffect.Explosion, Piercing.ENEMIES);
		foreach (string name in new[] { "Luke", "Obi", "Yoda" })
		{
			NewMeleeHero(name, 2, 1.5f, 0.3f, DestructionEffect.Laser, true);
		}
		// The last argument decides whether a melee hero can deflect projectiles; only this one
		// cannot.
		NewMeleeHero("C3P0", 1, 1.2f, 0.5f, DestructionEffect.None, false);
	}

	void NewBeamHero(string name, int damage, float range, float period, DestructionEffect effect, Piercing piercing)
	{
		BeamHero hero = NewHero<BeamHero>(name, damage, range, period, effect);
		hero.primaryAttackEffect = beamPrefab;
		hero.primaryAttackPiercing = piercing;
	}

	void NewMeleeHero(string name, int damage, float range, float period, DestructionEffect effect, bool deflects)
	{
		MeleeHero hero = NewHero<MeleeHero>(name, damage, range, period, effect);
		hero.primaryAttackEffects = new[] { sparkPrefab };
		hero.secondaryAttackEffects = new GameObject[0];
		hero.canDeflectProjectiles = deflects;
	}

	/// <summary>A hero registered for Hero.LoadHero: clips, two attack hands, sounds (arrays never null) and two gib parts.</summary>
	T NewHero<T>(string name, int damage, float range, float period, DestructionEffect effect) where T : Hero
	{
		GameObject g = Part(name, null, Vector3.zero, typeof(T), typeof(AudioSource));
		// Heroes use layer 8, the same layer Scenes gives the player.
		g.layer = 8;
		Clips(g, "idle", "attack1", "attack2");
		T hero = g.GetComponent<T>();
		hero.idlePose = "idle";
		hero.primaryAttackAnimations = new[] { "attack1", "attack2" };
		hero.cyclePrimaryAttackAnimations = true;
		hero.secondaryAttackAnimations = new string[0];
		// Two primary attack hands, right and left, 0.5 up and 0.3 forward.
		hero.primaryAttackTransforms = new[] {
			Part("RightHand", g.transform, new Vector3(0.25f, 0.5f, 0.3f)).transform,
			Part("LeftHand", g.transform, new Vector3(-0.25f, 0.5f, 0.3f)).transform };
		hero.secondaryAttackTransforms = new Transform[0];
		string s = name.ToLower();
		hero.primaryAttackAudios = Sounds(s + "Attack1", s + "Attack2");
		hero.primaryAttackMissAudios = Sounds(s + "Miss");
		hero.secondaryAttackAudios = hero.secondaryAttackMissAudios = hero.additionalMovementSounds = new AudioClip[0];
		hero.hopAudios = Sounds(s + "Hop1", s + "Hop2");
		hero.fastHopAudios = Sounds(s + "FastHop");
		hero.deathSound = Sound(s + "Death");
		hero.startPickups = name == "Soldier" ? new Object[] { pickupPrefabs[0] } : new Object[0];   // the Soldier starts with a pistol
		hero.parts = new[] { HeroPart("Body", g.transform, 0.3f), HeroPart("Head", g.transform, 0.8f) };
		hero.primaryAttackDamage = damage;
		hero.primaryAttackRange = range;
		hero.primaryAttackPeriod = period;
		hero.primaryAttackDestructionEffect = effect;
		hero.primaryAttackForceMultiplier = 1f;
		// Registered under Prefabs/Heroes/ plus the name, for example Prefabs/Heroes/Soldier.
		Host.RegisterResource("Prefabs/Heroes/" + name, g);
		return hero;
	}

	static GameObject HeroPart(string name, Transform hero, float y)
	{
		// Each part is its own sleeping Gibs with a non-kinematic body and a 0.4 box; the body
		// part sits at 0.3 and the head at 0.8.
		GameObject part = Part(name, hero, new Vector3(0f, y, 0f), typeof(Renderer), typeof(Gibs));
		part.GetComponent<Gibs>().startAsleep = true;
		Box(Body(part, false), Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f));
		return part;
	}

	void BuildPickupPrefabs()
	{
		Color yellow = new Color(1f, 0.9f, 0.3f, 1f), orange = new Color(1f, 0.5f, 0.1f, 1f), red = new Color(1f, 0.2f, 0.1f, 1f);
		// The arguments after the name are range, damage, period, ammo and destruction effect:
		// range 6, 1 damage, period 0.5 and 8 ammo.
		LightningWeapon lightning = NewWeapon<LightningWeapon>("LightningGun", 6f, 1, 0.5f, 8, DestructionEffect.Electricity);
		lightning.tracerStartColor = new Color(0.5f, 0.8f, 1f, 1f);
		lightning.tracerEndColor = new Color(0.5f, 0.8f, 1f, 0f);
		lightning.tracerDuration = 0.2f;
		lightning.stoppingPower = 1f;
		lightning.hitObject = sparkPrefab;
		lightning.maxArcs = 3;
		lightning.maxArcLength = 2f;
		lightning.maxArcArea = 2f;
		lightning.arcDelay = 0.1f;
		// Reordering this array changes what CreatePickup(i) returns and which weapon the Soldier
		// starts with.
		pickupPrefabs = new[] {
			NewPickup(NewGun("Pistol", 8f, 1, 0.3f, 12, 1, 4f, DestructionEffect.None, yellow)),
			NewPickup(NewGun("Shotgun", 4f, 1, 0.6f, 6, 5, 40f, DestructionEffect.None, orange)),
			NewPickup(lightning),
			NewPickup(NewGun("RPG", 10f, 5, 1f, 3, 1, 0f, DestructionEffect.Explosion, red)) };
	}

	InstantWeapon NewGun(string name, float range, int damage, float period, float ammo, int shots, float spread, DestructionEffect effect, Color color)
	{
		InstantWeapon gun = NewWeapon<InstantWeapon>(name, range, damage, period, ammo, effect);
		// The shotgun fires 5 shots at once across a 40-degree spread; the others fire 1.
		gun.concurrentShots = shots;
		gun.spreadAngle = spread;
		gun.tracerStartColor = color;
		// The tracer fades to the same colour at zero alpha, so orange (1, 0.5, 0.1, 1) ends at
		// (1, 0.5, 0.1, 0).
		gun.tracerEndColor = new Color(color.r, color.g, color.b, 0f);
		gun.tracerDuration = 0.1f;
		gun.stoppingPower = 1f;
		gun.hitObject = sparkPrefab;
		return gun;
	}

	/// <summary>A weapon with its held model (playerWeaponObject: a PlayerWeaponModel with a muzzle and a resting body).</summary>
	T NewWeapon<T>(string name, float range, int damage, float period, float ammo, DestructionEffect effect) where T : Weapon
	{
		// The weapon and its model are separate root objects, linked only through
		// playerWeaponObject.
		T weapon = Part(name, null, Vector3.zero, typeof(T), typeof(AudioSource)).GetComponent<T>();
		weapon.range = range;
		weapon.damage = damage;
		weapon.period = period;
		weapon.ammo = ammo;
		weapon.piercing = Piercing.NONE;
		weapon.destructionEffect = effect;
		weapon.fleshImpactSound = Sound("fleshImpact");
		GameObject model = Part(name + "Model", null, Vector3.zero, typeof(Renderer), typeof(PlayerWeaponModel));
		// The model's body starts kinematic with collisions off; PlayerWeaponModel.StartGibbing
		// hands both over to physics.
		Body(model, true).GetComponent<Rigidbody>().detectCollisions = false;
		// The muzzle sits 0.4 ahead of the model.
		model.GetComponent<PlayerWeaponModel>().muzzleTransform = Part("Muzzle", model.transform, new Vector3(0f, 0f, 0.4f)).transform;
		weapon.playerWeaponObject = model;
		return weapon;
	}

	/// <summary>A pickup half a unit up at the origin (Slice moves it to its lane) holding the weapon, with a trigger for magnets.</summary>
	static GameObject NewPickup(Weapon weapon)
	{
		// The pickup is named after the weapon plus Pickup, such as PistolPickup.
		GameObject g = Part(weapon.name + "Pickup", null, new Vector3(0f, 0.5f, 0f), typeof(Pickup));
		Body(g, true).AddComponent<SphereCollider>().radius = 0.4f;
		g.GetComponent<SphereCollider>().isTrigger = true;
		// The weapon becomes a child at the pickup's centre, so instantiating the pickup copies
		// the weapon along with it.
		weapon.transform.parent = g.transform;
		weapon.transform.localPosition = Vector3.zero;
		g.GetComponent<Pickup>().weapon = weapon;
		return g;
	}

	// Small builders shared by the prefabs above.

	static GameObject Part(string name, Transform parent, Vector3 localPosition, params System.Type[] components)
	{
		GameObject g = new GameObject(name, components);
		// The parent is set before the local position, so the offset is relative to the parent, or
		// to the world when parent is null.
		g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g;
	}

	static GameObject Effect(string name, float time)
	{
		GameObject g = Part(name, null, Vector3.zero, typeof(ParticleSystem), typeof(DestroyAfter));
		g.GetComponent<DestroyAfter>().time = time;
		return g;
	}

	static Animation Clips(GameObject g, params string[] names)
	{
		Animation animation = g.AddComponent<Animation>();
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			// Each clip is an empty 0.4-second clip known by its name. The first name becomes the
			// default clip, so names must not be empty.
			clip.length = 0.4f;
			animation.AddClip(clip, name);
		}
		animation.clip = animation.GetClip(names[0]);
		return animation;
	}

	/// <summary>A named clip (both halves of the factory use this one).</summary>
	static AudioClip Sound(string name)
	{
		// The clip is identified only by its name.
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	static AudioClip[] Sounds(params string[] names)
	{
		return System.Array.ConvertAll(names, Sound);
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	/// <summary>Adds a Rigidbody (kinematic ones only carry triggers) and returns the object.</summary>
	static GameObject Body(GameObject g, bool kinematic)
	{
		g.AddComponent<Rigidbody>().isKinematic = kinematic;
		return g;
	}
}
