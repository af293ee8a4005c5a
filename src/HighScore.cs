/*
 * Loads a fixed number of saved name and score pairs from PlayerPrefs in Start and draws them in
 * OnGUI as a numbered list inside a box. OnGUI reads the arrays that Start fills, so Start must
 * run first. Menu switches this component's enabled flag when it moves to and away from the scores
 * view.
 */
using UnityEngine;

public class HighScore : MonoBehaviour {
	public int numberOfScores = 5;
	public GUISkin leSkin;
	public Font bigFont;
	public Font smallFont;
	public GUIStyle guiStyle;

	private float[] scores;
	private string[] names;

	public void Start () {
		scores = new float[numberOfScores];
		names= new string[numberOfScores];
		for (int i = 0; i < numberOfScores; i++) { 
			// A slot counts as saved only when its name key holds a non-empty string, which is
			// also what GetString returns for a missing key; otherwise the slot shows score 0 and
			// "Empty".
			if (PlayerPrefs.GetString("HName"+ i) != string.Empty){
				scores[i] = PlayerPrefs.GetFloat("HScore" + i);
				names[i] = PlayerPrefs.GetString("HName" + i);
			}
			else {
				scores[i] = 0;
				names[i] = "Empty";
			}
		}
		if (Screen.height > 450)
			leSkin.font = bigFont;
		else	
			leSkin.font = smallFont;
		Vector2 contentOffset = leSkin.box.contentOffset;
		// This is integer division before the float conversion, so a height of 768 gives an offset
		// of 7.
		contentOffset.y = Screen.height/100;
		leSkin.box.contentOffset = contentOffset;
	}

	public void OnGUI () {

		GUI.skin = leSkin;
		GUI.Box(new Rect (Screen.width/6,Screen.height/6,Screen.width / 1.5f,Screen.height / 1.2f),"Scores!");
		// The slots are walked from last to first, but each row's position comes only from i. At
		// 1024x768, row 0 sits at y 202.1 and row 1 at 202.1 + 90.6 = 292.7.
		for (int i = numberOfScores-1; i > -1; i--) { 
			GUIContent leName = new GUIContent();
			leName.text = names[i]; 
			GUIContent leScore = new GUIContent();
			leScore.text = ""  + scores[i]; 
			GUIContent leId = new GUIContent();
			leId.text = ""  + (i+1) + "."; 
			Vector2 leNameSize = guiStyle.CalcSize(leName);
			Vector2 leScoreSize = guiStyle.CalcSize(leScore);
			Vector2 leIdSize = guiStyle.CalcSize(leId);
			// The label sizes are measured with guiStyle, while the labels are drawn with the skin
			// set above.
			GUI.Label (new Rect (Screen.width/5, Screen.height/3.8f + i*(Screen.width/11.3f), leIdSize.x,leIdSize.y), "" + (i+1) + ".");
			GUI.Label (new Rect (Screen.width/4, Screen.height/3.8f + i*(Screen.width/11.3f), leNameSize.x,leNameSize.y), names[i]);
			GUI.Label (new Rect (Screen.width/1.6f, Screen.height/3.8f + i*(Screen.width/11.3f), leScoreSize.x,leScoreSize.y), "" + scores[i]);
			
		}
	}
}
