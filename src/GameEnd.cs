/*
 * End-of-game screen for a Unity component. Start picks a font size from the screen height, copies
 * the rounded score from GameManager and restores the last submitted name from PlayerPrefs. OnGUI
 * draws the score, a name field with a Submit button, the top stored score, and buttons that
 * replay the current level or load the menu. Once AddScore has run, the confirmation message
 * replaces the name field. AddScore inserts the score into a five-slot high-score table in
 * PlayerPrefs and reports it to a Kongregate component when one is present.
 */
using System;
using System.Text;
using UnityEngine;
using Boo;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class GameEnd : MonoBehaviour
{
	public GUISkin superSkin;

	public Font smallFont;

	public Font bigFont;

	public int size;

	public float score;

	public string scoreStr;

	/// <summary>
	/// Set false in Start and true only by AddScore; it switches OnGUI from the name field to the
	/// confirmation message.
	/// </summary>
	private bool submitted;

	private string scoreName;

	private GameObject kamera;

	public GameEnd()
	{
		scoreName = "Enter name!";
	}

	public void Start()
	{
		submitted = false;
		// Screens taller than 450 pixels get the big font and size 35, others 20; size scales
		// every rectangle drawn in OnGUI.
		if (Screen.height > 450)
		{
			superSkin.font = bigFont;
			size = 35;
		}
		else
		{
			superSkin.font = smallFont;
			size = 20;
		}
		score = GameManager.scoreRounded;
		scoreStr = string.Empty + score;
		if (PlayerPrefs.HasKey("SubName"))
		{
			scoreName = PlayerPrefs.GetString("SubName");
		}
		else
		{
			scoreName = "Enter name";
		}
		kamera = GameObject.FindGameObjectWithTag("MenuCam");
	}

	public void OnGUI()
	{
		GUI.skin = superSkin;
		// Estimated width of one character, for example 35 / 1.5 ≈ 23.3 or 20 / 1.5 ≈ 13.3.
		float charWidth = size / 1.5f;
		// Width is the digit count times charWidth, shifted left by half to centre it; a
		// three-digit score at size 35 is 70 wide and starts 35 left of centre.
		GUI.Label(new Rect(Screen.width / 2 - scoreStr.Length * charWidth / 2, Screen.height / 2 - Screen.height / 4, scoreStr.Length * charWidth, size * 1.2f), string.Empty + score);

		GUILayout.BeginArea(new Rect(Screen.width / 2 - Screen.width / 4.65f, Screen.height / 2 - Screen.height / 7, Screen.width / 2.31f, Screen.height / 2.5f));
		GUILayout.BeginVertical();
		// Both branches close the vertical group and area before anything else, so the layout
		// stays balanced; the Submit button is placed in absolute screen coordinates outside the
		// area.
		if (!submitted)
		{
			// Limits the typed name to 10 characters.
			scoreName = GUILayout.TextField(scoreName, 10);
			GUILayout.EndVertical();
			GUILayout.EndArea();
			if (GUI.Button(new Rect(Screen.width / 2 - 7 * charWidth / 1.35f, Screen.height / 2, 7 * charWidth * 1.5f, size * 2), "Submit!"))
			{
				AddScore();
				kamera.audio.Play();
			}
		}
		else
		{
			GUILayout.Label("Score submitted! Go to the menu to see the scores!");
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}

		// HScore0 is the top slot of the table; GetFloat gives 0 when the key has never been set.
		float best = PlayerPrefs.GetFloat("HScore0");
		GUI.Label(new Rect(Screen.width / 2 - 7 * charWidth / 1.3f, Screen.height / 2 + Screen.height / 7, 7 * charWidth * 1.5f, size * 2), "Best: " + best);

		if (GUI.Button(new Rect(Screen.width / 2 + charWidth / 1.35f, Screen.height / 2 + Screen.height / 3.3f, 7 * charWidth * 1.5f, size * 2), "Play again!"))
		{
			kamera.audio.Play();
			Application.LoadLevel(Application.loadedLevelName);
		}
		if (GUI.Button(new Rect(Screen.width / 2 - 15.2f * charWidth / 1.35f, Screen.height / 2 + Screen.height / 3.3f, 7 * charWidth * 1.5f, size * 2), "Menu"))
		{
			kamera.audio.Play();
			Application.LoadLevel("Menu");
		}
	}

	public void AddScore()
	{
		PlayerPrefs.SetString("SubName", scoreName);
		// Comparisons climb from slot 4 to find the highest slot the score beats. Entries from
		// there down move one slot lower, dropping the old slot 4, and the new score and name fill
		// the gap. For example, beating HScore3 but not HScore2 moves HScore3 to slot 4 and puts
		// the score in slot 3. Ties never displace an entry because each test is strict.
		if (score > PlayerPrefs.GetFloat("HScore4"))
		{
			if (score > PlayerPrefs.GetFloat("HScore3"))
			{
				if (score > PlayerPrefs.GetFloat("HScore2"))
				{
					if (score > PlayerPrefs.GetFloat("HScore1"))
					{
						if (score > PlayerPrefs.GetFloat("HScore0"))
						{
							PlayerPrefs.SetFloat("HScore4", PlayerPrefs.GetFloat("HScore3"));
							PlayerPrefs.SetFloat("HScore3", PlayerPrefs.GetFloat("HScore2"));
							PlayerPrefs.SetFloat("HScore2", PlayerPrefs.GetFloat("HScore1"));
							PlayerPrefs.SetFloat("HScore1", PlayerPrefs.GetFloat("HScore0"));
							PlayerPrefs.SetFloat("HScore0", score);
							PlayerPrefs.SetString("HName4", PlayerPrefs.GetString("HName3"));
							PlayerPrefs.SetString("HName3", PlayerPrefs.GetString("HName2"));
							PlayerPrefs.SetString("HName2", PlayerPrefs.GetString("HName1"));
							PlayerPrefs.SetString("HName1", PlayerPrefs.GetString("HName0"));
							PlayerPrefs.SetString("HName0", scoreName);
						}
						else
						{
							PlayerPrefs.SetFloat("HScore4", PlayerPrefs.GetFloat("HScore3"));
							PlayerPrefs.SetFloat("HScore3", PlayerPrefs.GetFloat("HScore2"));
							PlayerPrefs.SetFloat("HScore2", PlayerPrefs.GetFloat("HScore1"));
							PlayerPrefs.SetFloat("HScore1", score);
							PlayerPrefs.SetString("HName4", PlayerPrefs.GetString("HName3"));
							PlayerPrefs.SetString("HName3", PlayerPrefs.GetString("HName2"));
							PlayerPrefs.SetString("HName2", PlayerPrefs.GetString("HName1"));
							PlayerPrefs.SetString("HName1", scoreName);
						}
					}
					else
					{
						PlayerPrefs.SetFloat("HScore4", PlayerPrefs.GetFloat("HScore3"));
						PlayerPrefs.SetFloat("HScore3", PlayerPrefs.GetFloat("HScore2"));
						PlayerPrefs.SetFloat("HScore2", score);
						PlayerPrefs.SetString("HName4", PlayerPrefs.GetString("HName3"));
						PlayerPrefs.SetString("HName3", PlayerPrefs.GetString("HName2"));
						PlayerPrefs.SetString("HName2", scoreName);
					}
				}
				else
				{
					PlayerPrefs.SetFloat("HScore4", PlayerPrefs.GetFloat("HScore3"));
					PlayerPrefs.SetFloat("HScore3", score);
					PlayerPrefs.SetString("HName4", PlayerPrefs.GetString("HName3"));
					PlayerPrefs.SetString("HName3", scoreName);
				}
			}
			else
			{
				PlayerPrefs.SetFloat("HScore4", score);
				PlayerPrefs.SetString("HName4", scoreName);
			}
		}
		// Runs even when the score enters no slot, so the name is saved and the form closes either
		// way.
		submitted = true;
		// The score is reported only when an object named KongregateAPI exists, rounded to an
		// integer.
		if (GameObject.Find("KongregateAPI"))
		{
			Kongregate kongregate = (Kongregate)GameObject.Find("KongregateAPI").GetComponent(typeof(Kongregate));
			kongregate.AddTimeScore(Mathf.RoundToInt(score));
		}
	}
}
