/*
 * Wraps a WalkerGenerator on the same GameObject. It exposes the generator's bounds and position
 * lists, and builds level shapes out of its single-cell moves. Shape methods start from the
 * walker's current cell and issue Walk, StepTo, Branch and Reconnect calls, so each shape begins
 * where the previous one ended. Call order therefore decides the layout. Omitted or negative sizes
 * are replaced by Random.Range picks whose upper bound is exclusive. The position helpers read
 * from, and can remove from, the generator's own lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelChunks : MonoBehaviour
{
	public WalkerGenerator Generator{get{return generator;}}
	private WalkerGenerator generator;
	/// <summary>
	/// Every other member reads this field, so none may be used before Awake runs or on an object
	/// without a WalkerGenerator.
	/// </summary>
	void Awake()
	{
		generator = GetComponent<WalkerGenerator>();
	}
	
	public Vector2 LastCellPosition{
		get{return generator.lastcellposition;}
	}
	public Vector2 FirstCellPosition{
		get{return generator.firstcellposition;}
	}
	/// <summary>
	/// Width is the span between the side bounds, e.g. left 0 and right 50 gives 50; height is
	/// ceiling minus floor the same way.
	/// </summary>
	public int LevelWidth{
		get{return generator.right-generator.left;}
	}
	public int LevelHeight{
		get{return generator.ceiling-generator.floor;}
	}
	public int LevelCeiling{
		get{return generator.ceiling;}
		set{generator.ceiling = value;}
	}
	
	public int LevelFloor{
		get{return generator.floor;}
		set{generator.floor = value;}
	}
	public int LevelLeft{
		get{return generator.left;}
		set{generator.left = value;}
	}
	public int LevelRight{
		get{return generator.right;}
		set{generator.right = value;}
	}
	/// <summary>
	/// The three list accessors return the generator's own lists, so removals by callers or by the
	/// Random*Position helpers shrink them in place.
	/// </summary>
	public List<Vector2> AirPositions()
	{
		return generator.airpositions;
	}
	public List<Vector2> WallPositions()
	{
		return generator.wallpositions;
	}
	public List<Vector2> GroundPositions()
	{
		return generator.groundpositions;
	}
	
	/// <summary>
	/// Picks a uniform index into the air list; with no air cells it falls back to a ground pick
	/// and passes removeAfterUse along.
	/// </summary>
	public Vector2 RandomAirPosition(bool removeAfterUse = false)
	{
		if(generator.airpositions.Count == 0)
			return RandomGroundPosition(removeAfterUse);
		int ind = UnityEngine.Random.Range(0,generator.airpositions.Count);
		Vector2 airpos = generator.airpositions[ind];
		if(removeAfterUse)
			generator.airpositions.RemoveAt(ind);
		return airpos;
	}
	public Vector2 RandomWallPosition(bool removeAfterUse = false)
	{
		// An empty wall list yields Vector2.zero, the same value as a wall at the origin.
		if(generator.wallpositions.Count == 0)
			return Vector2.zero;
		int ind = UnityEngine.Random.Range(0,generator.wallpositions.Count);
		Vector2 wallpos = generator.wallpositions[ind];
		if(removeAfterUse)
			generator.wallpositions.RemoveAt(ind);
		return wallpos;
	}
	public Vector2 RandomGroundPosition(bool removeAfterUse = false)
	{
		int ind = UnityEngine.Random.Range(0,generator.groundpositions.Count);
		// On an empty ground list the method returns (10000, 10000) instead of reading from the
		// list.
		if(generator.groundpositions.Count == 0)
		{
			print ("no ground positions... fuck");
			return Vector2.one*10000f;
		}
		Vector2 wallpos = generator.groundpositions[ind];
		if(removeAfterUse)
			generator.groundpositions.RemoveAt(ind);
		return wallpos;
	}
	public Vector2 RandomPositionOnXAxis(int x)
	{
		return generator.RandomPositionOnXAxis(x);
	}
	public bool ThereIsGroundOnX(int x)
	{
		// A ground result within 0.1 of the origin counts as no ground on that column.
		return (generator.GroundPositionOnX(x,-1).magnitude > .1f);
	}
	public Vector2 GroundPositionOnXAxis(int x, int index = -1)
	{
		return generator.GroundPositionOnX(x,index);
	}
	public Vector2 RoofPositionOnXAxis(int x, int index = -1)
	{
		return generator.RoofPositionOnX(x,index,true);
	}
	public void GenerateLevel(float wonkiness = 1f, int goaldirection = 1)
	{
		generator.GenerateLevel(wonkiness,goaldirection);
		// The level width is recorded only after the generator has finished building.
		StateSaver.AddMeter(LevelWidth);
		COLBOT.SetColorBase(1f,1f);
	}
	/// <summary>
	/// Removes each air position lying below the ground found on its rounded column; a column whose
	/// ground result is near the origin keeps all its air.
	/// </summary>
	public void TrimAirpositions()
	{
		List<Vector2> airpos = AirPositions();
		int count = airpos.Count;
		for(int i = 0; i < count; i++)
		{
			Vector2 ground = GroundPositionOnXAxis(Mathf.RoundToInt(airpos[i].x));
			if(ground.sqrMagnitude > .1f)
			{
				if(airpos[i].y < ground.y)
				{
					// RemoveAt shifts later items down, so i and count step back to re-examine the
					// same index and stop at the new end.
					airpos.RemoveAt(i);
					i--;
					count--;
				}
			}
		}
	}
	public void EnemyFree(int x, int y)
	{
		generator.EnemyFree(x,y);
	}
	public Vector2 CurrentWalkerPosition()
	{
		return generator.Position();
	}
	public void GetWalkerCoords(ref int x, ref int y)
	{
		generator.GetPos(ref x, ref y);
	}


	/// <summary>
	/// Walks right one cell per step; a negative width picks 2 to 5, while zero walks nothing.
	/// </summary>
	public void Corridor(int w = -1, bool important = false)
	{
		int width = w;
		if(w < 0)
		{
			width = UnityEngine.Random.Range(2,6);
		}
		for(int i = 0; i < width; i++)
		{
			generator.Walk(1,0,important);
		}
		
	}
	
	/// <summary>
	/// Only a positive h replaces the random 2 to 5, so Climb(0) still climbs, while Fall accepts 0
	/// as a real depth.
	/// </summary>
	public void Climb(int h = -1)
	{
		int height = UnityEngine.Random.Range(2,6);
		if(h > 0)
		{
			height = h;
		}
		for(int i = 0; i < height; i++)
		{
			generator.Walk(0,1);
		}
	}
	public void Fall(int depth = -1)
	{
		int height = UnityEngine.Random.Range(2,6);
		if(depth > -1)
			height = depth;
		for(int i = 0; i < height; i++)
		{
			generator.Walk(0,-1);
		}
	}
	
	/// <summary>
	/// Repeats height times: descend width cells, step right, climb back. Then one more right step
	/// and a final descent, so width 3, height 2 ends 3 right and 3 below the start.
	/// </summary>
	public void DownRoom(int w = -1, int h = -1)
	{
		int width = UnityEngine.Random.Range(3,12);
		int height = UnityEngine.Random.Range(3,12);
		if(w > -1)
		{
			width = w;
		}
		if(h > -1)
		{
			height = h;
		}
		for(int j = 0; j < height; j++)
		{
			for(int i = 0; i < width; i++)
			{
				generator.Walk(0,-1);
			}
			generator.Walk(1,0);
			for(int i = 0; i < width; i++)
			{
				generator.Walk(0,1);
			}
		}
		generator.Walk(1,0);
		for(int i = 0; i < width; i++)
		{
			generator.Walk(0,-1);
		}
	}
	/// <summary>
	/// Same pattern with the loops swapped: width columns each rise height cells and return, ending
	/// width+1 cells right and height cells above the start.
	/// </summary>
	public void UpRoom(int w = -1, int h = -1)
	{
		int width = UnityEngine.Random.Range(3,12);
		int height = UnityEngine.Random.Range(3,12);
		if(w > -1)
		{
			width = w;
		}
		if(h > -1)
		{
			height = h;
		}
		for(int j = 0; j < width; j++)
		{
			for(int i = 0; i < height; i++)
			{
				generator.Walk(0,1);
			}
			generator.Walk(1,0);
			for(int i = 0; i < height; i++)
			{
				generator.Walk(0,-1);
			}
		}
		generator.Walk(1,0);
		for(int i = 0; i < height; i++)
		{
			generator.Walk(0,1);
		}
	}
	/// <summary>
	/// Covers w columns of h cells from the walker; erase clears each cell without moving the
	/// walker, otherwise it walks up. Either way the walker finishes at (x+w, y).
	/// </summary>
	public void FartBlock(int w = -1, int h = -1, bool erase = false)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(1,6);
		if(h < 0)
			h = UnityEngine.Random.Range(1,6);
		int x = 0;
		int y = 0;
		GetWalkerCoords(ref x, ref y);
		for(int i = 0; i < w; i++)
		{
			generator.StepTo(x+i,y);
			for(int j = 0; j < h; j++)
			{
				if(erase)
				{
					generator.EraseCell(x+i,y+j);
				}
				else
				{
					generator.Walk(0,1);
				}
			}
		}
		generator.StepTo(x+w,y);
	}
	/// <summary>
	/// The descent is bracketed by Branch and Reconnect, and only its last step is marked
	/// important, e.g. depth 3 marks only the third step.
	/// </summary>
	public void Pit(int depth = -1)
	{
		if(depth < 0)
			depth = UnityEngine.Random.Range(2,8);
		generator.Branch();
		for(int i = 0; i < depth; i++)
		{
			bool important = (i == depth-1);
			generator.Walk(0, -1, important);
		}
		generator.Reconnect();
	}
	public void Chimney(int height = -1)
	{
		if(height < 0)
			height = UnityEngine.Random.Range(2,8);
		generator.Branch();
		for(int i = 0; i < height; i++)
		{
			bool important = (i == height-1);
			generator.Walk(0, 1, important);
		}
		generator.Reconnect();
	}
	/// <summary>
	/// Rises 3 to 5 cells, then alternates straight runs with three branched passes. The passes are
	/// notches dipping down while moving right, leftward spurs while moving down, and notches
	/// rising while moving right.
	/// </summary>
	public void Pedestal()
	{
		int height = UnityEngine.Random.Range(3,6);
		for(int i = 0; i < height; i++)
		{
			generator.Walk(0,1);
		}
		generator.Branch();
		int w = UnityEngine.Random.Range(1,4);
		for(int i = 0; i < height; i++)
		{
			generator.Walk(1,0);
			for(int j = 0; j < w; j++)
				generator.Walk(0,-1);
			for(int j = 0; j < w; j++)
				generator.Walk(0,1);
		}
		generator.Reconnect();
		w = UnityEngine.Random.Range(4,7);
		for(int i = 0; i < w; i++)
		{
			generator.Walk(1,0);
		}
		height = UnityEngine.Random.Range(1,5);
		generator.Branch();
		for(int i = 0; i < height; i++)
		{
			generator.Walk(0,-1);
			for(int j = 0; j < w; j++)
				generator.Walk(-1,0);
			for(int j = 0; j < w; j++)
				generator.Walk(1,0);
		}
		generator.Reconnect();
		height = UnityEngine.Random.Range(5,8);
		for(int i = 0; i < w; i++)
		{
			generator.Walk(0,-1);
		}
		generator.Branch();
		w = UnityEngine.Random.Range(1,4);
		for(int i = 0; i < height; i++)
		{
			generator.Walk(1,0);
			for(int j = 0; j < w; j++)
				generator.Walk(0,1);
			for(int j = 0; j < w; j++)
				generator.Walk(0,-1);
		}
		generator.Reconnect();
		for(int i = 0; i < w; i++)
		{
			generator.Walk(1,0);
		}
	}
	public void Step(int x, int y)
	{
		generator.Walk(x,y);
	}
	public void StepTo(int x, int y)
	{
		generator.StepTo(x,y);
	}
	
	/// <summary>
	/// Each column climbs h cells, steps right and comes back down, with an extra right step before
	/// every column after the first. For w 2 and h 3 the walker ends 3 cells right, back on its
	/// start row. A random w is even, 2 to 8.
	/// </summary>
	public void Room(int w = -1, int h = -1, bool important = false)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(1,5)*2;
		if(h < 0)
			h = UnityEngine.Random.Range(3,8);
		generator.Walk(0,0);
		for(int i = 0; i < w; i++) // width of room
		{
			if(i != 0)
				generator.Walk(1,0, important);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,1, important);
			}
			generator.Walk(1,0,important);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,-1,important);
			}
		}
	}
	
	/// <summary>
	/// Branches a loop up h-1 cells, across w and back down, reconnects, then walks the same w
	/// along the start row beneath it.
	/// </summary>
	public void Donut(int w = 0, int h = 0)
	{
		if(w < 1)
			w = UnityEngine.Random.Range(3,6);
		if(h < 1)
			h = UnityEngine.Random.Range(4,7);
		generator.Branch();
		for(int j = 0; j < h-1; j++)
		{
			generator.Walk(0,1);
		}
		for(int i = 0; i < w; i++)
		{
			generator.Walk(1,0);
		}
		for(int j = 0; j < h-1; j++)
		{
			generator.Walk(0,-1);
		}
		generator.Reconnect();
		for(int i = 0; i < w; i++)
		{
			generator.Walk(1,0);
		}
	}
	
	/// <summary>
	/// Same column pattern as Room but descending first, ending 2w-1 cells right on the start row.
	/// </summary>
	public void Dipp(int w = -1, int h = -1)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(1,5)*2;
		if(h < 0)
			h = UnityEngine.Random.Range(3,8);
		for(int i = 0; i < w; i++) // width of room
		{
			if(i != 0)
				generator.Walk(1,0);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,-1);
			}
			generator.Walk(1,0);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,1);
			}
		}
	}
	
	public void CenterRoom(int w = -1, int h = -1)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(2,6)*2;
		if(h < 0)
			h = UnityEngine.Random.Range(2,8);
		// Integer division means h 5 rises 2 first, so the downward columns sit roughly centered
		// on the entry row.
		generator.Walk(0,h/2,false);
		for(int i = 0; i < w; i++) // width of room
		{
			if(i != 0)
				generator.Walk(1,0);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,-1);
			}
			generator.Walk(1,0);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,1);
			}
		}
	}
	
	public void Downut()
	{
		int w = UnityEngine.Random.Range(3,6);
		int h = UnityEngine.Random.Range(4,7);
		generator.Branch();
		for(int j = 0; j < h-1; j++)
		{
			generator.Walk(0,-1);
		}
		for(int i = 0; i < w; i++)
		{
			generator.Walk(1,0);
		}
		for(int j = 0; j < h-1; j++)
		{
			generator.Walk(0,1);
		}
		generator.Reconnect();
		for(int i = 0; i < w; i++)
		{
			generator.Walk(1,0);
		}
	}
	/// <summary>
	/// The extra right step comes after every column except the last, and a final descent leaves
	/// the walker h below its start, 2w-1 cells right.
	/// </summary>
	public void RoomDownImmediate(int w = -1, int h = -1)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(1,5)*2;
		if(h < 0)
			h = UnityEngine.Random.Range(3,8);
		for(int i = 0; i < w; i++) // width of room
		{
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,-1);
			}
			generator.Walk(1,0);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,1);
			}
			if(i < w-1)
				generator.Walk(1,0);
		}
		for(int j = 0; j < h; j++) // height
		{
			generator.Walk(0,-1);
		}
	}
	
	public void StepBack(int steps = -1)
	{
		if(steps < 0)
		{
			steps = UnityEngine.Random.Range(3,8);
		}
		for(int i = 0; i < steps; i++)
		{
			generator.Walk(-1,0);
		}
	}
	/// <summary>
	/// Walks with offset (0,1), the same direction Climb uses.
	/// </summary>
	public void StepDown(int steps = -1)
	{
		if(steps < 0)
		{
			steps = UnityEngine.Random.Range(3,8);
		}
		for(int i = 0; i < steps; i++)
		{
			generator.Walk(0,1);
		}
	}
	
	/// <summary>
	/// dir sets which side the columns grow toward, e.g. -1 lays them leftward; the walker stays at
	/// the bottom of the last column.
	/// </summary>
	public void ThickFall(int dir, int w = -1, int h = -1, bool important = false)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(2,8);
		if(h < 0)
			h = UnityEngine.Random.Range(3,6);
		int x = 0;
		int y = 0;
		generator.GetPos(ref x, ref y);
		for(int i = 0; i < w; i++)
		{
			generator.StepTo(x+i*dir,y);
			for(int j = 0; j < h; j++)
			{
				generator.Walk(0,-1,important);
			}
		}
	}
	
	public void ThickRise(int dir, int w = -1, int h = -1, bool important = false)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(2,8);
		if(h < 0)
			h = UnityEngine.Random.Range(3,6);
		int x = 0;
		int y = 0;
		generator.GetPos(ref x, ref y);
		for(int i = 0; i < w; i++)
		{
			generator.StepTo(x+i*dir,y);
			for(int j = 0; j < h; j++)
			{
				generator.Walk(0,1,important);
			}
		}
	}
	
	/// <summary>
	/// Mirror of Room toward negative x, ending 2w-1 cells left on the start row.
	/// </summary>
	public void LeftRoom(int w = -1, int h = -1)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(1,5)*2;
		if(h < 0)
			h = UnityEngine.Random.Range(3,8);
		for(int i = 0; i < w; i++) // width of room
		{
			if(i != 0)
				generator.Walk(-1,0);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,1);
			}
			generator.Walk(-1,0);
			for(int j = 0; j < h; j++) // height
			{
				generator.Walk(0,-1);
			}
		}
	}
	
	public void LeftDonut(int w = 0, int h = 0)
	{
		if(w < 1)
			w = UnityEngine.Random.Range(3,6);
		if(h < 1)
			h = UnityEngine.Random.Range(4,7);
		generator.Branch();
		for(int j = 0; j < h-1; j++)
		{
			generator.Walk(0,1);
		}
		for(int i = 0; i < w; i++)
		{
			generator.Walk(-1,0);
		}
		for(int j = 0; j < h-1; j++)
		{
			generator.Walk(0,-1);
		}
		generator.Reconnect();
		for(int i = 0; i < w; i++)
		{
			generator.Walk(-1,0);
		}
	}
	
	/// <summary>
	/// Lays h rows of w rightward steps stacked upward, then moves the walker to (x+w, y) beside
	/// the bottom row.
	/// </summary>
	public void Block(int w = -1, int h = -1, bool important = false)
	{
		if(w < 0)
			w = UnityEngine.Random.Range(1,5);
		if(h < 0)
			h = UnityEngine.Random.Range(1,5);
		int x = 0;
		int y = 0;
		generator.GetPos(ref x, ref y);
		for(int j = 0; j < h; j++)
		{
			generator.StepTo(x,y+j);
			for(int i = 0; i < w; i++)
			{
				generator.Walk(1,0,important);
			}
		}
		generator.StepTo(x+w,y);
	}
}
