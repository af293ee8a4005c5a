/*
 * Runs a 3D main menu by casting a ray from the mouse every frame and acting on the name of the
 * object it hits: it loads scenes, wipes saved prefs or starts a motion of this object. `rotate`
 * with `direction` ("Bak" or "Fram") turns the object about y a little each Update until it
 * settles at 180 or 0 degrees, which enables or disables the Options component. `move` is set by
 * the MoveForward and MoveBack coroutines and marks that the object has reached the scores
 * position; those coroutines also switch HighScore on and off. Start restores the volume and music
 * settings, writing defaults when none are saved.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	
	public bool rotate;
	public bool move;
	public string direction;
	private GameObject kamera;
	public Transform musicPrefab;
	public int screenWidth;
	
	public void Start () {
		// Time.timeScale is global and survives scene loads, so it is set back to 1 here.
		Time.timeScale = 1;
		if (PlayerPrefs.HasKey("Volume"))
			AudioListener.volume = PlayerPrefs.GetFloat("Volume");
		else {
			PlayerPrefs.SetFloat("Volume", .5f);
			AudioListener.volume = .5f;
		}
		if (PlayerPrefs.HasKey("Music")){
			// The prefab is created only when nothing tagged Music is found and the saved flag is
			// true.
			if (GameObject.FindGameObjectWithTag("Music")==null)
				if (PlayerPrefsX.GetBool("Music"))
					Instantiate(musicPrefab, transform.position, Quaternion.identity);
		} else {
			// When no music setting is saved, music is stored as on and started.
			PlayerPrefsX.SetBool("Music", true);
			if (GameObject.FindGameObjectWithTag("Music")==null)
				Instantiate(musicPrefab, transform.position, Quaternion.identity);
		}
		this.kamera = GameObject.FindGameObjectWithTag("MainCamera");
		screenWidth = Screen.width;
	}
	
	public void Update () {
		var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		// Clicks and hover tints are handled only while no turn is running; the ray reaches 1000
		// units.
		if (Physics.Raycast (ray, out hit, 1000) && !rotate) {
			if (Input.GetButtonDown("Fire1")){
				// "Options" sets direction "Bak", which GoBack turns toward 180 degrees, and
				// "Back" sets "Fram", which GoFram turns toward 0.
				if (hit.transform.name == "Play"){
					kamera.audio.Play();
					Application.LoadLevel("RandomLevel");
				} else if (hit.transform.name == "Options" ){
					kamera.audio.Play();
					rotate = true;
					direction = "Bak";
					hit.transform.renderer.material.SetColor("_Color", Color.white);
				} else if (hit.transform.name == "Back" ){
					kamera.audio.Play();
					rotate = true;
					direction = "Fram";
					hit.transform.renderer.material.SetColor("_Color", Color.white);
				} else if (hit.transform.name == "Back2" && move){
					kamera.audio.Play();
					StartCoroutine(MoveBack());
					hit.transform.renderer.material.SetColor("_Color", Color.white);
				} else if (hit.transform.name == "Reset"){
					kamera.audio.Play();
					// This deletes every PlayerPrefs key, including the volume, the music flag and
					// the high-score entries that HighScore reads.
					PlayerPrefs.DeleteAll();
					hit.transform.renderer.material.SetColor("_Color", Color.white);
				} else if (hit.transform.name == "Calibrate"){
					kamera.audio.Play();
					Application.LoadLevel("Calibrate");
					hit.transform.renderer.material.SetColor("_Color", Color.white);
				} else if (hit.transform.name== "Scores"){
					kamera.audio.Play();
					StartCoroutine(MoveForward());
					hit.transform.renderer.material.SetColor("_Color", Color.white);
				}
				 
				else {
					// A click on any object not listed above clears the hover tint on the five
					// named buttons.
					GameObject.Find("Play").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
					GameObject.Find("Back").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
					GameObject.Find("Back2").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
					GameObject.Find("Options").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
					GameObject.Find("Scores").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
				}
			}
			else if (hit.transform.tag == "Button"){
				// Hovering over an object tagged Button tints it grey, and hovering over anything
				// else clears the tints.
				hit.transform.renderer.material.SetColor("_Color", Color.grey);
			} else {
				GameObject.Find("Play").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
				GameObject.Find("Back").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
				GameObject.Find("Back2").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
				GameObject.Find("Options").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
				GameObject.Find("Scores").GetComponent(typeof(Transform)).renderer.material.SetColor("_Color", Color.white);
			}
		}
		// This runs every frame while rotate is set; GoBack and GoFram clear rotate once they
		// reach their target angle.
		if (rotate) {
			if (direction == "Bak")
				GoBack();
			else if (direction == "Fram")
				GoFram();
		}
		// Escape is ignored during a turn. On the front face it quits; on the options face it
		// turns back, or, if credits are open, tells Options to pitch back with vei "Tilbake".
		// When move is set, none of those branches run and only MoveBack starts.
		if(Input.GetKeyDown(KeyCode.Escape) && !rotate){
			if (direction == "Fram" && !move){
				Application.Quit();
			} else if (direction == "Bak" && !move && !GetComponent<Options>().credits && !GetComponent<Options>().rotating){
				rotate = true; 
				direction = "Fram";
			} else if (direction == "Bak" && !move && GetComponent<Options>().credits && !GetComponent<Options>().rotating){
				GetComponent<Options>().rotating = true;
				GetComponent<Options>().vei = "Tilbake";
			}
			if (move)
				StartCoroutine(MoveBack());
		}
	}
	
	/// <summary>
	/// Moves z from 20 to -10 over about 1.5 s, since timer grows by deltaTime/1.5 each frame
	/// (about 90 frames at 60 fps), then snaps to -10. HighScore and move are cleared again on
	/// every frame of the motion.
	/// </summary>
	public IEnumerator MoveBack () {
		GetComponent<HighScore>().enabled = false;
		move = false;
		float timer = 0.0f;
		while (timer < 1.0f)
		{
			// For example, timer 0.5 gives z = 5.
			float lerpy = Mathf.Lerp(20,-10, timer);
			Vector3 pos = transform.position;
			pos.z = lerpy;
			transform.position = pos;
		    GetComponent<HighScore>().enabled = false;
		    move = false;
		    yield return null;
		    timer += Time.deltaTime / 1.5f;
		}
		Vector3 finalPos = transform.position;
		finalPos.z = -10;
		transform.position = finalPos;
	}
	
	/// <summary>
	/// Mirrors MoveBack from -10 to 20, but it enables HighScore and sets move only after snapping,
	/// so the scores and Back2 become active only on arrival.
	/// </summary>
	public IEnumerator MoveForward () {
		float timer = 0.0f;
		while (timer < 1.0f)
		{
			float lerpy = Mathf.Lerp(-10,20, timer);
			Vector3 pos = transform.position;
			pos.z = lerpy;
			transform.position = pos;
		    yield return null;
		    timer += Time.deltaTime / 1.5f;
		}
		Vector3 finalPos = transform.position;
		finalPos.z = 20;
		transform.position = finalPos;
		GetComponent<HighScore>().enabled = true;
		move = true;
	}
	
	/// <summary>
	/// Turns 90 degrees per second and stops once y falls between 179.5 and 200. The 20-degree
	/// window still catches large frame steps; at 60 fps each step is 1.5 degrees. The turn then
	/// snaps to 180 and enables Options.
	/// </summary>
	public void GoBack() { 
		transform.Rotate(0, 90*Time.deltaTime , 0);
		if (transform.eulerAngles.y > 179.5f && transform.eulerAngles.y < 200){
			Vector3 angles = transform.eulerAngles;
			angles.y = 180;
			transform.eulerAngles = angles;
			rotate = false;
			GetComponent<Options>().enabled = true;
		}
	}
	
	/// <summary>
	/// Options is disabled on every frame of this turn. The turn keeps going while y is between 20
	/// and 359.5, so it stops only after y wraps past 360 into the 0 to 20 range or past 359.5, and
	/// then snaps to 0.
	/// </summary>
	public void GoFram() { 
		GetComponent<Options>().enabled = false;
		transform.Rotate(0, 90*Time.deltaTime , 0);
		if (transform.eulerAngles.y <= 359.5f && transform.eulerAngles.y >= 20)
			return;
		Vector3 angles = transform.eulerAngles;
		angles.y = 0;
		transform.eulerAngles = angles;
		rotate = false;
	}
}
