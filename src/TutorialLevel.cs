/*
 * Builds the tutorial level. It creates three rooms, generates them, and places the end door at
 * the last cell. The head, gun and backpack are moved 9, 27 and 45 units to the right, with the
 * pack also raised 4. A handler is attached to each item's pickup. OnLoadLevel refills the gun
 * when the door loads the next level, and SkipTutorial moves the player and all three items near
 * the door.
 */
using UnityEngine;

public class TutorialLevel : MonoBehaviour
{
	
	LevelChunks lc;
	DressingSpawner dress;
	Vector2 endpos;
	
	PlayerHead head;
	Backpack pack;
	Gun gun;
	
	void Start()
	{
		lc = GetComponent<LevelChunks>();
		
		lc.Room(10, 6, false);
		lc.CenterRoom(6, 6);
		lc.Room(12, 4, false);
		lc.GenerateLevel(0.7f, 1);
		
		dress = GetComponent<DressingSpawner>();
		
		endpos = lc.LastCellPosition;
		
		// Keeping this door reference is what lets OnLoadLevel refill ammo.
		WorldSnakeDoorway wsd = dress.SpawnEndDoor(endpos, "none", 0.075f, 5);
		wsd.OnLoadingNextLevel += OnLoadLevel;
		
		// This shift happens after the door is spawned, so SkipTutorial places things two units
		// left of the door.
		endpos.x -= 2;
		
		head = FindObjectOfType<PlayerHead>();
		head.transform.position += new Vector3(9, 0, 0);
		
		gun = FindObjectOfType<Gun>();
		gun.transform.position += new Vector3(27, 0, 0);
		
		pack = FindObjectOfType<Backpack>();
		pack.transform.position += new Vector3(45, 4, 0);
		
		// Each Explain handler unsubscribes itself, so it runs only on the first pickup.
		head.item.OnPickup += ExplainHead;
		pack.item.OnPickup += ExplainPack;
		gun.item.OnPickup += ExplainGun;
	}
	
	void Update()
	{
	}
	
	void OnLoadLevel()
	{
		gun.AMMO = gun.MAXAMMO;
	}
	
	void SkipTutorial()
	{
		GameControls.player.POSITION = endpos;
		GameControls.player.plat.VELOCITY = Vector2.zero;
		
		gun    .transform.position = endpos + new Vector2(0, 4);
		head   .transform.position = endpos + new Vector2(0, 2);
		pack   .transform.position = endpos + new Vector2(0, 3);
		
		// Unsubscribing here keeps the Explain handlers from running once the tutorial is skipped.
		head	.item.OnPickup -= ExplainHead;
		gun		.item.OnPickup -= ExplainGun;
		pack	.item.OnPickup -= ExplainPack;
		
		// A chained assignment stops all three items in place.
		gun  .item.physics.VELOCITY =
		head 	 .item.physics.VELOCITY =
		pack 	 .item.physics.VELOCITY = Vector2.zero;
	}
	
	void ExplainHead()
	{
		head.item.OnPickup -= ExplainHead;
	}
	
	void ExplainGun()
	{
		gun.item.OnPickup -= ExplainGun;
	}
	
	void ExplainPack()
	{
		pack.item.OnPickup -= ExplainPack;
	}

}
