/*
 * Deactivates every EnemyBrain found at Start, then each frame reactivates any inactive one whose
 * position comes on screen within a 2×2 margin. Enemies are never deactivated again here, and
 * those created after Start aren't tracked.
 */
using UnityEngine;

public class EnemyOffscreenManager : MonoBehaviour {
	
	public EnemyBrain[] enemies;
	
	void Start() {
		
		enemies = FindObjectsOfType<EnemyBrain>();
		foreach (EnemyBrain enemy in enemies) {
			enemy.gameObject.SetActive(false);
		}
	}
	
	void Update() {
		for (int i = 0; i < enemies.Length; i ++) {
			
			if (enemies[i] != null && !enemies[i].isActiveAndEnabled && CAM.ONSCREEN(enemies[i].POSITION,new Vector2(2f,2f))) {
				enemies[i].gameObject.SetActive(true);
			}
		}
	}
}
