/*
 * Keeps one persistent full-screen overlay that fades the view to the camera background, loads a
 * requested scene and fades back in. To arms the fade-out; Update runs FadinOut until the load,
 * then the scene-load callback resets the timer so Update runs FadeIn. Time is nearly frozen
 * during the fade-out and restored on each new scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransition : MonoBehaviour {

	static SceneTransition inst;

	private bool switchedScene;
	private bool gamevisible;
	private bool gamehiding;

	private SpriteRenderer ren;
	
	private string leveltoload;
	

	private float delay=0.1f;
	private float tlength=0.33f;
	private float tpadding=0.5f;


	public static float OPACITY{ get{ return SceneTransition.inst.ren.color.a; } }
	public static bool GAMEVISIBLE{ get{ return SceneTransition.inst.gamevisible; } }
	public static bool GAMEHIDING{ get{ if (SceneTransition.inst==null)return false; return SceneTransition.inst.gamehiding; } }


	/// <summary>
	/// A later duplicate, such as one in a newly loaded scene, is destroyed at once so the static
	/// instance stays the one carrying state across loads.
	/// </summary>
	void Awake () {
		if (SceneTransition.inst==null){
			SceneTransition.inst=this;
			DontDestroyOnLoad(gameObject);
			SetupSprite();
		}else GameObject.DestroyImmediate(gameObject);
	}

	void Start(){
		OnNewScene();

	}
	void Update () {
		if (gamehiding){ if (switchedScene)FadeIn(); else FadinOut(); }
	}

	void FadeIn(){
		// Capping the step at 1/60 s stops a long first frame after loading from skipping the
		// fade. delay starts at 0.83, so alpha is left alone for 0.5 s, then equals delay/0.33
		// down to 0.
		delay-=Mathf.Min(Time.unscaledDeltaTime,1f/60f);
		if (delay<tlength){
			gamevisible=true;
			float hm=Mathf.Clamp01(delay/tlength);
			Color c=ren.color;
			c.a=hm;
			ren.color=c;
		}
		if (delay<0){ gamehiding=false; }
	}
	void FadinOut(){
		Time.timeScale=0.0001f;
		delay-=Time.unscaledDeltaTime;
		Color c=Camera.main.backgroundColor;
		// Alpha rises from 0 at delay 0.33 to 1 at delay 0; e.g. delay 0.165 gives 0.5. Unscaled
		// time is needed because timeScale is nearly zero here.
		c.a=(tlength-delay)/tlength;
		ren.color=c;
		if (delay<0){
			c.a=1f;
			ren.color=c;
			// The extra 0.1 s holds a fully opaque overlay before the player is dropped and the
			// scene is loaded.
			if (delay<-0.1f){
				if (GameControls.player!=null)
				GameControls.DropPlayer(transform.position,false,false);
				gamevisible=false;
				StateSaver.NewLevel();
				SceneManager.LoadScene(leveltoload);
			}
		}
	}
	
	void OnLevelWasLoaded(int i){
		OnNewScene();
	}

	void SetupSprite(){
		ren=gameObject.AddComponent<SpriteRenderer>();
		ren.sprite=Resources.Load<Sprite>("Sprites/white64");
		transform.localScale=new Vector3(1000,1000,1);
		ren.sortingOrder=9999;
		ren.color=Camera.main.backgroundColor;
	}

	void OnNewScene(){
		switchedScene=true;
		gamehiding=true;
		delay=tlength+tpadding;
		Time.timeScale=1;
	}

	public static void To(string level){
		print ("Scene transition is now loading scene: "+level);
		SceneTransition.inst.leveltoload=level;
		SceneTransition.inst.switchedScene=false;
		SceneTransition.inst.gamehiding=true;
		SceneTransition.inst.delay=SceneTransition.inst.tlength;
	}

	public static void HideGame(){
		// A delay 100 s beyond tlength keeps a fade-in from revealing the game for that long.
		SceneTransition.inst.delay=SceneTransition.inst.tlength+100;
	}

}
