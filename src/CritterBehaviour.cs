/*
 * Gives small ambient creatures their look and motion. Settings picks animation frames by
 * CritterType and adds a WallCrawlingBehaviour, or a SwarmingBehaviour for flies. Update makes
 * snails and little guys alternate between walking and idling on one timer.
 */
using UnityEngine;

public class CritterBehaviour : MonoBehaviour {

	public CritterType critter;
	
	SCON scon;
	PlatformerBrain plat;
	PhysicsObject phys;
	WallCrawlingBehaviour crawl;
	
	float timer;
	
	void Start()
	{
		scon = GetComponentInChildren<SCON>();
		plat = GetComponent<PlatformerBrain>();
		phys = GetComponent<PhysicsObject>();
		crawl = GetComponent<WallCrawlingBehaviour>();
		
		Settings();
	}
	
	void Update()
	{
		if (critter == CritterType.Snail || critter == CritterType.LittleGuy)
		{
			// Off-screen crawlers return before the timer is advanced, so their walk/idle cycle
			// freezes until they are seen.
			if (!CAM.ONSCREEN(transform.position, Vector2.one * 4)) return;
		
			// A positive timer means walking, and a negative one means waiting idle.
			if (timer > 0)
			{
				crawl.Walk();
				scon.LoadAnimation("run", true);
			}
			
			if (timer > 1.5f)
			{
				// After 1.5 s of walking, the timer drops to between -0.5 and -1.5. For example,
				// -1 gives one second idle before the next 1.5 s walk.
				timer = Random.Range(-0.5f, -1.5f);//wait for a bit
				scon.LoadAnimation("idle", true);
			}
		}
		
		timer += Time.deltaTime;
	}
	
	void Settings()
	{
		if (critter == CritterType.Snail)
		{
			scon.AddAnimation("idle", 0, 4, true);
			AddCrawl(1);
		}
		else if (critter == CritterType.Fly)
		{
			scon.AddAnimation("flying", 4, 4, true);
			scon.AddAnimation("idle", 16, 4, true);
			AddSwarming();
		}
		else if (critter == CritterType.LittleGuy)
		{
			scon.AddAnimation("run", 12, 4, true);
			scon.AddAnimation("idle", 8, 4, true);
			AddCrawl(1);
		}
		else if (critter == CritterType.Mushroom)
		{
			// Even odds between two six-frame idle ranges, starting at frame 20 or 26.
			if (Random.Range(0, 100) < 50)
				scon.AddAnimation("idle", 20, 6, true);
			else
			scon.AddAnimation("idle", 26, 6, true);
			// Mushrooms get a crawl component with walkspeed 0.
			AddCrawl(0);
		}
	}
	
	void AddCrawl(float walkspeed)
	{
		// A new component is added each time, and it replaces whatever crawl reference Start
		// found.
		crawl = gameObject.AddComponent<WallCrawlingBehaviour>();
		crawl.avoidOtherAgents = false;
		crawl.walkspeed = walkspeed;
	}
	
	void AddSwarming()
	{
		gameObject.AddComponent<SwarmingBehaviour>();
	}
	
	
	public enum CritterType
	{
		Snail, Fly, LittleGuy, Mushroom
	}
	
}
