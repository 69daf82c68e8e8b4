/*
 * Moves the camera after the main player, keeping x inside a clamped range and z above a floor
 * that only rises. It also exposes static controls for the fog, starfield and star particles.
 * Those static references are set in Start, so the static methods work only after an instance has
 * started.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Starfield starfield;
	static Starfield sf;
	public ParticleFix starParticles;
	static ParticleFix sp;
	public ParticleSystem fogParticles;
	static ParticleSystem fp;
	static float minZ;
	public static Vector3 xBasis;
	public static Vector3 zBasis;
	MainPlayer player;
	float margin = 4;
	float maxX;
	float minX;
	static float zOffset;
	
	public static void IncreaseMinZ(float z) {
		// The floor only ever rises, so the camera never scrolls back past a point already
		// reached.
		minZ = Mathf.Max(minZ, z);
	}
	
	public static void TargetPlayer() {
		zOffset = 0;
	}

	public static void SetFogEmission(float rate) {
		fp.Play ();
		fp.emissionRate = rate;
	}

	public static void PlayStars() {
 		sf.Play();
		sp.Play(true);
	}

	public static void ClearStarParticles() {
		sp.particleSystem.Clear();
	}

	public static void PlayStarParticles() {
		sp.Play(true);
	}

	public static void StopStars() {
		sf.Stop();
		sp.Stop(true);
	}
	
	// Use this for initialization
	void Start () {
		fp = fogParticles;
		sp = starParticles;
		sf = starfield;
		player = MainPlayer.Instance;
		transform.position = new Vector3(4, transform.position.y, player.transform.position.z) +  Vector3.forward * 2.0f;
		maxX = 10 - margin;
		minX = 0 + margin * 0.75f;
		minZ = -5;
		zOffset = 2;
	}
	
	// Update is called once per frame
	void Update () {
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		// With a margin of 4, x is clamped between 3 and 6. A player at x 8 therefore puts the
		// camera at x 6.
		float camX = Mathf.Max(minX, Mathf.Min( maxX, player.transform.position.x)); 
		// Z follows the player plus zOffset, which starts at 2 until TargetPlayer sets it to 0. Z
		// is never lower than minZ plus 5.
		Vector3 targetPos = new Vector3(camX, transform.position.y, Mathf.Max(player.transform.position.z + zOffset, minZ+5) );
		// The speed grows with the squared distance, so the camera closes fast when far behind and
		// eases in when near. At 2 units away it moves at 4 units per second.
		float amount = (targetPos - transform.position).sqrMagnitude;
		transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * amount);
	}
}
