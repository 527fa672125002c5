/*
 * Shows a shoot prompt at the player until the gun is first not full of ammo. It shows a reload
 * prompt while the player has a backpack, the gun is neither full nor shooting, and the player
 * stands on ground or a wall.
 */
using UnityEngine;

public class TutorialInputTips : MonoBehaviour {
	public bool hasShot;
	public bool hasReloaded;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Player player = GameControls.player;
		
		if(player.HASGUN)
		{
			if(!hasShot)
			{
				GameControls.ShowInputPromptShoot(player.POSITION,false);
				if(!player.gun.AMMOFULL)
				{
					hasShot = true;
				}
			}
			
			if(player.HASBACKPACK && !hasReloaded && !player.gun.AMMOFULL && !player.gun.ISSHOOTING)
			{
				if(player.plat.GROUNDED || player.plat.ONWALL)
				{
					GameControls.ShowInputPromptReload(player.POSITION,false);
				}
			}
		}
	}
}
