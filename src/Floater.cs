/*
 * A floating platform, length cells wide, that scrolls sideways and bobs up and down, carrying the
 * MainPlayer and enemies bound to it. Bump sinks it toward loadedHeight at downSpeed; otherwise it
 * rises back to unloadedHeight at upSpeed. Each frame the vertical change and then the horizontal
 * change are passed to the bound riders through Shift, so they move with it. Claims mark taken
 * cells, and DestroyDelegate is told when the platform goes away.
 */
using UnityEngine;
using System.Collections.Generic;

public class Floater : MonoBehaviour
{
	protected float unloadedHeight = 0.0f; //unbound height
	protected float loadedHeight = 0.0f; //bound height
	protected int length = 0; //little platforms in a row
	protected MainPlayer boundPlayer; //the bigpooda thats on the platform
	protected float downSpeed = 0.0f; //when bigpooda is on the platform
	protected float upSpeed = 0.0f; //when bigpooda is not on the platform
	protected float speed = 0.0f; //horizontal scroll speed
	protected Floater nextFloater; //the next one to the right
	protected Vector3 physicalScale; //object scale
	protected List<Enemy> boundEnemies;
	protected bool[] claims = new bool[3]; //false if not claimed.

	public AudioClip[] bumpSounds;
	private int bumpSoundIndex;
	private bool bumping = false;

	public FloaterDestroyDelegate DestroyDelegate;

	public Vector3 Force()
	{
		return Vector3.right * speed*50;
	}

	/// <summary>
	/// Starts the sinking phase, which Update ends once the loaded height is reached. Sounds play
	/// in turn, starting from the random index picked in Awake.
	/// </summary>
	public void Bump()
	{
		bumping = true;
		if (audio != null && bumpSounds.Length > 0)
		{
			audio.PlayOneShot(bumpSounds[bumpSoundIndex]);
			bumpSoundIndex = (bumpSoundIndex + 1) % bumpSounds.Length;
		}
	}

	/// <summary>
	/// Takes the current height as the resting height and dy below it as the sunken one, so call it
	/// once the platform is in place.
	/// </summary>
	public void SetFloatHeights(float dy)
	{
		unloadedHeight = transform.position.y;
		loadedHeight = transform.position.y - dy;
	}
	
	public void BindPlayer(MainPlayer player)
	{
		boundPlayer = player;
	}

	public void UnbindPlayer()
	{
		boundPlayer = null;
	}

	public void BindEnemy(Enemy e)
	{
		if (!boundEnemies.Contains(e))
		{
			boundEnemies.Add(e);
		}
	}

	public void UnbindEnemy(Enemy e)
	{
		boundEnemies.Remove(e);
	}

	/// <summary>
	/// Returns true only if x is a cell of this platform and nobody has claimed it yet; Unclaim
	/// releases it.
	/// </summary>
	public bool Claim(int x)
	{
		if (!WalkableAt(x))
		{
			return false;
		}

		if (claims[x])
		{
			return false;
		}

		claims[x] = true;
		return true;
	}

	public void Unclaim(int x)
	{
		if (!WalkableAt(x))
		{
			return;
		}

		claims[x] = false;
	}

	public virtual float SurfaceHeight()
	{
		return transform.position.y + physicalScale.y * 0.5f;
	}

	public bool WalkableAt(int x)
	{
		if (x < 0 || x >= length)
		{
			return false;
		}

	 	return true;
	}

	public Vector3 PositionAt(int ind)
	{
		// Gives the centre of cell ind on the top surface: left edge plus ind plus half a cell.
		// For example, length 3 at x 5 gives 4, 5 and 6.
		return new Vector3(transform.position.x - length * 0.5f + ind + 0.5f, SurfaceHeight(), transform.position.z);
	}

	public int IndexAt(float x)
	{
		// Measures distance from the left edge. With length 3 at x 5, x 4.2 gives 0.7 and so cell
		// 0. Points left of the edge give 0, and points past the right edge give length - 1.
		float searchX = x - (transform.position.x - length * 0.5f);
		for (int i = 1; i < length; i++)
		{
			if (searchX < i)
			{
				return i - 1;
			}
		}
		return length - 1;
	}

	public int Length()
	{
		return length;
	}

	void OnDestroy()
	{
		if (DestroyDelegate != null)
		{
			DestroyDelegate(this);
		}
		UnbindPlayer();
	}

	void Awake()
	{
		bumpSoundIndex = Random.Range(0, bumpSounds.Length);
		physicalScale = transform.localScale;
		boundEnemies = new List<Enemy>();
	}

	protected virtual void Update()
	{
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}

		Vector3 heightChange = transform.position;
		if (bumping)
		{
			Vector3 moveToPos = new Vector3(transform.position.x, loadedHeight, transform.position.z);
			transform.position = Vector3.MoveTowards(transform.position, moveToPos, Time.deltaTime * downSpeed);
			
			if (transform.position == moveToPos)
			{
				bumping = false;
			}
		} 
		else
		{
			Vector3 moveToPos = new Vector3(transform.position.x, unloadedHeight, transform.position.z);
			transform.position = Vector3.MoveTowards(transform.position, moveToPos, Time.deltaTime * upSpeed);
		}

		heightChange = transform.position - heightChange;
		if (boundPlayer != null)
		{
			boundPlayer.Shift(heightChange);
		}

		foreach (Enemy e in boundEnemies)
		{
			if (e != null)
			{
				e.Shift(heightChange);
			}
		}
		
		if (speed == 0)
		{
			return;
		}

		// Outside x 0 to 10 the scroll runs faster: 1.25 times just left of 0 or at 10, easing to
		// 1.125 at -5 and at 15.
		float ratio = 1;
		if (transform.position.x < 0)
		{
			ratio = 1 + .25f * (1 + transform.position.x/10);
		}
		else if (transform.position.x >= 10)
		{
			ratio = 1 + .25f * (1 - (transform.position.x-10)/10);
		}
		Vector3 horizontalShift = Vector3.right * speed * Time.deltaTime * ratio;
		if (nextFloater != null)
		{
			// Keeps a one-unit gap between the edges of neighbouring platforms. Lengths 3 and 2
			// give a pad of 3.5, so at distance 3 this platform is pushed 0.5 away from the next
			// one.
			float pad = length * .5f + nextFloater.Length() * .5f + 1;
			//Larger numbers push the borders further apart.
			float distance = nextFloater.transform.position.x - transform.position.x;
			if (Mathf.Abs(distance) < pad)
			{
				float add = pad - Mathf.Abs(distance);
				
				if (distance < 0)
				{
					horizontalShift += Vector3.right * add;
				}
				else
				{
					horizontalShift += Vector3.left * add;
				}
			}
		}
		transform.position += horizontalShift;
		if (boundPlayer != null)
		{
			boundPlayer.Shift(horizontalShift);
		}
		foreach (Enemy e in boundEnemies)
		{
			if (e != null)
			{
				e.Shift(horizontalShift);
			}
		}

		if (transform.position.x > 15 || transform.position.x < -5)
		{
			Destroy(gameObject);
		}
	}

	public virtual Vector3 Velocity()
	{
		return speed * Vector3.right;
	}
}
