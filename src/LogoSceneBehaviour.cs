/*
 * Turns the scene into a logo viewer driven by the keyboard. It hides the player by scaling it to
 * zero every frame, and shows or hides each LogoContainer by setting its scale to 1 or 0. Keys
 * cycle one logo at a time, show all, show only the last, or show named groups. Other keys zoom
 * the camera, nudge all logos with the movement axes, and leave to "Menu".
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoSceneBehaviour : MonoBehaviour {
	public Text explainText;
	private LogoContainer[] logo;
	private int index;
	private CameraBrain cam;

	void Start () {
		logo = GameObject.FindObjectsOfType<LogoContainer>();
		cam = GameObject.FindObjectOfType<CameraBrain>();
		index = -1;
		// index starts at -1, so this first call shows logo 0; at least one LogoContainer must
		// exist in the scene.
		SwitchLogo();
	}
	
	// Update is called once per frame
	void Update () {
		if(GameControls.player != null) {
			GameControls.player.transform.localScale = Vector3.zero;
		}
		if(Input.GetKeyDown("escape")) {
			SceneTransition.To("Menu");
		}
		if(Input.GetKeyDown("1") && explainText != null) {
			Destroy(explainText.gameObject);
		}
		float s = 0.1f;
		for(int i=0; i<logo.Length; i++) {
			// At full axis input each logo moves 0.1 units per second.
			logo[i].x += Input.GetAxis("Horizontal") * Time.deltaTime * s;
			logo[i].y += Input.GetAxis("Vertical") * Time.deltaTime * s;
		}
		if(Input.GetKeyDown("5")) {
			SwitchLogo();
		}
		if(Input.GetKeyDown("6")) {
			ShowAll();
		}
		// Keys 7 and 8 use GetKey, so they act on every frame while held; holding 7 cycles through
		// a logo each frame.
		if(Input.GetKey("7")) {
			SwitchLogo();
		}
		if(Input.GetKey("8")) {
			OnlyLastLogo();
		}
		if(Input.GetKey("q")) {
			// Holding q or e moves the zoom target by 5 units per second.
			cam.SetZoom(cam.ZOOMTARGET + Time.deltaTime * 5f);
		}
		if(Input.GetKey("e")) {
			cam.SetZoom(cam.ZOOMTARGET - Time.deltaTime * 5f);
		}
		if(Input.GetKeyDown("y")) {
			First(Input.GetKey("left shift"));
		}
		if(Input.GetKeyDown("u")) {
			Second();
		}
		if(Input.GetKeyDown("i")) {
			Third();
		}
		if(Input.GetKeyDown("o")) {
			Forth();
		}
	}
	
	private void SwitchLogo() {
		index++;
		// The index wraps to 0 after the last logo.
		if(index >= logo.Length) {
			index = 0;
		}
		for(int i=0; i<logo.Length; i++) {
			logo[i].SetScale(0);
		}
		logo[index].SetScale(1);
	}
	private void OnlyLastLogo() {
		for(int i=0; i<logo.Length; i++) {
			logo[i].SetScale(0);
		}
		logo[logo.Length - 1].SetScale(1);
	}				
	private void RandomLogo() {
		index = Random.Range(0, logo.Length);
		for(int i=0; i<logo.Length; i++) {
			logo[i].SetScale(0);
		}
		logo[index].SetScale(1);
	}
	private void ShowAll() {
		for(int i=0; i<logo.Length; i++) {
			logo[i].SetScale(1);
		}		
	}
	private void HideAll() {
		for(int i=0; i<logo.Length; i++) {
			logo[i].SetScale(0);
		}
	}
	/// <summary>
	/// A case-insensitive substring test on object names, used to pick logo groups.
	/// </summary>
	private bool contains(string s, string c) {
		return s.ToLower().Contains(c.ToLower());
	}
	/// <summary>
	/// Holding left shift with y also rewinds the music and ambience. Key y then shows only the
	/// logos named "gonner" or "press".
	/// </summary>
	private void First(bool b) {
		if(b) {
			StemHandler.RewindMusic(-1);
			StemHandler.RewindAmbience();
		}
		HideAll();
		for(int i=0; i<logo.Length; i++) {
			if(contains(logo[i].gameObject.name, "gonner")) {
				logo[i].SetScale(1);
			}
			if(contains(logo[i].gameObject.name, "press")) {
				logo[i].SetScale(1);
			}
		}
	}
	/// <summary>
	/// Key u shows only the logos named "gonner" or "oct".
	/// </summary>
	private void Second() {
		HideAll();
		for(int i=0; i<logo.Length; i++) {
			if(contains(logo[i].gameObject.name, "gonner")) {
				logo[i].SetScale(1);
			}
			if(contains(logo[i].gameObject.name, "oct")) {
				logo[i].SetScale(1);
			}
		}
	}
	/// <summary>
	/// Key i shows every logo except those named "press"; key o also hides those named "preord".
	/// </summary>
	private void Third() {
		ShowAll();
		for(int i=0; i<logo.Length; i++) {
			if(contains(logo[i].gameObject.name, "press")) {
				logo[i].SetScale(0);
			}
		}
	}
	private void Forth() {
		ShowAll();
		for(int i=0; i<logo.Length; i++) {
			if(contains(logo[i].gameObject.name, "press")) {
				logo[i].SetScale(0);
			}
			if(contains(logo[i].gameObject.name, "preord")) {
				logo[i].SetScale(0);
			}
		}		
	}
}
