/*
 * Turns button presses and stick flicks into a string of symbols and matches that string against
 * registered codes. A match passes the code's name to CheatCodes.ActivateCode. The buffer clears
 * after one second with no new input. The first instance becomes the static instance that every
 * static member reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheatBrain : MonoBehaviour {
	
	static CheatBrain instance;
	
	string up = "^";
	string down = "v";
	string left = "<";
	string right = ">";
	string shoot = "B";
	string jump = "A";
	
	Dictionary<string,string> codes = new Dictionary<string,string>();
	
	public static string CODE { get { return instance.curinput; } }
	public static bool PAJJAMMAMODE { get { return instance.pajjamamode; } }
	
	CheatCodes cheats;
	
	void Awake() {
		if (instance == null) {
			instance = this;
			cheats = gameObject.AddComponent<CheatCodes>();
		}
		// Runs for every instance, so curinput starts empty instead of null.
		Wipe();
	}
	
	float timer;
	string curinput;
	bool stickactive, givinginput;
	bool pajjamamode;
	
	void Update() {
		if (Input.GetButtonDown("Shoot")) AddInput(shoot);
		if (Input.GetButtonDown("Jump")) AddInput(jump);
		
		Vector2 stickaxis = new Vector2(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"));
		// The stick adds symbols once per push; stickactive latches until sqrMagnitude drops below
		// 0.3, and a diagonal can add two symbols.
		if (!stickactive && stickaxis.sqrMagnitude > 0.5f) {
			float responsiveness = 0.3f;
			if (stickaxis.x > responsiveness) AddInput(right);
			if (stickaxis.x < -responsiveness) AddInput(left);
			if (stickaxis.y > responsiveness) AddInput(up);
			if (stickaxis.y < -responsiveness) AddInput(down);
			stickactive = true;
		}
		else if (stickaxis.sqrMagnitude < 0.3f) stickactive = false;
		
		if (givinginput) {
			timer -= Time.deltaTime;
			if (timer < 0) Wipe();
		}
	}
	
	void AddInput(string sign) {
		curinput += sign;
		// Matching starts only once four symbols have been entered.
		if (curinput.Length >= 4) CheckCode();
		givinginput = true;
		timer = 1f;
	}
	
	void Wipe() {
		curinput = string.Empty;
		givinginput = false;
		timer = -1f;
	}
	
	void CheckCode() {
		foreach (string key in codes.Keys) {
			// Contains matches a code anywhere in the buffer, so extra leading presses don't block
			// it.
			if (curinput.Contains( codes[key] )) {
				cheats.ActivateCode(key);
				Wipe();
			}
		}
	}
	
	public static void CreateCode(string name, params string[] s) {
		string sequence = string.Empty;
		for (int i = 0; i < s.Length; i ++) {
			sequence += s[i];
		}
		// Dictionary.Add throws if the same name is registered twice.
		instance.codes.Add(name, sequence);
	}
	
	public static void PajjamaMode() {
		instance.pajjamamode = true;
	}
	
}
