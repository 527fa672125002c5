/*
 * Generates a random robot level from ten LevelChunks pieces and fills the gaps between recorded
 * point pairs with fake platforms. It then places the entry hole, the end door and robot enemies.
 * Every frame it draws debug crosses at air, ground and wall positions in yellow, red and green.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotLandsTest : MonoBehaviour {
	LevelChunks lc;
	DressingSpawner dress;
	
	void Start () {
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();
		
		List<Vector2> tenseats = new List<Vector2>();
		
		for(int i = 0; i < 10; i++)
		{
			// Each piece is a block 4 or 5 long and 1 to 4 high. It has a 30% chance of a raised
			// block, reached by a step 3 to 7 above the floor height and stepped back down. It
			// then has either a 30% chance of a gap of 9 to 15 units or a small step.
			int floorlength = Random.Range(4,6);
			int floorheight = Random.Range(1,5);
			lc.Block(floorlength,floorheight);
			
			if(Random.Range(0,100) < 30)
			{
				int stepx = 0;
				int stepheight = Random.Range(floorheight+3,floorheight+8);
				lc.Step(stepx,stepheight);
				lc.Block(Random.Range(1,floorlength-1),Random.Range(1,floorheight));
				lc.Step(-stepx,-stepheight);
			}
			
			if(Random.Range(0,100) < 30)
			{
				// Gap ends are added in pairs, before and after the step, and the platform loop
				// below reads them two at a time.
				tenseats.Add(lc.Generator.Position() + Vector2.up*floorheight);
				lc.Step(Random.Range(9,16),Random.Range(-3,3));
				tenseats.Add(lc.Generator.Position() + Vector2.up*floorheight);
			}
			else
			{
				int xlength = 4;
				if(Random.Range(0,2) == 0)
				{
					floorlength = 8;
				}
				
				lc.Step(Random.Range(0,xlength),Random.Range(0,3));
			}
		}
		
		lc.Block(5,5);
		lc.GenerateLevel(.5f,1);
		
		for(int i = 0; i < tenseats.Count; i+=2)
		{
			Vector2 start = tenseats[i];
			Vector2 end = tenseats[i+1];
			
			Vector2 dir = (end - start).normalized;
			float edgelimit = Random.Range(3f,4f);
			float spaceinbetween = Random.Range(3f,4f);
			

			// Platforms start edgelimit in and repeat every spaceinbetween until one spacing
			// before the far end. For example, a 12-unit gap with both values at 3.5 places them
			// at 3.5 and 7.0.
			for(float pos = edgelimit; pos < (start - end).magnitude -spaceinbetween; pos += spaceinbetween)
			{
				Vector2 spawnpos = start + dir*(pos+.5f) + Random.insideUnitCircle*.5f;
				dress.Spawn(dress.fakePlatform,spawnpos,true);					
			}
			
		}
		
		dress.SpawnButthole(lc.GroundPositionOnXAxis(0,-1) + new Vector2(1,2),.075f,5f);		
		dress.SpawnEndDoor(lc.GroundPositionOnXAxis(lc.LevelRight+1,-1) + new Vector2(-1,2),"none",.075f,5f);
		
		//create friends
		for(int i=0; i < lc.LevelWidth; i++)
		{
			// Because of the else-if chain, only the first successful roll spawns: a boxbot at
			// 10%, otherwise a ballerbot at 5% of what remains, and so on. The critter roll is
			// independent.
			if(Like(10))
			{
				dress.Spawn(dress.boxbot,lc.RandomAirPosition(true),true);
			}		
			else if(Like(5))
			{
				dress.Spawn(dress.ballerbot,lc.RandomGroundPosition(true),true);
			}		
			else if(Like(7))
			{
				dress.Spawn(dress.robotwalker,lc.RandomGroundPosition(true),true);
			}		
			else if(Like(7))
			{
				dress.Spawn(dress.shootingturret,lc.RandomWallPosition(true),true);
			}
			
			if(Like(5))
			{
				dress.SpawnCritter(lc.RandomGroundPosition(false),CritterBehaviour.CritterType.LittleGuy);
			}
		}
		
	}
	/// <summary>
	/// True with a chance-percent probability, since Random.Range(0,100) yields 0 to 99.
	/// </summary>
	bool Like(int chance)
	{
		return Random.Range(0,100) < chance;		
	}
	
	
	// Update is called once per frame
	void Update ()
	{		
		foreach(Vector2 position in lc.AirPositions())
		{
			GameControls.DrawCross(position,Color.yellow,.05f,.1f);
		}
		
		foreach(Vector2 position in lc.GroundPositions())
		{
			GameControls.DrawCross(position,Color.red,.05f,.1f);
		}
		
		foreach(Vector2 position in lc.WallPositions())
		{
			GameControls.DrawCross(position,Color.green,.05f,.1f);
		}
	}
}
