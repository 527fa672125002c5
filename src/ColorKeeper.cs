/*
 * Keeps fade state for a SpriteRenderer. Setup runs from Start and after a scene load, and
 * StopFading ends a fade.
 */
using UnityEngine;

public class ColorKeeper : MonoBehaviour {
	
	SpriteRenderer ren;
	Color bgc;
	bool havebgc, notmylevel;
	
	float fade, pause;
	
	
	public bool levelLoaded = true;
	int fadestate = 0;
	bool FADINGIN	{get {return fadestate == 2;}}
	bool FADINGOUT	{get {return fadestate == -1;}}
	
	bool loadingLevel;
	
	
	
	void Awake()
	{
		ren = GetComponent<SpriteRenderer>();
	}
	
	void Start()
	{
		Setup();
	}
	
	void Update()
	{
	}
	
	void StopFading()
	{
		// Clamp01 turns a fade-in state (2) into 1, and a fade-out (-1) or idle (0) state into 0.
		fade = Mathf.Clamp01(fadestate);
		fadestate = 0;
	}
	
	public void LoadedLevel()
	{
	}
	
	void SetLevelLoaded()
	{
		levelLoaded = true;
	}
	
	void OnLevelWasLoaded(int level)
	{
		// Setup reruns after a scene load only if havebgc is set and the object has a parent.
		if(havebgc && transform.parent != null)
		Setup();
	}
	
	public void Setup()
	{
	}
}
