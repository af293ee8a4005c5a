/*
 * Draws the options face with immediate-mode GUI: fullscreen and music toggles, a volume scrollbar
 * and a credits view. Update writes the volume and the music flag to PlayerPrefs on every frame
 * and creates or destroys the Music-tagged object to match. `credits` and `rotating`, which Menu
 * also reads and sets, decide which panel OnGUI draws. While `rotating` is set, `vei` ("Credits"
 * or "Tilbake") decides whether Update pitches this object toward 90 degrees or back to 0.
 */
using UnityEngine;

public class Options : MonoBehaviour {
	
	private bool toggleMusic = true;
	public GUIStyle guiStyle;
	public Font bigFont;
	public Font smallFont;
	public GUISkin leSkin;
	public float soundVolume;
	public Transform musicPrefab;
	
	public bool rotating;
	public bool credits;
	
	public string vei;
	public void Start () {
		// Integer division ties the scrollbar height to the screen, so a height of 768 gives 30.
		leSkin.horizontalScrollbar.fixedHeight = Screen.height/25;
		leSkin.horizontalScrollbarThumb.fixedHeight = Screen.height/25;
		if (Screen.height > 450)
			leSkin.font = bigFont;
		else	
			leSkin.font = smallFont;
		// These read the keys that Menu.Start writes on first run; a missing Volume key would read
		// as 0.
		toggleMusic = PlayerPrefsX.GetBool("Music");
		soundVolume = PlayerPrefs.GetFloat("Volume");
		credits = false;
		rotating = false;
	}
	public void OnGUI(){
		GUI.skin = leSkin;
		// Neither panel is drawn while rotating is set, so no button can fire during a turn.
		if (!credits && !rotating){
			if (GUI.Button(new Rect(Screen.width/2-Screen.width/6,Screen.height/30,Screen.width/3,Screen.height/8), "Full screen")){
        		audio.Play();
        		// In windowed mode this switches to fullscreen 1920x1080; in fullscreen it only
        		// leaves fullscreen.
        		if (!Screen.fullScreen)
					Screen.SetResolution(1920, 1080, true);
				else 
					Screen.fullScreen= false;
			}
        	// The two buttons differ only in their label; each flips toggleMusic, and Update
        	// applies the change.
        	if (toggleMusic){                       
            	if(GUI.Button(new Rect(Screen.width/2-Screen.width/6,Screen.height/5,Screen.width/3,Screen.height/8), "Turn off music")){
					audio.Play();
        			toggleMusic =!toggleMusic;
            	}
			} else {
				if(GUI.Button(new Rect(Screen.width/2-Screen.width/6,Screen.height/5,Screen.width/3,Screen.height/8), "Turn on music")){
					audio.Play();
        			toggleMusic =!toggleMusic;
            	}
			}
			
			GUIContent volumeContent = new GUIContent();
			volumeContent.text = "Audio volume";
			Vector2 volumeSize = guiStyle.CalcSize(volumeContent);
			GUI.Label(new Rect (Screen.width/2 -volumeSize.x/2, Screen.height/2.7f, volumeSize.x,volumeSize.y), "Audio volume");
			// With a thumb size of 0 and a range of 0 to 1, the scrollbar returns the new volume,
			// which Update applies.
			soundVolume = GUI.HorizontalScrollbar(new Rect(Screen.width/2-Screen.width/6,Screen.height/2.3f,Screen.width/3,Screen.height/20), soundVolume, 0, 0,1);
			if(GUI.Button(new Rect(Screen.width/2-Screen.width/6,Screen.height/1.95f,Screen.width/3,Screen.height/8), "Credits")){
				audio.Play();
				// Setting rotating hides this panel; RotateForward then sets credits.
				rotating = true;
				vei = "Credits";
			}
		} else if (credits && !rotating ){
			// This text is measured only to center the label below, so the two strings must stay
			// identical.
			GUIContent content = new GUIContent();
			content.text = "Made by Jane Doe" + 
			" \n \n " +
			"This game uses these sounds from freesound: \n " +
			"Overworld [FULL].wav by soundfan42 \n " +
			"click 1 d.wav by clickmaker7 \n " +
			"Explosion.mp3 by John Smith";
			Vector2 size = guiStyle.CalcSize(content);
			GUI.Label(new Rect (Screen.width/2 -size.x/2, Screen.height/8, size.x,size.y),"Made by Jane Doe" + 
			" \n \n " +
			"This game uses these sounds from freesound: \n " +
			"Overworld [FULL].wav by soundfan42 \n " +
			"click 1 d.wav by clickmaker7 \n " +
			"Explosion.mp3 by John Smith");
			if(GUI.Button(new Rect(Screen.width/2-Screen.width/6,Screen.height/1.5f,Screen.width/3,Screen.height/8), "Back")){
				audio.Play();
				rotating= true;
				vei = "Tilbake";
			}
		}
	}
	
	/// <summary>
	/// The volume and music preference are written every frame while this component is enabled.
	/// </summary>
	public void Update(){
		AudioListener.volume = soundVolume;
		PlayerPrefs.SetFloat("Volume", soundVolume);
		if (toggleMusic){
			PlayerPrefsX.SetBool("Music", true);
			if (GameObject.FindGameObjectWithTag("Music")==null)
				Instantiate(musicPrefab, transform.position, Quaternion.identity);
		} else {
			PlayerPrefsX.SetBool("Music", false);
			if (GameObject.FindGameObjectWithTag("Music")!=null)
					Destroy(GameObject.FindGameObjectWithTag("Music"));
		}
		if (rotating) {
			if (vei == "Credits")
				RotateForward();
			else if (vei == "Tilbake")
				RotateBackward();
		}
	}
	
	/// <summary>
	/// Sets credits at once, but OnGUI draws nothing until rotating clears. Pitches at 60 degrees
	/// per second, then snaps to 90 once x exceeds 89.
	/// </summary>
	public void RotateForward() { 
		credits = true;
		transform.Rotate(60*Time.deltaTime, 0 , 0);
		if (transform.eulerAngles.x > 89){
			Vector3 angles = transform.eulerAngles;
			angles.x = 90;
			transform.eulerAngles = angles;
			rotating = false;
		}
	}
	
	/// <summary>
	/// The pitch keeps going while x is between 1 and 340. It stops when x drops below 1 or wraps
	/// above 340 after overshooting 0, and then snaps to 0.
	/// </summary>
	public void RotateBackward() { 
		credits = false;
		transform.Rotate(-60*Time.deltaTime, 0 , 0);
		if (transform.eulerAngles.x >= 1 && transform.eulerAngles.x <= 340)
			return;
		Vector3 angles = transform.eulerAngles;
		angles.x = 0;
		transform.eulerAngles = angles;
		rotating = false;
	}
}
