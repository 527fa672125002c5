/*
 * Builds the DownWorld boss level in four stretches and then runs the chase against the
 * ChaserSnake bosses. The stretches are a run of rooms, corridors and donuts, a long run of
 * alternating drops, more rooms toward the right, and a final rise. As each stretch ends, Start
 * records the walker position as a trigger: edge starts the chase, bottom releases the snakes from
 * staying above, and rise moves the camera up for the climb. Update watches the player against
 * these triggers in order. It switches music when a snake first appears on screen, and it tracks
 * snake deaths through the parallel bossdeaths array until every boss is gone.
 */
using UnityEngine;

public class DownWorldBoss : MonoBehaviour {

	private LevelGenHelper gen;
	private ChaserSnake[] snakes;
	private bool[] bossdeaths;
	private CameraBrain cb;

	private float edge; // x position at which to activate chase.
	/// <summary>
	/// Walker y at the end of the drops plus 5; once the player falls below it, the snakes may
	/// leave the area above.
	/// </summary>
	private float bottom;
	/// <summary>
	/// Walker x where the final stretch and its rise begin.
	/// </summary>
	private float rise;
	/// <summary>
	/// Time scale, multiplied by 0.9 for each boss that dies.
	/// </summary>
	private float interuption;

	private bool bossesDied;
	private bool chaseStarted;
	private bool hitBottom;
	private bool climbing;
	private SoundEffectsBank sfx;

	private bool loadedMusic;

	void Start () {
		StateSaver.SetLevelIndex(320);
		sfx = gameObject.AddComponent<SoundEffectsBank>();
		cb = FindObjectOfType<CameraBrain>();
		gen = GetComponent<LevelGenHelper>();
		int chunk = 0;
		int quick = 0;
		int sidemin = 1;
		// In each of the five passes quick picks exactly one of Room, Corridor or Donut.
		for(int i=0; i<5; i++) {
			quick = Random.Range(0, 3);
			chunk = 0;
			if(chunk == quick) {
				gen.CHUNK.Room(3, -1, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Corridor(3, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Donut(3, 0);
			}
			chunk++;
		}
		edge = gen.CHUNK.CurrentWalkerPosition().x - 5f; 
		for(int i=0; i<14; i++) {
			int h = Random.Range(5, 9);
			int width = Random.Range(7, 13);
			gen.CHUNK.ThickFall(sidemin, h, 10, false);
			sidemin *= -1;
			chunk = 0;
			quick = Random.Range(0, 4);
			if(chunk == quick) {
				gen.CHUNK.Room(-1, -1, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.LeftRoom(-1, -1);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Donut(0, 0);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.LeftDonut(0, 0);
			}
			chunk++;
		}
		bottom = gen.CHUNK.CurrentWalkerPosition().y + 5f;
		for(int i=0; i<8; i++) {
			quick = Random.Range(0, 3);
			chunk = 0;
			if(chunk == quick) {
				gen.CHUNK.Room(-1, -1, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Corridor(-1, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Donut(0, 0);
			}
			chunk++;
		}
		rise = gen.CHUNK.CurrentWalkerPosition().x;
		for(int i=0; i<1; i++) {
			quick = Random.Range(0, 3);
			chunk = 0;
			if(chunk == quick) {
				gen.CHUNK.Room(-1, -1, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Corridor(-1, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Donut(0, 0);
			}
			chunk++;
			gen.CHUNK.ThickRise(1, Random.Range(3, 7), 10, false);
		}		
		gen.CHUNK.GenerateLevel(0.7f);
		gen.SpawnSnakes(5f);

		int clusterCount = Random.Range(6, 10);
		for(int i=0; i<clusterCount; i++) {
			Vector2 center = gen.CHUNK.RandomGroundPosition();
			int flowerCount = Random.Range(1, 3);
			for(int j=0; j<flowerCount; j++) {
				gen.DRESS.Spawn(gen.DRESS.flowerball, center + Random.insideUnitCircle * 0.5f, true);
			}
		}
		// Snakes must be collected after GenerateLevel and SpawnSnakes so that the generated
		// bosses are included; bossdeaths has one entry for each snake.
		snakes = FindObjectsOfType<ChaserSnake>();
		bossdeaths = new bool[snakes.Length];
		for(int i=0; i<snakes.Length; i++) {
			bossdeaths[i] = false;
		}	
		// These counts are fixed, unlike DownWorld where they follow the size of the level.
		for(int i=0; i<15; i++) {
			gen.SpawnOnGround(gen.DRESS.devilrunner, 25, true, false);
			gen.SpawnOnGround(gen.DRESS.devilball, 25, true, false);
		}
		for(int i=0; i<20; i++) {
			gen.SpawnInAir(gen.DRESS.bitefly, 25, false);
			gen.SpawnInAir(gen.DRESS.slug, 25, false);
		}	
		// Starts the level on music stem 1; Update changes to stem 2 when a boss first comes on
		// screen.
		StemHandler.Nothing(-1f);
		StemHandler.Activate(1);	
		interuption = 1f;
	}
	private void Update() {
		// All boss logic waits while a scene transition hides the game.
		if(!SceneTransition.GAMEVISIBLE) {
			return;
		}
		// Each trigger runs once, guarded by its own flag.
		if(!chaseStarted) {
			if(GameControls.player.POSITION.x > edge) {
				cb.cameraOffset = Vector3.zero;
				chaseStarted = true;
				for(int i=0; i<snakes.Length; i++) {
					snakes[i].chaseStarted = true;
				}
			}
		}
		if(!hitBottom) {
			if(GameControls.player.POSITION.y < bottom) {
				foreach(ChaserSnake sn in snakes) {
					if(sn != null) {
						sn.stayAbove = false;
					}
				}
				cb.cameraOffset = Vector3.right * 4f;
				hitBottom = true;
			}
		}
		if(!climbing) {
			// Once past the bottom, reaching the rise switches the camera to the up offset.
			if(hitBottom && GameControls.player.POSITION.x > rise) {
				cb.cameraOffset = Vector3.up * 3f;
				climbing = true;
			}
		}
		bool noSnakes = true;
		for(int i=0; i<snakes.Length; i++) {
			// A destroyed Unity object compares equal to null, so a null entry means that boss is
			// dead.
			if(!loadedMusic && snakes[i] != null) {
				if(CAM.ONSCREEN(snakes[i].transform.position, Vector2.one)) {
					loadedMusic = true;
					StemHandler.Nothing(-1f);
					StemHandler.Activate(2);
				}
			}
			if(snakes[i] != null) {
				noSnakes = false;
			} else {
				// The bossdeaths flag makes OnSnakeDeath run only once for each snake, even though
				// the null entry stays in the array.
				if(!bossdeaths[i]) {
					OnSnakeDeath();
				}
				bossdeaths[i] = true;
			}
		}
		// If no ChaserSnake was found, the array is empty and this runs on the first visible
		// frame, as long as the player is alive.
		if(noSnakes && !bossesDied) {
			if(!GameControls.player.life.DEAD) {
				OnAllSnakesDead();
			}
		}
	}
	private void OnSnakeDeath() {
		// With three bosses the scale goes 1, 0.9, 0.81, then 0.729 once the third dies.
		interuption *= 0.9f;
		Time.timeScale = interuption;
	}
	private void OnAllSnakesDead() {
		EnemyBrain[] boss = FindObjectsOfType<EnemyBrain>();
		for(int i=0; i<boss.Length; i++) {
			// Every EnemyBrain gets Hurt after a random delay of 0.1 to 0.5 seconds, so the
			// remaining enemies die in a staggered way.
			boss[i].Invoke("Hurt", Random.Range(0.1f, 0.5f));
		}
		bossesDied = true;
		sfx.BossDefeated();
		StemHandler.BossDeath();
	}
}
