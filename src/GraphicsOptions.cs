/*
 * Drives a graphics settings menu that steps the screen resolution through the platform's list and
 * toggles fullscreen, showing both as localized button labels. Start wires the buttons and label
 * refresh into the sibling Menu, then locates the current resolution before the first label
 * update.
 */
using UnityEngine;

public class GraphicsOptions : MonoBehaviour{

	public Button resolutionbtn, fullscreenbtn;

	Menu menu;

	Resolution[] resolutions;
	/// <summary>
	/// Index into resolutions; stays 0 if the current screen size isn't in the list.
	/// </summary>
	int ri;
	bool fullscreen;

		// Use this for initialization
	void Start () {
		menu = GetComponent<Menu>();

		if(resolutionbtn!=null) resolutionbtn.onPressed.AddListener(ChangeResolution);
		if(fullscreenbtn!=null) fullscreenbtn.onPressed.AddListener(ChangeWindowed);

		menu.OnUpdateLabels+= SetText;
		menu.FindButtons(1f);

		// Must run before SetText, which reads CurRes from the array filled here.
		CalcCurrentRes();
		fullscreen = Screen.fullScreen;

		SetText();
	}

	void SetText()
	{
		menu.LocalizeButtons();

		if(resolutionbtn!=null) resolutionbtn.SetText(Language.Get("resolution")+" : "+CurRes.width+"x"+CurRes.height);
		if(fullscreenbtn!=null) fullscreenbtn.SetText(Language.Get("fullscreen")+" : "+((fullscreen)?Language.Get("on"):Language.Get("off")));
	}

	Resolution CurRes{ get{ return resolutions[ri]; } }

	void ChangeResolution()
	{
		ChangeResolution(1);
	}
	void ChangeResolution(int val)
	{
		ri+=val;
		// Wraps both ways, so stepping past the last entry returns to the first.
		if(ri>=resolutions.Length) ri = 0;
		if(ri<0) ri = resolutions.Length-1;

		// A zero step only refreshes labels.
		if(val!=0) Screen.SetResolution(CurRes.width, CurRes.height, Screen.fullScreen);
		SetText();
	}

	//checking current resolution, for adjusting ri
	void CalcCurrentRes()
	{
		resolutions = Screen.resolutions;
		for(int i=0;i!=resolutions.Length;i++){
			if(Screen.currentResolution.width == resolutions[i].width){
				if(Screen.currentResolution.height == resolutions[i].height){
					ri = i;
					break;
				}
			}
		}
	}

	void ChangeWindowed()
	{
		fullscreen = !fullscreen;

		SetText();
		Screen.fullScreen = fullscreen;
	}
}
