/*
 * Base slice for a liquid lane in which floaters drift from one side to the other. Start fills the
 * lane by pre-simulating ten spawns. Update then spawns a floater each time a random gap elapses.
 * Subclasses supply the floaters through MakeNewFloater, and each floater calls RemoveFloater
 * through its destroy delegate so the list stays in step. OnDestroy removes any floaters still in
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Liquid : Slice
{
	protected List<Floater> floaters;
	protected float speed;
	protected bool direction;
	protected float timeSinceLastFloater;
	protected float timeUntilNextFloater;
	
	protected int lastFloaterLength;
	
	public override Vector3 Force()
	{
		// Pushing force along the flow direction, at 40 × speed.
		return (direction ? Vector3.right : Vector3.left) * speed * 40;
	}
	
	public float Speed()
	{
		// Speed signed by direction: positive to the right, negative to the left.
		return speed * (direction ? 1 : -1);
	}
	
	/// <summary>
	/// Predicts each floater's x after atTime seconds from its velocity, then tests x against half
	/// the floater's length plus 0.25. A floater at x 3 with length 2 and velocity 1, checked at
	/// atTime 0.5, covers 2.25 to 4.75. The first match in list order is returned, or null when
	/// nothing matches.
	/// </summary>
	public override Floater FloaterAt(float x, float atTime = 0)
	{
		foreach (var floater in floaters)
		{
			if (x < floater.transform.position.x + floater.Velocity().x * atTime - floater.Length() * 0.5f - 0.25f
				|| x > floater.transform.position.x + floater.Velocity().x * atTime + floater.Length() * 0.5f + 0.25f)
			{
				continue;
			}
			
			return floater;
		}
		
		return null;
	}
	
	public void RemoveFloater(Floater floater)
	{
		floaters.Remove(floater);
	}
	
	protected virtual void Start()
	{
		timeSinceLastFloater = 0;
		timeUntilNextFloater = Random.Range(0.0f, 5.0f);
		
		floaters = new List<Floater>();

        lastFloaterLength = 0;
		
		// Flags the first ten entries of the inherited death array.
		for (int i = 0; i < 10; i++)
		{
			death[i] = true;
		}
		
		// Reads speed and direction, so a factory must set them before Start runs.
		preSimulate(10);
	}
	
	protected override void Update()
	{
		if (GameData.gameState == GameState.PAUSED)
		{
			return;
		}
		
		timeSinceLastFloater += Time.deltaTime;
		
		if (timeSinceLastFloater > timeUntilNextFloater)
		{
			int length = Random.Range (1, 4);
			
			Floater floater = null;
			
			Floater lastFloater = null;
			if (floaters.Count > 0)
			{
				lastFloater = floaters[floaters.Count - 1];
			}
			
			if (direction)
			{
				floater = MakeNewFloater(speed, length, lastFloater);
				if (floater != null)
				{
					// Floaters moving right start 5 units to the left of where MakeNewFloater put
					// them. Floaters moving left start 15 units to the right.
					floater.transform.position -= Vector3.right * 5;
					
					floaters.Add(floater);
					floater.DestroyDelegate = new FloaterDestroyDelegate(RemoveFloater);
				}
			}
			else
			{
				floater = MakeNewFloater(-speed, length, lastFloater);
				if (floater != null)
				{
					floater.transform.position += Vector3.right * 15;
					
					floaters.Add(floater);
					floater.DestroyDelegate = new FloaterDestroyDelegate(RemoveFloater);
				}
			}
			
			if (floater != null)
			{
				// The gap leaves room for half of each floater plus 1. tmax is min(4 × padding,
				// max(padding, 4)). With the last length 1 and the new length 3, padding is 3 and
				// tmax is 4, so at speed 1.5 the next spawn comes 2.33 to 2.67 s later. The first
				// floater uses a last length of 0.
				float padding = lastFloaterLength * 0.5f + floater.Length() * 0.5f + 1;
				float tmax = Mathf.Min(padding * 4, Mathf.Max(padding, 4.0f));
				
				timeSinceLastFloater = 0.0f;
				timeUntilNextFloater = Random.Range((padding + 0.5f) / speed, tmax / speed);
				
				lastFloaterLength = floater.Length();
			}
			else
			{
				timeSinceLastFloater = 0.0f;
				// When no floater is produced, the lane waits 10 s before trying again.
				timeUntilNextFloater = 10;
			}
		}
		
		base.Update();
	}

    /// <summary>
    /// Reproduces numFloaters spawn cycles without waiting. Before each spawn, every existing
    /// floater is moved by the distance it would have travelled during the last drawn gap. It ends
    /// with timeSinceLastFloater at 0, so Update waits out the final gap before its first spawn.
    /// </summary>
    protected virtual void preSimulate(int numFloaters)
    {
        for (int f = 0; f < numFloaters; f++)
        {
            for (int i = 0; i < floaters.Count; i++)
            {
                Vector3 moveDirection = direction ? Vector3.right : Vector3.left;

                floaters[i].transform.position += moveDirection * speed * timeUntilNextFloater;
            }

            int length = Random.Range(1, 4);

            Floater floater = null;

            Floater lastFloater = null;
            if (floaters.Count > 0)
            {
                lastFloater = floaters[floaters.Count - 1];
            }

            if (direction)
            {
                floater = MakeNewFloater(speed, length, lastFloater);
                if (floater != null)
                {
                    floater.transform.position -= Vector3.right * 5;

                    floaters.Add(floater);
                    floater.DestroyDelegate = new FloaterDestroyDelegate(RemoveFloater);
                }
            }
            else
            {
                floater = MakeNewFloater(-speed, length, lastFloater);
                if (floater != null)
                {
                    floater.transform.position += Vector3.right * 15;

                    floaters.Add(floater);
                    floater.DestroyDelegate = new FloaterDestroyDelegate(RemoveFloater);
                }
            }

            if (floater != null)
            {
                float padding = lastFloaterLength * 0.5f + floater.Length() * 0.5f + 1;
                float tmax = Mathf.Min(padding * 4, Mathf.Max(padding, 4.0f));

                timeUntilNextFloater = Random.Range((padding + 0.5f) / speed, tmax / speed);

                lastFloaterLength = floater.Length();
            }
            else
            {
                timeUntilNextFloater = 10;
            }
        }

        timeSinceLastFloater = 0;
    }
	
	/// <summary>
	/// The default produces no floater, so Update and preSimulate fall back to their 10 s wait.
	/// </summary>
	protected virtual Floater MakeNewFloater(float speed, int length, Floater lastFloater)
	{
		Debug.Log ("WARNING: Empty MakeFloater implementation should NOT be called!");
		
		return null;
	}
	
	public bool Direction()
	{
		return direction;
	}
	
	public void SetDirection(bool dir)
	{
		direction = dir;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Destroys the floaters still listed. Entries whose objects are already gone compare equal
		// to null and are skipped.
		if (floaters != null) foreach (Floater floater in floaters)
		{
			if (floater != null)
			{
				GameObject.Destroy(floater.gameObject);
			}
		}
	}
}
