/*
 * Slides a UI text toward its start position, parking it 1000 units above while a scene transition
 * hides the game and 1000 below while hidden; Hide also scales it to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTextBehaviour : MonoBehaviour {

	private Text t;
	private RectTransform r;
	private Vector2 startpos;

	private bool hidden=true;
	public bool HIDDEN{get{ return hidden; }}

	public float scale=1;

	public Text TEXT{ get{ return t; } }

	public RectTransform RECT{ get{ return r; } }

	void Awake () {
		t=GetComponent<Text>();
		r=GetComponent<RectTransform>();
	}

	void Start () {
		startpos=r.anchoredPosition;
		Hide();
	}
	

	void Update () {
		Vector2 targ=startpos;
		if (!SceneTransition.GAMEVISIBLE) targ.y+=1000;
		else if (hidden)targ.y-=1000;
		// Unscaled time keeps it moving while timeScale is near zero during a fade-out.
		r.anchoredPosition=Vector2.Lerp(r.anchoredPosition, targ , 12*Time.unscaledDeltaTime);
	}

	public void Hide(){
		hidden=true;
			r.localScale=Vector2.zero;
	}
	public void Show(){
		hidden=false;
		r.localScale=Vector2.one*scale;
	}
}
