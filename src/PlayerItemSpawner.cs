/*
 * Keeps the player's unlocked heads, guns, backpacks and fairies as prefab lists and hands out
 * prefabs from them. Each unlock flag is saved and loaded through ES2 under its own key.
 * LoadUnlockedItems reads the flags, rebuilds heads, guns and backpacks by copying locked-list
 * entries at fixed indices, then shuffles them. The static pickers and lookups reach the lists
 * through the instance stored in Awake, so that object must exist first. Start items are saved as
 * indices into the locked lists and read back from them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerItemSpawner : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; the static pickers, lookups and Unlock reach the lists and flags through it.
	/// </summary>
	public static PlayerItemSpawner inst;
	
	public static PlayerHead currentHead;
	public static Backpack currentBackpack;
	public static Gun currentGun;
	
	public static CarryFairy currentFairy;
	
	
	/// <summary>
	/// Filled by LoadUnlockedItems from the locked lists and the flags below; fairies is never
	/// cleared or rebuilt here.
	/// </summary>
	public List<GameObject> guns = new List<GameObject>();
	public List<GameObject> heads = new List<GameObject>();
	public List<GameObject> backpacks = new List<GameObject>();
	public List<GameObject> fairies = new List<GameObject>();
	
	/// <summary>
	/// One flag per item, saved under a key equal to its field name. The initializers stay in
	/// effect only while no key has been saved yet.
	/// </summary>
	public bool skullhead = true;
	public bool teddyhead = false;
	public bool gunhead = false;
	public bool flamehead = false;
	public bool antface = false;
	public bool brickhead = false;
	public bool shithead = false;
	
	public bool rifle = true;
	public bool shotgun = false;
	public bool lightninggun = false;
	public bool rocketgun = false;
	public bool lasergun = false;
	
	public bool backpack = true;
	
	public bool sharkfin = false;
	public bool godbox = false;
	public bool lilchick = false;
	public bool ball = false;
	public bool ankh = false;
	
	/// <summary>
	/// Full catalogues in a fixed order. LoadUnlockedItems maps each flag to one index here, and
	/// SetStartItems saves those same indices, e.g. lockedheads[1] is treated as the skull head.
	/// </summary>
	public List<GameObject> lockedguns = new List<GameObject>();
	public List<GameObject> lockedheads = new List<GameObject>();
	public List<GameObject> lockedbackpacks = new List<GameObject>();
	
	
	void Awake(){
		inst = this;
		LoadUnlocks();
	}
	
	/// <summary>
	/// Rebuilds and reshuffles the unlocked lists after every level load, so flags changed by
	/// Unlock show up in the lists from the next level on.
	/// </summary>
	void OnLevelWasLoaded(int level){
		LoadUnlocks ();
	}
	
	/// <summary>
	/// Saves -1 in all three slots, which StartHead, StartGun and StartBackpack read as no start
	/// item.
	/// </summary>
	public static void ResetStartItems(){
		SetStartItems(null, null, null);
	}
	
	public static void SetStartItems(PlayerHead head, Gun gun, Backpack backpack){
		
		// Maps each type to its prefab's index in the locked list, using the order
		// LoadUnlockedItems uses. A brick head saves 2, which StartHead turns back into
		// lockedheads[2]. A null or unmatched item stays -1.
		int heditem = -1;
		if (head != null){
			if (head.mType == PlayerHead.HeadType.teddy){
				heditem = 0;
			}
			if (head.mType == PlayerHead.HeadType.skull){
				heditem = 1;
			}
			if (head.mType == PlayerHead.HeadType.brick){
				heditem = 2;
			}
			if (head.mType == PlayerHead.HeadType.gun){
				heditem = 3;
			}
			if (head.mType == PlayerHead.HeadType.ghost){
				heditem = 4;
			}
			if (head.mType == PlayerHead.HeadType.ant){
				heditem = 5;
			}
			if (head.mType == PlayerHead.HeadType.shit){
				heditem = 6;
			}
		}
		
		int gunitem = -1;
		// Guns are matched by exact object name here, while GunIsLocked ignores case.
		if (gun != null){
			if (gun.name == "rifle"){
				gunitem = 0;
			}
			if (gun.name == "shotgun"){
				gunitem = 1;
			}
			if (gun.name == "lasergun"){
				gunitem = 2;
			}
			if (gun.name == "lightninggun"){
				gunitem = 3;
			}
			if (gun.name == "rocketgun"){
				gunitem = 4;
			}
		}
		
		int backpackitem = -1;
		if (backpack != null){
			if (backpack.mType == Backpack.Type.reload){
				backpackitem = 0;
			}
			if (backpack.mType == Backpack.Type.explosion){
				backpackitem = 1;
			}
			if (backpack.mType == Backpack.Type.fastShot){
				backpackitem = 2;
			}
			if (backpack.mType == Backpack.Type.invincibility){
				backpackitem = 3;
			}
			if (backpack.mType == Backpack.Type.ball){
				backpackitem = 4;
			}
			if (backpack.mType == Backpack.Type.ankh){
				backpackitem = 5;
			}
		}
		
		print("saved start items. Head: "+heditem+", Gun: "+gunitem+", Backpack: "+backpackitem);
		
		
		
		ES2.Save<int>(heditem, "starthead");
		ES2.Save<int>(gunitem, "startgun");
		ES2.Save<int>(backpackitem, "startbackpack");
		
	}
	
	public static GameObject StartHead(){
		// Returns null when no key was saved, when -1 was saved, or when the index lies past the
		// end of lockedheads. StartGun and StartBackpack follow the same pattern.
		if (ES2.Exists("starthead")){
			int sh = ES2.Load<int>("starthead");
			if (sh > -1 && sh < inst.lockedheads.Count){
				return  inst.lockedheads[sh];
			}
		}
		return null;
	}
	
	public static GameObject StartGun(){
		if (ES2.Exists("startgun")){
			int sh = ES2.Load<int>("startgun");
			if (sh > -1 && sh < inst.lockedguns.Count){
				return  inst.lockedguns[sh];
			}
		}
		return null;
	}
	
	public static GameObject StartBackpack(){
		if (ES2.Exists("startbackpack")){
			int sh = ES2.Load<int>("startbackpack");
			if (sh > -1 && sh < inst.lockedbackpacks.Count){
				return  inst.lockedbackpacks[sh];
			}
		}
		return null;
	}
	
	public void UnlockBasics(){
		// LockEverything already saves; the later save stores rifle and backpack as unlocked.
		LockEverything();
		rifle = true;
		backpack = true;
		SaveUnlocks();
		print ("unlocked basics");
	}
	
	public void LockEverything(){
		// skullhead is cleared and saved as well, but LoadUnlockedItems adds the skull head
		// whatever this flag holds.
		gunhead = skullhead = brickhead = teddyhead = antface = flamehead = shithead = false;
		backpack = godbox = sharkfin = lilchick = ball = ankh = false;
		rifle = shotgun = lightninggun = lasergun = rocketgun = false;
		SaveUnlocks();
		print ("everything locked");
	}
	
	public void UnlockEverything(){
		// Only the flags change here; the unlocked lists follow at the next LoadUnlocks.
		gunhead = skullhead = brickhead = teddyhead = antface = flamehead = shithead = true;
		backpack = godbox = sharkfin = lilchick = ball = ankh = true;
		rifle = shotgun = lightninggun = lasergun = rocketgun = true;
		print ("everything UNLOCKED");
		SaveUnlocks();
	}
	
	public void UnlockShowcaseItems(){
		LockEverything();
		skullhead = brickhead = teddyhead = antface = true;
		backpack = sharkfin = lilchick = true;
		rifle = shotgun = lasergun = true;
		print ("Unlocked the things to show at showfloors...");
		SaveUnlocks();
	}
	
	public static GameObject Spawn(Vector2 pos, GameObject g, bool inside = true){
		
		Vector2 xy = pos;
		
		// When inside is set, the position goes through GameControls.ClosestInsidePosition with
		// 0.5f before the prefab is instantiated with no rotation.
		if (inside){
			xy = GameControls.ClosestInsidePosition(pos, 0.5f);
		}
		
		GameObject ne = Instantiate (g, xy, Quaternion.identity) as GameObject;
		return ne;
		
	}
	
	
	public static void AllGuns(Vector2 pos){
		// Each prefab is placed one unit further along x. From (2,3) they spawn at (2,3), (3,3),
		// (4,3) and so on, and each may then be moved inside.
		Vector2 np = Vector2.zero;
		foreach (GameObject g in inst.lockedguns){
			Spawn (pos+np, g);
			np.x +=1;
		}
	}
	
	public static void AllHeads(Vector2 pos){
		Vector2 np = Vector2.zero;
		foreach (GameObject g in inst.lockedheads){
			Spawn (pos+np, g);
			np.x +=1;
		}
	}
	
	public static void AllBackpacks(Vector2 pos){
		Vector2 np = Vector2.zero;
		foreach (GameObject g in inst.lockedbackpacks){
			Spawn (pos+np, g);
			np.x +=1;
		}
	}
	
	public static GameObject RandomHead(bool unlockedOnly = true, bool allowDuplicates = false){
		
		// Scramble shuffles in place, so this branch also reorders inst.heads. It returns the
		// first head whose type differs from the one worn and is not the shit head, or null if
		// none qualifies. unlockedOnly is not consulted on this path.
		if (!allowDuplicates && GameControls.player.HASHEAD){
			List<GameObject> h = inst.Scramble (inst.heads);
			for (int i = 0; i < h.Count; i++){
				if (h[i].GetComponent<PlayerHead>().mType != GameControls.player.head.mType && h[i].GetComponent<PlayerHead>().mType != PlayerHead.HeadType.shit){
					return h[i];
				} 
			}
			return null;
		}
		
		if (unlockedOnly){
			int c = inst.heads.Count;
			// The shit head is excluded wherever it sits in heads, since heads is scrambled on
			// load. Throws on an empty list.
			int s = inst.heads.FindIndex(x => x.GetComponent<PlayerHead>().mType == PlayerHead.HeadType.shit);
			if (s >= 0){
				c--;
			}
			// Draws among c entries and shifts past s. With 4 heads and the shit head at index 2,
			// c is 3, and an r of 0, 1 or 2 becomes 0, 1 or 3.
			int r = Random.Range (0, c);
			if (s >= 0 && r >= s){
				r++;
			}
			return inst.heads[r];
		} else {
			// The upper bound of the int Random.Range is exclusive, so the last entry of
			// lockedheads is never picked here, while the unlocked branch above can pick any entry
			// except the shit head.
			return inst.lockedheads[Random.Range(0, inst.lockedheads.Count-1)];
		}
	}
	
	public static GameObject GetHead(int i){
		return inst.heads[i];
	}
	
	public static GameObject GetLockedHead(int i){
		return inst.lockedheads[i];
	}
	
	public static GameObject GetSkullHead(){
		// Searches by the SkullHead component because heads is shuffled; if nothing matches, it
		// falls back to whatever head sits first.
		for (int i = 0; i < inst.heads.Count; i++){
			if (inst.heads[i].GetComponent<SkullHead>() != null){
				return inst.heads[i];
			}
		}
		
		return GetHead(0);
	}
	
	public static GameObject RandomGun(bool unlockedOnly = true, bool allowDuplicates = false){
		
		if (!allowDuplicates && GameControls.player.HASGUN){
			List<GameObject> h = inst.Scramble (inst.guns);
			for (int i = 0; i < h.Count; i++){
				
				
				
				// Returns the first shuffled gun lacking the component that matches the held gun's
				// name; holding the rifle, that is any gun without Rifle. A held name outside
				// these five matches no clause, so null comes back. This also reshuffles
				// inst.guns.
				if ((GameControls.player.gun.name == "rifle" && h[i].GetComponent<Rifle>() == null) || 
				    (GameControls.player.gun.name == "shotgun" && h[i].GetComponent<Shotgun>() == null) ||
				    (GameControls.player.gun.name == "lightninggun" && h[i].GetComponent<LightningGun>() == null) || 
				    (GameControls.player.gun.name == "lasergun" && h[i].GetComponent<Lasergun>() == null) || 
				    (GameControls.player.gun.name == "rocketgun" && h[i].GetComponent<GrenadeGun>() == null)){
					return h[i];
				} 
			}
			return null;
		}
		
		if (unlockedOnly){
			return inst.guns[Random.Range (0, inst.guns.Count)];
		} else {
			return inst.lockedguns[Random.Range(0, inst.lockedguns.Count)];
		}
	}
	
	public static GameObject GetGun(int i){
		
		return inst.guns[i];
	}
	
	public static GameObject GetLockedGun(int i){
		return inst.lockedguns[i];
	}
	
	
	public static GameObject RandomBackpack(bool unlockedOnly = true, bool allowduplicate = false, bool spawnAnkh = false){
		
		if (!allowduplicate && GameControls.player.HASBACKPACK){
			List<GameObject> h = inst.Scramble (inst.backpacks);
			for (int i = 0; i < h.Count; i++){
				Backpack b = h[i].GetComponent<Backpack>();
				// Skips the ankh unless spawnAnkh is set, and skips the type already worn;
				// inst.backpacks is reshuffled along the way.
				if ((spawnAnkh || b.mType != Backpack.Type.ankh) && GameControls.player.backpack.mType != b.mType){
					return h[i];
				} 
			}
			return null;
		}
		
		if (unlockedOnly){
			return inst.backpacks[Random.Range (0, inst.backpacks.Count)];
		} else {
			return inst.lockedbackpacks[Random.Range(0, inst.lockedbackpacks.Count)];
		}
	}
	
	public static GameObject GetBackpack(int i){
		return inst.backpacks[i];
	}
	
	public static bool ThereAreBackpacks(){
		return inst.backpacks.Count > 0;
	}
	
	public static GameObject GetLockedBackpack(int i){
		return inst.lockedbackpacks[i];
	}
	
	
	
	public static GameObject RandomFairy(){
		return inst.fairies[Random.Range (0, inst.fairies.Count)];
	}
	
	public static GameObject GetFairy(int i){
		return inst.fairies[i];
	}
	
	
	
	public static void LoadUnlocks(){
		inst.LoadUnlockedItems();
	}
	
	public void LoadUnlockedItems(){
		
		// Clears before refilling so repeated loads do not stack duplicates.
		backpacks.Clear();
		heads.Clear();
		guns.Clear();
		
		
		// The flags must be read before the list build below.
		LoadValues();
		
		
		// Showcasing ignores the flags and offers the first three heads and guns and the first
		// backpack.
		if (GameSettings.SHOWCASING){
			heads.Add (lockedheads[0]);
			heads.Add (lockedheads[1]);
			heads.Add (lockedheads[2]);
			guns.Add (lockedguns[0]);
			guns.Add (lockedguns[1]);
			guns.Add (lockedguns[2]);
			backpacks.Add (lockedbackpacks[0]);
		} else {
			//skull is always unlocked
			heads.Add (lockedheads[1]);
			
			if (teddyhead){
				heads.Add (lockedheads[0]);
			}
			
			if (brickhead){
				heads.Add (lockedheads[2]);
			}
			
			
			if (gunhead){
				heads.Add (lockedheads[3]);
			}
			
			if (flamehead){
				heads.Add (lockedheads[4]);
			}
			
			if (antface){
				heads.Add (lockedheads[5]);
			}
			
			if (shithead){
				heads.Add (lockedheads[6]);
			}
			
			
			
			if (rifle){
				guns.Add (lockedguns[0]);
			}
			
			if (shotgun){
				guns.Add (lockedguns[1]);
			}
			
			if (lasergun){
				guns.Add (lockedguns[2]);
			}
			
			if (lightninggun){
				guns.Add (lockedguns[3]);
			}
			
			if (rocketgun){
				guns.Add (lockedguns[4]);
			}
			
			if (backpack){
				backpacks.Add (lockedbackpacks[0]);
			}
			
			if (lilchick){
				backpacks.Add (lockedbackpacks[1]);
			}
			
			if (sharkfin){
				backpacks.Add (lockedbackpacks[2]);
			}
			
			if (godbox){
				backpacks.Add (lockedbackpacks[3]);
			}
			
			if (ball){
				backpacks.Add (lockedbackpacks[4]);
			}
			
			if (ankh){
				backpacks.Add (lockedbackpacks[5]);
			}
		}
		
		
		// Positions change on every load, so callers find items by type or component, not by
		// index.
		heads = Scramble (heads);
		guns = Scramble (guns);
		backpacks = Scramble (backpacks);
		
		print ("Loaded unlocked items");
	}
	
	List<GameObject> Scramble(List<GameObject> l){
		int len = l.Count;
		
		// Walks len down from the end and swaps each slot with one drawn from the whole list. The
		// list passed in is shuffled in place and returned.
		while (len > 1){
			len --;
			int r = Random.Range(0, l.Count);
			GameObject g = l[r];
			l[r] = l[len];
			l[len] = g;
		}
		
		return l;
	}
	
	void SaveUnlocks(){
		ES2.Save<bool>(skullhead, "skullhead");
		ES2.Save<bool>(teddyhead, "teddyhead");
		ES2.Save<bool>(gunhead, "gunhead");
		ES2.Save<bool>(flamehead, "flamehead");
		ES2.Save<bool>(antface, "antface");
		ES2.Save<bool>(brickhead, "brickhead");
		ES2.Save<bool>(shithead, "shithead");
		
		ES2.Save<bool>(rifle, "rifle");
		ES2.Save<bool>(shotgun, "shotgun");
		ES2.Save<bool>(lightninggun, "lightninggun");
		ES2.Save<bool>(rocketgun, "rocketgun");
		ES2.Save<bool>(lasergun, "lasergun");
		
		ES2.Save<bool>(backpack, "backpack");
		ES2.Save<bool>(sharkfin, "sharkfin");
		ES2.Save<bool>(godbox, "godbox");
		ES2.Save<bool>(lilchick, "lilchick");
		ES2.Save<bool>(ball, "ball");
		ES2.Save<bool>(ankh, "ankh");
	}
	
	void LoadValues(){
		// A missing key keeps the field's current value, so a first run uses the inspector
		// defaults.
		if (ES2.Exists("skullhead")){
			skullhead = ES2.Load<bool>("skullhead");
		} 
		
		if (ES2.Exists("teddyhead")){
			teddyhead = ES2.Load<bool>("teddyhead");
		} 
		
		if (ES2.Exists("gunhead")){
			gunhead = ES2.Load<bool>("gunhead");
		} 
		
		if (ES2.Exists("flamehead")){
			flamehead = ES2.Load<bool>("flamehead");
		} 
		if (ES2.Exists("antface")){
			antface = ES2.Load<bool>("antface");
		} 
		
		if (ES2.Exists("brickhead")){
			brickhead = ES2.Load<bool>("brickhead");
		} 
		
		if (ES2.Exists("shithead")){
			shithead = ES2.Load<bool>("shithead");
		} 
		
		if (ES2.Exists("rifle")){
			rifle = ES2.Load<bool>("rifle");
		} 
		
		if (ES2.Exists("shotgun")){
			shotgun = ES2.Load<bool>("shotgun");
		} 
		
		if (ES2.Exists("lightninggun")){
			lightninggun = ES2.Load<bool>("lightninggun");
		} 
		
		if (ES2.Exists("rocketgun")){
			rocketgun = ES2.Load<bool>("rocketgun");
		} 
		
		if (ES2.Exists("lasergun")){
			lasergun = ES2.Load<bool>("lasergun");
		} 
		
		if (ES2.Exists("backpack")){
			backpack = ES2.Load<bool>("backpack");
		} 
		
		if (ES2.Exists("sharkfin")){
			sharkfin = ES2.Load<bool>("sharkfin");
		} 
		
		if (ES2.Exists("godbox")){
			godbox = ES2.Load<bool>("godbox");
		} 
		
		if (ES2.Exists("lilchick")){
			lilchick = ES2.Load<bool>("lilchick");
		} 
		
		if (ES2.Exists("ball")){
			ball = ES2.Load<bool>("ball");
		} 
		
		if (ES2.Exists("ankh")){
			ankh = ES2.Load<bool>("ankh");
		}
	}
	
	/// <summary>
	/// Takes the flag by ref so callers pass the field itself. Only a flag that was false triggers
	/// the save, sound and happy speech bubble; a repeated call does nothing. The lists are not
	/// rebuilt, so the IsLocked checks keep reporting the item as locked until the next
	/// LoadUnlocks.
	/// </summary>
	public static void Unlock(ref bool b, string name){
		bool a = b;
		if (!a){
			b = true;
			print ("unlocked "+name);
			inst.SaveUnlocks();
			GameControls.player.sfx.UnlockedGear();
			
			ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon, SpeechSubjectBubble.SpeechBubbleType.happy);
		}
	}
	
	/// <summary>
	/// An item counts as locked when it is absent from the unlocked list built at the last load.
	/// Gun names are compared ignoring case.
	/// </summary>
	public static bool GunIsLocked(string name){
		for (int i = 0; i < inst.guns.Count; i ++){
			if (inst.guns[i].name.ToLower() == name.ToLower()){
				return false;
			}
		}
		return true;
	} 
	
	public static bool BackpackIsLocked(Backpack.Type type){
		for (int i = 0; i < inst.backpacks.Count; i ++){
			if (inst.backpacks[i].GetComponent<Backpack>().mType == type){
				return false;
			}
		}
		return true;
	}
	
	public static bool HeadIsLocked(PlayerHead.HeadType type){
		for (int i = 0; i < inst.heads.Count; i ++){
			if (inst.heads[i].GetComponent<PlayerHead>().mType == type){
				return false;
			}
		}
		return true;
	}
}
