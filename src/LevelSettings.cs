/*
 * Holds the current level's tile set and turns it into a camera background colour, blended tile
 * tints and random tile sprites. Awake registers the instance in the static SETTINGS field, and
 * the static RandomTileSet and SetTileSet do nothing until it exists. Each change of tile set goes
 * through SetLevelColor, which passes the matching colour field to GameControls.god.SetCamColor.
 */
using UnityEngine;



public class LevelSettings : MonoBehaviour {
	public static LevelSettings SETTINGS;
	public enum TileSet : int { Hellven, Paint, Bones, Grass, Cryst, Sopp, Swamp, Poop, Downs }
	public TileSet tileSet;
	
	public Color lineColor = new Color(16/255f, 16/255f, 16/255f);
	public Color paintColor = new Color(32/255f, 16/255f, 28/255f);
	public Color bonesColor = new Color(16/255f, 16/255f, 16/255f);
	public Color grassColor = new Color(16/255f, 28/255f, 32/255f);
	public Color crystColor = new Color(51/255f, 34/255f, 72/255f);
	public Color soppColor = new Color(255/255f, 230/255f, 240/255f);
	public Color swampColor = new Color(34/255f, 58/255f, 72/255f);
	public Color hellvenColor = new Color(34/255f, 58/255f, 72/255f);
	public Color downColor = new Color(34/255f, 58/255f, 72/255f);
	public Color poopColor = new Color(41/255f, 30/255f, 23/255f);
	public Color tileColor;
	public bool blackAndWhite;

	public float onhurtthrowdir = -0.5f;
	
	public float levelfloor;
	
	/// <summary>
	/// Keeps levelfloor at the lowest y seen, so it only ever moves down.
	/// </summary>
	public void SetFloor(Transform transform)
	{
		if(levelfloor>transform.position.y)
		{
			levelfloor = transform.position.y;
		}	
	}
	
	public static void RandomTileSet() {
		if(SETTINGS==null) return;
		
		// Random.Range with ints excludes the top bound, so r is 0 to 4. The post-increment chain
		// compares r with 0, 1, 2, 3 and 4 in turn, so only five of the tile sets can be picked.
		int r = Random.Range(0,5);
		int i = 0;
		
		if(r==i++)
			SETTINGS.tileSet =  TileSet.Bones;
		if(r==i++)
			SETTINGS.tileSet =  TileSet.Cryst;
		if(r==i++)
			SETTINGS.tileSet =  TileSet.Paint;
		if(r==i++)
			SETTINGS.tileSet =  TileSet.Swamp;
		if(r==i++)
			SETTINGS.tileSet =  TileSet.Grass;
		
		SETTINGS.SetLevelColor();
	}

	
	public static void SetTileSet( TileSet set ) {
		if(SETTINGS==null) return;
		SETTINGS.tileSet = set;
		
		SETTINGS.SetLevelColor();
	}

	void Awake () {
		SETTINGS = this;

		// A particular player head type forces the Poop tile set for the whole level.
		if(GameControls.player!=null)
			if(GameControls.player.HASHEAD)
				if(GameControls.player.head.mType == PlayerHead.HeadType.shit)
					tileSet = TileSet.Poop;
		
		SetLevelColor();
	}
	void SetLevelColor() {
		// Hellven takes lineColor, and every other enum value has its own colour field.
		if( tileSet == TileSet.Hellven)
			GameControls.god.SetCamColor(lineColor);
		if( tileSet == TileSet.Paint)
			GameControls.god.SetCamColor(paintColor);
		if( tileSet == TileSet.Bones )
			GameControls.god.SetCamColor(bonesColor);
		if( tileSet == TileSet.Grass)
			GameControls.god.SetCamColor(grassColor);
		if( tileSet == TileSet.Cryst)
			GameControls.god.SetCamColor(crystColor);
		if( tileSet == TileSet.Sopp)
			GameControls.god.SetCamColor(soppColor);
		if( tileSet == TileSet.Swamp)
			GameControls.god.SetCamColor(swampColor);
		if( tileSet == TileSet.Downs)
			GameControls.god.SetCamColor(downColor);
		if( tileSet == TileSet.Poop)
			GameControls.god.SetCamColor(poopColor);
	}
	
	public static Color TileColor(int i, Color c) {
		// Passing the same colour as new and old means only the background blend changes it.
		return TileColor(i, c,c);
	}
	public static Color TileColor(int i, Color newColor, Color oldColor)
	{
		// Higher i gives a stronger background blend: for i = 2, bl = 0.45 and ol = 0.55. The
		// colour passed in is 30% newColor and 70% oldColor.
		float bl = 0.75f - i*0.15f;
		float ol = 1.0f - bl;
		
			return GameControls.god.BlendWithBackgroundBalanced(newColor*0.3f + oldColor*0.7f, ol);
	
	}
	
	Sprite[] sprites;
	public Sprite RandomTileSprite(bool wall = false) {
		// Sprites are loaded from Resources once and cached.
		if(sprites==null)
			sprites = Resources.LoadAll<Sprite>("sprites/line");
			

		int n = 4;
		int w = wall?n:0;
		
		int r = Random.Range(0,n);
		int t = (int)tileSet;
		// Each tile set owns eight sprites in enum order: four floor sprites, then four wall
		// sprites. For example, Bones (2) as a wall with r = 1 gives 16 + 1 + 4 = 21.
		return sprites[n*t*2 + r +w ];
	}

}
