/*
 * Generates a swamp level from ten random chunks, places an exit door named Swamps and the entry,
 * and spawns ghosts and goblins. It then changes the player's movement whenever they are below the
 * waterline sprite. Start stores the player's original weight, jump height and move speed. Update
 * compares the current depth with the previous frame's to fire the dip or surfacing events once,
 * then applies the underwater or above-water settings every frame.
 */
using UnityEngine;

public class Swamps : MonoBehaviour {
	
	public SpriteRenderer waterline;
	LevelChunks lc;
	DressingSpawner dress;
	Player player;
	
	float originalweight;
	float originaljumpheight;
	float originalmovespeed;
	bool wasdownunder;
	// Use this for initialization

	void Start () {
		lc = GetComponent<LevelChunks>();
		int i = 0;
		int rnd = 0;

		for(int j = 0; j < 10; j++)
		{
			i = 0;
			// rnd is 0 to 3, choosing one of Room, Dipp, Donut or Downut on each pass.
			rnd = Random.Range(0,4);
			if(i == rnd)
			{
				lc.Room(-1,-1);
			}
			i++;
			if(i == rnd)
			{
				lc.Dipp(-1,-1);
			}
			i++;
			if(i == rnd)
			{
				lc.Donut(0,0);
			}
			i++;
			if(i == rnd)
			{
				lc.Downut();
			}
			i++;
		}
		lc.GenerateLevel(.7f,-1);
		
		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(lc.LastCellPosition,"Swamps",.075f,5);
		dress.SpawnButthole(lc.FirstCellPosition,.075f,5);
		
		//make friends
		for(i=6; i < lc.LevelWidth; i++)
		{
			if(Like(10))
			{
				dress.Spawn(dress.ghost,lc.RandomPositionOnXAxis(i),true);
			}		
			else if(Like(10))
			{
				dress.Spawn(dress.goblin,lc.GroundPositionOnXAxis(i),true);
			}		
		}
		
		player = GameControls.ClosestPlayer(Vector2.zero,true);
		originalweight = player.plat.weight;
		originaljumpheight = player.plat.jumpheight;
		originalmovespeed = player.plat.movespeed;
	}
	
	bool Like(int chance)
	{
		return Random.Range(0,100) < chance;
	}
	
	bool UnderWater(float posy)
	{
		Vector2 wat = waterline.transform.position;
		
		// Only a position strictly below the waterline's y counts as underwater; exactly on it
		// counts as above.
		if(posy < wat.y)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	void Update()
	{
		if(!player.life.DEAD)
		{
			bool under = UnderWater(player.POSITION.y);
			if(under && !wasdownunder) { HandleDip(); }
			if(!under && wasdownunder) { HandleComeUp(); }
			
			if(UnderWater(player.POSITION.y))
			{
				HandleUnderWater();
			}
			else
			{
				HandleAboveWater();
			}	
			
			wasdownunder = under;	
		}
	}
	
	void HandleUnderWater()
	{
		GameControls.god.SetCamColor(16,64,32);
		SetPlayerProperties(true);

		// A jump count of -1 is reapplied on every underwater frame.
		player.plat.currentjumpcount = -1;

	}
	
	void HandleAboveWater()
	{
		GameControls.god.SetCamColor(14,32,4);
		SetPlayerProperties(false);
	}
	
	void HandleDip()
	{
		// Entering the water cancels vertical speed and keeps horizontal speed.
		player.plat.VELOCITY = new Vector2(player.plat.VELOCITY.x,0);
	}
	
	void HandleComeUp()
	{
		// Surfacing launches the player upward with the original jump height as vertical speed and
		// resets the jump count.
		player.plat.VELOCITY = new Vector2(player.plat.VELOCITY.x,originaljumpheight);
		player.plat.currentjumpcount = 0;
	}
	
	/// <summary>
	/// Multipliers always apply to the values saved in Start, so repeated frames never compound.
	/// Underwater, a weight of 2 becomes 1, jump height halves and move speed drops to 75%. Above
	/// water, all three return to their originals and wall sliding is allowed again.
	/// </summary>
	void SetPlayerProperties(bool underwater)
	{
		player.plat.canwallslide = !underwater;
		float mote = 1;
		if(underwater) { mote = .5f; }
		player.plat.weight = originalweight*mote;
		if(underwater) { mote = .5f; }
		player.plat.jumpheight = originaljumpheight*mote;
		if(underwater) { mote = .75f; }
		player.plat.movespeed = originalmovespeed*mote;
	}
}
