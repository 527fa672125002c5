/*
 * Inside the editor, shows a random one-line message with the current date and time in a corner
 * text, and the text shrinks to nothing while the scene transition hides the game.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MenuCornerInfo : MonoBehaviour {

	string info;
	Text text;
	int minute;
	RectTransform rect;

	void Start () {
		text = GetComponent<Text>();
		rect = GetComponent<RectTransform>();
	}

	void Update () {
		if (Application.isEditor) {//some wisdom for wayward devs

			System.DateTime DT = System.DateTime.Now;
			// A new line is picked whenever the minute changes; a null info before the first pick
			// concatenates as empty.
			if (minute != DT.Minute)
				{NewWisdom();}
			
			string s = info;
            minute = DT.Minute;
			s += "\n GoNNER, updated " + DT.ToShortDateString() + ", " + DT.ToShortTimeString();

			text.text = s;
		}

		//shrinkage
		Vector3 scale = Vector3.one;
        if (SceneTransition.GAMEHIDING)
			{scale = Vector2.zero;}
		rect.localScale = Vector3.Lerp(rect.localScale, scale, 24f * Time.unscaledDeltaTime);
	}

	void NewWisdom() {
		// Random.Range with ints excludes 9, so i runs from 0 to 8 and matches exactly one check;
		// the love line sits at two of them.
		int i = Random.Range(0, 9);
		int j = 0;
		if (i == j)
			{info = "The beginning is near";}
		j++;
		if (i == j)
			{info = "Remember to forget what's important";}
		j++;
		if (i == j)
			{info = "It's all made up";}
		j++;
		if (i == j)
			{info = "Press jump to die";}
		j++;
		if (i == j)
			{info = "Press jump to give up";}
		j++;
		if (i == j)
			{info = "Press jump to try again";}
		j++;
		if (i == j)
			{info = "Press jump to tell someone you love them";}
		j++;
		if (i == j)
			{info = "Press jump to tell someone you love them";}
		j++;
		if (i == j)
			{info = "It's only life";}
		j++;
	}
}
