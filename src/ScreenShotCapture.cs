using UnityEngine;
using System;
using System.IO;

public class ScreenShotCapture : MonoBehaviour {
	public bool useModifierKey = false;
	public string captureKey = "f5";
	public string modifierKey = "none";
	public bool createFolder = true;
	public bool lookForInput = true;
	
	// Image will be a scaled X times of screenSize's height
	// 1, Will be same as current screensize
	// 2, Will be twice as big
	// 3, Will be three times larger.. etc
	public int imageScale = 1; // Set this in the inspector, or in code!
	
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(!useModifierKey || Input.GetKey(modifierKey)){
			if( Input.GetKeyDown(captureKey) ){
				ScreenShot();
			}
		}
	}
	
	// Determines the screenshot's size in relation to the actual screen
	public void ScreenShot(){
		CaptureScreenshot(imageScale);
	}
	
	void CaptureScreenshot(int scale) {
		// The folder is taken relative to the data path; the extra ../ steps apply only to macOS
		// and Windows player builds.
		String folder = Application.dataPath;
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			folder += "/../../";
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer) {
			folder += "/../";
		}
		folder += "/" + "Screenshots" + "/";
		
		if(createFolder){
			Directory.CreateDirectory(folder);
		}
		Application.CaptureScreenshot(folder+DateName(), scale);
	}

	string DateName(){
		DateTime dt = DateTime.Now;
		// The file name is date plus unpadded hour, minute and second, so different times can give
		// the same name.
		return Application.productName+"_"+dt.Date.ToString("MMddyy_")+dt.Hour+dt.Minute+dt.Second+".png";
	}
}
