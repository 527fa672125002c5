/*
 * Fills the title screen with a staggered grid of animated icons. After a 1.5-second wait a
 * coroutine lists every grid position, then spawns one icon per frame at a random remaining
 * position, skipping frames while a cutscene runs. Each icon gets a sprite picked from its grid
 * index, the shared color scheme and a WobbleIcon. When debugging, keys 2 to 4 tear the grid down
 * and rebuild it with a new scheme.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IconGrid : MonoBehaviour {
	
	public int width;
	public int height;
	
	int colorscheme;
	int iconset;

	// Use this for initialization
	void Start () {
		// Range's upper bound is exclusive, so the scheme is 1 to 4 and is cast straight to
		// FlickeringColor.GameColors.
		colorscheme = Random.Range(1, 5);
		StartCoroutine("CreateGrid");
	}
	
	bool breakGridCreation;
	int counter;//counts it up
	// Update is called once per frame
	void Update () {
		if(GameControls.DEBUGGING){
			if(Input.GetKeyDown("2")){
				ResetColors(0);
			}
			if(Input.GetKeyDown("3")){
				ResetColors(1);
			}
			if(Input.GetKeyDown("4")){
				ResetColors(2);
			}
		}
	}
	
	IEnumerator CreateGrid(){//this is the second thing that appears in the title menu
		// Raising this flag makes any earlier CreateGrid still spawning stop at its next per-frame
		// check; this run lowers it after the wait, so only the newest run keeps going.
		breakGridCreation = true;
		yield return new WaitForSeconds(1.5f);
		breakGridCreation = false;
		int j;
		int i;
		
		List<Vector2> positions = new List<Vector2>();
		// Rows run from height down to -height inclusive and columns from -width to width-1, and
		// odd rows shift half a cell (left for negative rows, where j%2 is -1). For example, width
		// 2 and height 1 give 3 rows of 4, which is 12 positions.
		j = height;
		while(j >= -height){
			i = -width;
			while(i < width){
				positions.Add(new Vector2(i+(j%2)*0.5f, j));
				i ++;
			}
			j --;
		}
		
		while(positions.Count > 0){
			// During a cutscene nothing is spawned or removed, so filling picks up where it
			// stopped once the cutscene ends.
			if(!CutsceneManager.CUTSCENE){
				int rnd = Random.Range(0, positions.Count);
				Icon(positions[rnd]);
				positions.RemoveAt(rnd);
			}
			yield return new WaitForEndOfFrame();
			if(breakGridCreation){
				break;
			}
		}
	}
	
	void Icon(Vector2 pos){
		// Maps the position back to a non-negative index that picks the sprite. With width 2 and
		// height 1, (-2, 0) gives 2 and (0.5, 1) gives ceil(6.5) = 7.
		counter = Mathf.CeilToInt(pos.x+width+(pos.y+height)*width);
		GameObject go = new GameObject("icon");
		go.transform.parent = transform;
		go.transform.position = pos*1.5f;
		go.AddComponent<AnimationBrain>();
		WobbleIcon wob = go.AddComponent<WobbleIcon>();
		wob.index = counter;
		FlickeringColor fc = go.AddComponent<FlickeringColor>();
		SCON sp = go.GetComponentInChildren<SCON>();
		sp.UpdateWhenPaused(true);
		int tracker = 0;
		int num = counter;
		// The icon set is drawn again for every icon, so sets mix across the grid. Within a set
		// each check advances tracker by one, and only the entry whose position equals counter
		// modulo the set's size is loaded.
		iconset = Random.Range(0, 4);
		if(iconset == 0){
			num = counter%7;
			if(num == tracker){
				IconSprite(sp, "player", 80);
			}
			tracker ++;
			if(num == tracker){
				IconSprite(sp, "player", 86);
			}
			tracker ++;
			if(num == tracker){
				IconSprite(sp, "player", 98);
			}
			tracker ++;
			if(num == tracker){
				IconSprite(sp, "player", 110);
			}
			tracker ++;
			if(num == tracker){
				IconSprite(sp, "player", 116);
			}
			tracker ++;
			if(num == tracker){
				IconSprite(sp, "player", 122);
			}
			tracker ++;
			if(num == tracker){
				IconSprite(sp, "player", 128);
			}
			tracker ++;
		}else if(iconset == 1){
			num = counter%15;
			if(num == tracker){
				IconSprite(sp, "sprites", 104);
			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 0);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "sprites", 150);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 80);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 80);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "sprites", 138);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "bigsprites3", 9);			}			tracker ++;			if(num == tracker){ 				IconSprite(sp, "smallenemies", 16);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "bigsprites", 16);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 98);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 48);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "sprites", 144);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 110);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 32);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 86);			}			tracker ++;		}else if(iconset == 2){			num = counter%15;			if(num == tracker){				IconSprite(sp, "sprites", 104);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 0);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "sprites", 150);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 80);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 80);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "sprites", 138);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "bigsprites3", 9);			}			tracker ++;			if(num == tracker){ 				IconSprite(sp, "smallenemies", 16);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "bigsprites", 16);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 98);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 48);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "sprites", 144);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 110);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "smallenemies", 32);			}			tracker ++;			if(num == tracker){				IconSprite(sp, "player", 86);			}			tracker ++;		}else{			num = counter%2;			if(num == tracker){				IconSprite(sp, "sprites", 150);			}			tracker ++;			if(num == tracker){ 				IconSprite(sp, "bigsprites", 16);			}			tracker ++;		}
		
		fc.myColor = (FlickeringColor.GameColors)colorscheme;
		fc.SetBackgroundBlend(0.75f, 1f);

		if(Random.Range(0, 100) < 50){
			sp.SetScaleTarget(-1f, 1f, -1f);
		}
		// The current scale is zeroed, while any flip placed on the target just above is kept.
		sp.SetScale(0f, 0f, -1);
		// The rotation target is a vector near straight up, offset by a random point within 0.3.
		sp.SetRotationTarget(Random.insideUnitCircle*0.3f+Vector2.up, 0.2f);
	}
	
	private void IconSprite(SCON s, string sheet, int start, int frames = 6){
		s.LoadSprites(sheet);
		s.AddAnimation("idle", start, frames, true);
	}
	
	/// <summary>
	/// Draws a new shared scheme (left shift forces 3), destroys every WobbleIcon object named icon
	/// and restarts CreateGrid, whose flag halts any run still in progress.
	/// </summary>
	private void ResetColors(int iconset = -1){
		colorscheme = Random.Range(1, 5);
		if(Input.GetKey("left shift")){
			colorscheme = 3;
		}
		if(iconset < 0){
			iconset = Random.Range(0, 3);
		}
		WobbleIcon[] squares = GameObject.FindObjectsOfType<WobbleIcon>();
		for(int i = 0; i < squares.Length; i++){
			if(squares[i].gameObject.name == "icon"){
				Destroy(squares[i].gameObject);
			}
		}
		StartCoroutine("CreateGrid");
	}
}
