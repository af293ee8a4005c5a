/*
 * Runs a tilt-calibration screen. Start loads the saved "PlaneX" offset, records the player's
 * starting position, picks a font by screen height and sets the volume. Update raycasts each
 * touch. A touch ending on "Set" saves the current sideways tilt to PlayerPrefs and then has the
 * player's PlaneCaliManager reload it. A touch ending on "Back" loads "Menu" a frame later. Other
 * touch phases grey a pressed button, and a miss turns both buttons white again.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class CalibrateManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the latest reading is shared by every instance. After a SET it holds the raw
    /// reading, not the clamped value that was saved.
    /// </summary>
    [NonSerialized]
    public static float planeX;
    /// <summary>
    /// The player's position at Start, put back on each SET so the ball restarts from there.
    /// </summary>
    public Vector3 nullPunktet = new Vector3();
    public GUISkin leSkin;
    public Font bigFont;
    public Font smallFont;
    public GUIStyle guiStyle;
    private GameObject kamera;
    public virtual void  Start()
    {
        if (PlayerPrefs.HasKey("PlaneX"))
            planeX = PlayerPrefs.GetFloat("PlaneX");
        else
            planeX = 0.4F;

        nullPunktet = GameObject.FindGameObjectWithTag("Player").transform.position;

        // A height of 451 pixels or more gets the big font, and 450 or less the small one.
        if (Screen.height > 450)
            leSkin.font = bigFont;
        else
            leSkin.font = smallFont;


        kamera = GameObject.FindGameObjectWithTag("MainCamera");

        // GetFloat yields 0 when "Volume" was never saved, which mutes the listener.
        AudioListener.volume = PlayerPrefs.GetFloat("Volume");
    }
    public virtual void  Update()
    {
        // Each touch is cast up to 100 units. The inner loop then checks the phase of every touch,
        // so a hit button reacts when any touch ends.
        for (int j = 0; j < Input.touchCount; j++)
        {
            Touch touch = Input.GetTouch(j);
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 100))
            {
                foreach (Touch anyTouch in Input.touches)
                {
                    if (anyTouch.phase == TouchPhase.Ended)
                    {
                        if (hit.transform.name == "Set")
                        {
                            kamera.audio.Play();
                            GameObject.FindGameObjectWithTag("Player").transform.position = nullPunktet;
                            // Sign is flipped before clamping the saved value to 0..0.9. For
                            // example, acceleration.x -0.5 saves 0.5, 0.2 saves 0, and -0.95 saves
                            // 0.9.
                            planeX = -Input.acceleration.x;
                            if (planeX <= 0.9f)
                            {
                                if (planeX > 0)
                                {
                                    PlayerPrefs.SetFloat("PlaneX", planeX);
                                }
                                else
                                {
                                    PlayerPrefs.SetFloat("PlaneX", 0);
                                }
                            }
                            else
                            {
                                PlayerPrefs.SetFloat("PlaneX", 0.9f);
                            }
                            ((PlaneCaliManager)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlaneCaliManager))).TiltUpdate();
                            GameObject.Find("Set").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);
                            GameObject.Find("Back").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);

                        }
                        else if (hit.transform.name == "Back")
                        {
                            kamera.audio.Play();
                            StartCoroutine(DoMenu());

                        }
                        else
                        {
                            GameObject.Find("Set").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);
                            GameObject.Find("Back").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);
                        }
                    }
                    else
                    {
                        // While a touch is still down, a hit on a "Button"-tagged object greys it
                        // as press feedback.
                        if (hit.transform.tag == "Button")
                        {
                            hit.transform.renderer.material.SetColor("_Color", Color.grey);
                        }
                        else
                        {
                            GameObject.Find("Set").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);
                            GameObject.Find("Back").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);
                        }
                    }

                }
            }
            else
            {
                GameObject.Find("Set").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);
                GameObject.Find("Back").GetComponent<Transform>().renderer.material.SetColor("_Color", Color.white);
            }
        }
        // Escape loads the menu directly, with no click sound.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Menu");
        }
    }
    public virtual void  OnGUI()
    {
        GUI.skin = leSkin;
        // Centred area half the screen wide, starting a fifteenth of the height above the top. On
        // 800x480 it is x=200, y=-32, 400 wide and 240 high, using integer division.
        GUILayout.BeginArea(new Rect(Screen.width / 2 - Screen.width / 4, -(Screen.height / 15), Screen.width / 2, Screen.height / 2));
        GUILayout.Label("Please hold your device the way you want the ball to be level and press SET!");
        GUILayout.EndArea();
    }
    public virtual IEnumerator DoMenu()
    {
        // Waits one frame, so the load happens after the current Update has finished.
        yield return null;
        Application.LoadLevel("Menu");
    }
    public virtual void Main() { }
}
