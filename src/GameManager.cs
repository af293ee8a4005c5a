/*
 * Runs the in-game HUD and round flow. It sizes the timer strip and pause button from the screen
 * size, and it runs a 3-2-1 countdown before the timer counts. It also toggles a pause overlay
 * with resume, replay and menu buttons. Update drives each frame: it adds time while the static
 * start and dead flags allow it, lays the HUD out again when the width changes, and starts the
 * death sequence once. The static flags are shared with other scripts; ObstacleManager reads
 * countingDown to hold obstacle rotation. On death, DoDead slides a results backdrop in, saves the
 * best time under the Record preference and then enables GameEnd.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[Serializable]
public class GameManager : MonoBehaviour
{
    public float scoreBalancer;
    /// <summary>
    /// The timer uses bigFont when the screen is taller than 450 pixels and smallFont otherwise;
    /// the countdown text always uses bigFont.
    /// </summary>
    public Font smallFont;
    public Font bigFont;
    public Texture2D backgroundImage;
    public Texture2D pause;
    public Texture2D pressedPause;
    public Texture2D play;
    public Texture2D play2;
    public Texture2D replay;
    public Texture2D replay2;
    public Texture2D menu;
    public Texture2D menu2;
    private bool paused;
    private GUIText scoreText;
    private GUITexture scoreBackground;
    private GUITexture pauseGUI;
    private float score;
    private GameObject finalScoreBackground;
    private GUITexture finalScoreBackgroundGUI;
    /// <summary>
    /// Makes sure DoDead is started only on the first frame that dead is seen.
    /// </summary>
    private bool once;
    private GameObject kamera;
    /// <summary>
    /// Width seen on the last frame; Update compares it with the current width to detect a resize.
    /// </summary>
    private int screenWidth;
    /// <summary>
    /// True while the countdown runs or the game is paused; ObstacleManager stops spinning
    /// obstacles while it is set.
    /// </summary>
    [NonSerialized]
    public static bool countingDown;
    [NonSerialized]
    public static bool newRecord;
    [NonSerialized]
    public static float scoreRounded;
    [NonSerialized]
    public static bool start = true;
    [NonSerialized]
    public static bool dead;

    public virtual void Start()
    {
        screenWidth = Screen.width;
        scoreBackground = (GUITexture)GameObject.Find("ScoreBackground").GetComponent(typeof(GUITexture));
        // The strip is W/20 tall (integer division) and six times as wide; for W=1024 that is 51
        // by 306 pixels, with x=-512 and y=H/2-51 offsetting it half a screen left and up to the
        // top.
        Rect backgroundInset = scoreBackground.pixelInset;
        backgroundInset.height = Screen.width / 20;
        backgroundInset.width = backgroundInset.height * 6;
        backgroundInset.x = -(Screen.width / 2);
        backgroundInset.y = Screen.height / 2 - backgroundInset.height;
        scoreBackground.pixelInset = backgroundInset;
        scoreText = (GUIText)GameObject.FindGameObjectWithTag("Score").GetComponent(typeof(GUIText));
        scoreText.text = "Time: 0";
        Vector2 scoreOffset = scoreText.pixelOffset;
        scoreOffset.x = -(Screen.width / 2);
        scoreOffset.y = Screen.height / 2;
        scoreText.pixelOffset = scoreOffset;
        pauseGUI = (GUITexture)GameObject.Find("PauseGUI").GetComponent(typeof(GUITexture));
        Rect pauseInset = pauseGUI.pixelInset;
        // The pause button is W/10 tall with width height/1.25; for W=800 that is 80 by 64 pixels,
        // offset 320 right and H/2.1 down.
        pauseInset.height = Screen.width / 10;
        pauseInset.width = pauseInset.height / 1.25f;
        pauseInset.x = Screen.width / 2.5f;
        pauseInset.y = -(Screen.height / 2.1f);
        pauseGUI.pixelInset = pauseInset;
        if (Screen.height > 450)
        {
            scoreText.font = bigFont;
        }
        else
        {
            scoreText.font = smallFont;
        }
        // Statics outlive scene loads, so a replay through LoadLevel would otherwise keep the
        // previous round's dead, start and newRecord values; timeScale is reset because a reload
        // from the pause screen happens at 0.
        paused = false;
        newRecord = false;
        start = true;
        dead = false;
        once = false;
        score = 0;
        Time.timeScale = 1;
        countingDown = true;
        // Started by name so that DoPause can stop it with StopCoroutine.
        StartCoroutine("countDown");
        kamera = GameObject.FindGameObjectWithTag("MenuCam");
        // GetFloat returns 0 when Volume was never saved, which leaves the game silent.
        AudioListener.volume = PlayerPrefs.GetFloat("Volume");
    }

    /// <summary>
    /// Reapplies Start's size-dependent layout, reached from Update through SendMessage when the
    /// width changes; it also puts the timer text back to Time: 0.
    /// </summary>
    public virtual void DoRes()
    {
        // DoDead destroys the score strip and text, so after that there is nothing to lay out.
        if (scoreBackground == null || scoreText == null)
        {
            return;
        }
        Rect backgroundInset = scoreBackground.pixelInset;
        backgroundInset.height = Screen.width / 20;
        backgroundInset.width = backgroundInset.height * 6;
        backgroundInset.x = -(Screen.width / 2);
        backgroundInset.y = Screen.height / 2 - backgroundInset.height;
        scoreBackground.pixelInset = backgroundInset;
        scoreText.text = "Time: 0";
        Vector2 scoreOffset = scoreText.pixelOffset;
        scoreOffset.x = -(Screen.width / 2);
        scoreOffset.y = Screen.height / 2;
        scoreText.pixelOffset = scoreOffset;
        // DoDead destroys PauseGUI one second before the score objects, so during that gap only
        // this part is skipped.
        if (pauseGUI != null)
        {
            Rect pauseInset = pauseGUI.pixelInset;
            pauseInset.height = Screen.width / 10;
            pauseInset.width = pauseInset.height / 1.25f;
            pauseInset.x = Screen.width / 2.5f;
            pauseInset.y = -(Screen.height / 2.1f);
            pauseGUI.pixelInset = pauseInset;
        }
        if (Screen.height > 450)
        {
            scoreText.font = bigFont;
        }
        else
        {
            scoreText.font = smallFont;
        }
    }

    public virtual void Update()
    {
        // Only width changes are watched; a change in height alone does not trigger a new layout.
        if (screenWidth != Screen.width)
        {
            gameObject.SendMessage("DoRes");
            screenWidth = Screen.width;
        }
        GUITexture pauseButton;
        if (!paused)
        {

            // Looked up by name every frame because DoDead destroys this object; after that, hover
            // and click handling for it stops.
            if (GameObject.Find("PauseGUI") != null)
            {
                pauseButton = (GUITexture)GameObject.Find("PauseGUI").GetComponent(typeof(GUITexture));
                if (pauseButton.GetScreenRect().Contains(Input.mousePosition))
                {
                    pauseButton.texture = pressedPause;
                }
                else
                {
                    pauseButton.texture = pause;
                }
                if (Input.GetButtonDown("Fire1"))
                {
                    if (pauseButton.GetScreenRect().Contains(Input.mousePosition))
                    {
                        kamera.audio.Play();
                        pauseButton.texture = pause;
                        DoPause();
                    }
                }
            }
                        
        }
        else
        {
            // These three objects exist only while paused: DoPause creates them under these names,
            // and DoUnpause or a scene load removes them.
            GUITexture playButton = (GUITexture)GameObject.Find("playButton").GetComponent(typeof(GUITexture));
            GUITexture replayButton = (GUITexture)GameObject.Find("replayButton").GetComponent(typeof(GUITexture));
            GUITexture menuButton = (GUITexture)GameObject.Find("menuButton").GetComponent(typeof(GUITexture));
            // Highlighting follows the else-if order, so only the first button under the cursor
            // gets the hover texture, checked as play, then replay, then menu.
            if (playButton.GetScreenRect().Contains(Input.mousePosition))
            {
                playButton.texture = play2;
            }
            else if (replayButton.GetScreenRect().Contains(Input.mousePosition))
            {
                replayButton.texture = replay2;
            }
            else if (menuButton.GetScreenRect().Contains(Input.mousePosition))
            {
                menuButton.texture = menu2;
            }
            else
            {
                replayButton.texture = replay;
                playButton.texture = play;
                menuButton.texture = menu;
            }
            if (Input.GetButtonDown("Fire1"))
            {
                if (playButton.GetScreenRect().Contains(Input.mousePosition))
                {
                    kamera.audio.Play();
                    playButton.texture = play;
                    DoUnpause();
                }
                else if (replayButton.GetScreenRect().Contains(Input.mousePosition))
                {
                    kamera.audio.Play();
                    replayButton.texture = replay2;
                    // Reloading the current level restarts the round, and Start then resets the
                    // statics and timeScale.
                    Application.LoadLevel(Application.loadedLevelName);
                }
                else if (menuButton.GetScreenRect().Contains(Input.mousePosition))
                {
                    kamera.audio.Play();
                    menuButton.texture = menu2;
                    Application.LoadLevel("Menu");
                }
                else
                {
                    replayButton.texture = replay;
                    playButton.texture = play;
                    menuButton.texture = menu;
                }
            }
        }
        // While paused, timeScale is 0, so deltaTime is 0 and the timer stays still even if start
        // is false.
        if (!dead && !start)
        {
            score += Time.deltaTime;
            // Example: a score of 12.3456 becomes 1234.56, rounds to 1235 and divides to 12.35;
            // the float cast keeps the division from truncating to a whole number.
            scoreRounded = (float)Mathf.RoundToInt(score * 100) / 100;
            scoreText.text = RuntimeServices.op_Addition("Time: ", scoreRounded);
        }
        else if (dead && !once)
        {
            StartCoroutine(DoDead());
            once = true;
        }
        // R reloads at any time, even while paused or after death.
        if (Input.GetKeyDown(KeyCode.R))
        {
            Application.LoadLevel(Application.loadedLevelName);
        }
        else if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Space))
        {
            if (paused)
            {
                DoUnpause();
            }
            else
            {
                DoPause();
            }
        }
    }

    /// <summary>
    /// Freezes time, hides the pause button and builds the resume, replay and menu buttons as new
    /// GUITexture objects; Update and DoUnpause find these buttons by the names given here.
    /// </summary>
    public virtual void DoPause()
    {
        countingDown = true;
        // PauseGUI is destroyed on death, while P and Space still pause.
        if (pauseGUI != null)
        {
            pauseGUI.enabled = false;
        }
        Time.timeScale = 0;
        paused = true;
        // Pausing mid-countdown drops it, and DoUnpause later restarts it from 3.
        if (GameObject.Find("CountGUI"))
        {
            StopCoroutine("countDown");
            UnityEngine.Object.Destroy(GameObject.Find("CountGUI"));
        }
        GameObject playObject = new GameObject("playButton");
        playObject.AddComponent(typeof(GUITexture));
        // A zero scale makes the GUITexture draw at its pixelInset size, and position 0.5,0.5
        // anchors it at the screen centre.
        playObject.transform.localScale = new Vector3(0, 0, 1);
        playObject.transform.position = new Vector3(0.5f, 0.5f, 0);
        GUITexture playButton = (GUITexture)playObject.GetComponent(typeof(GUITexture));
        playButton.texture = play;
        Rect playInset = playButton.pixelInset;
        // Buttons are W/10 squares. Play is centred by x=-W/20, replay is shifted W/5 left and
        // menu W/5 right, so for W=800 they span -200..-120, -40..40 and 120..200 around the
        // centre.
        playInset.x = -(Screen.width / 20);
        playInset.y = -(Screen.height / 10);
        playInset.width = Screen.width / 10;
        playInset.height = Screen.width / 10;
        playButton.pixelInset = playInset;
        GameObject replayObject = new GameObject("replayButton");
        replayObject.AddComponent(typeof(GUITexture));
        replayObject.transform.localScale = new Vector3(0, 0, 1);
        replayObject.transform.position = new Vector3(0.5f, 0.5f, 0);
        GUITexture replayButton = (GUITexture)replayObject.GetComponent(typeof(GUITexture));
        replayButton.texture = replay;
        Rect replayInset = replayButton.pixelInset;
        replayInset.x = -(Screen.width / 20) - Screen.width / 5;
        replayInset.y = -(Screen.height / 10);
        replayInset.width = Screen.width / 10;
        replayInset.height = Screen.width / 10;
        replayButton.pixelInset = replayInset;
        GameObject menuObject = new GameObject("menuButton");
        menuObject.AddComponent(typeof(GUITexture));
        menuObject.transform.localScale = new Vector3(0, 0, 1);
        menuObject.transform.position = new Vector3(0.5f, 0.5f, 0);
        GUITexture menuButton = (GUITexture)menuObject.GetComponent(typeof(GUITexture));
        menuButton.texture = menu;
        Rect menuInset = menuButton.pixelInset;
        menuInset.x = -(Screen.width / 20) + Screen.width / 5;
        menuInset.y = -(Screen.height / 10);
        menuInset.width = Screen.width / 10;
        menuInset.height = Screen.width / 10;
        menuButton.pixelInset = menuInset;
    }

    /// <summary>
    /// Removes the pause buttons, restores time and the pause button, and restarts the countdown;
    /// setting start holds the timer until Go!.
    /// </summary>
    public virtual void DoUnpause()
    {
        start = true;
        UnityEngine.Object.Destroy(GameObject.Find("playButton"));
        UnityEngine.Object.Destroy(GameObject.Find("replayButton"));
        UnityEngine.Object.Destroy(GameObject.Find("menuButton"));
        Time.timeScale = 1;
        if (pauseGUI != null)
        {
            pauseGUI.enabled = true;
        }
        paused = false;
        StartCoroutine("countDown");
    }

    /// <summary>
    /// Death sequence, run once from Update. The pause button is removed at once; after one second
    /// of scaled time the timer display is replaced by a backdrop that slides down. The record is
    /// then updated, and GameEnd is enabled one frame later.
    /// </summary>
    public virtual IEnumerator DoDead()
    {
        UnityEngine.Object.Destroy(GameObject.Find("PauseGUI"));
        yield return new WaitForSeconds(1);
        UnityEngine.Object.Destroy(scoreText);
        UnityEngine.Object.Destroy(scoreBackground);
        finalScoreBackground = new GameObject("finalScoreBackgroundGUI");
        finalScoreBackground.AddComponent(typeof(GUITexture));
        finalScoreBackground.transform.localScale = new Vector3(0, 0, 1);
        finalScoreBackground.transform.position = new Vector3(0.5f, 0.5f, 0);
        finalScoreBackgroundGUI = (GUITexture)finalScoreBackground.GetComponent(typeof(GUITexture));
        finalScoreBackgroundGUI.texture = backgroundImage;
        Rect finalInset = finalScoreBackgroundGUI.pixelInset;
        // The backdrop is a square as tall as the screen, and x=-width/2 centres it horizontally
        // on the object placed at screen centre.
        finalInset.height = Screen.height;
        finalInset.width = finalInset.height;
        finalInset.x = -(finalInset.width / 2);
        finalScoreBackgroundGUI.pixelInset = finalInset;
        yield return StartCoroutine(slideDown());
        if (PlayerPrefs.HasKey("Record"))
        {
            // Only a strictly higher time replaces the record, so an equal time is not a new
            // record.
            if (PlayerPrefs.GetFloat("Record") < scoreRounded)
            {
                newRecord = true;
                PlayerPrefs.SetFloat("Record", scoreRounded);
            }
        }
        else
        {
            newRecord = true;
            PlayerPrefs.SetFloat("Record", scoreRounded);
        }
        yield return null;
        ((GameEnd)GetComponent(typeof(GameEnd))).enabled = true;
    }

    /// <summary>
    /// Moves the backdrop's inset y from H/2 to -H/2; progress grows by 1.5 per second, so the
    /// slide takes about two thirds of a second. With H=480, y is 0 at progress 0.5.
    /// </summary>
    public virtual IEnumerator slideDown()
    {
        var progress = 0f;
        while (progress < 1f)
        {
            Rect slideInset = finalScoreBackgroundGUI.pixelInset;
            slideInset.y = Mathf.Lerp(Screen.height / 2, -(Screen.height / 2), progress);
            finalScoreBackgroundGUI.pixelInset = slideInset;
            yield return null;
            progress += Time.deltaTime * 1.5f;
        }
        // The loop ends on the first frame where progress reaches 1 without drawing that step, so
        // the final position is set here.
        Rect pixelInset = finalScoreBackgroundGUI.pixelInset;
        pixelInset.y = -(Screen.height / 2);
        finalScoreBackgroundGUI.pixelInset = pixelInset;
    }

    /// <summary>
    /// Shows 3, 2 and 1 at one-second steps, then Go!, at which point the timer and obstacle
    /// rotation start; the text object is removed one second later.
    /// </summary>
    public virtual IEnumerator countDown()
    {
        GameObject count = new GameObject("CountGUI");
        count.AddComponent(typeof(GUIText));
        GUIText countGUI = (GUIText)count.GetComponent(typeof(GUIText));
        Vector2 countOffset = countGUI.pixelOffset;
        countOffset.x = Screen.width / 2 - 10;
        countOffset.y = Screen.height / 2;
        countGUI.pixelOffset = countOffset;
        countGUI.font = bigFont;
        countGUI.text = "3";
        yield return new WaitForSeconds(1);
        countGUI.text = "2";
        yield return new WaitForSeconds(1);
        countGUI.text = "1";
        yield return new WaitForSeconds(1);
        countingDown = false;
        countOffset = countGUI.pixelOffset;
        // Shifted 25 pixels instead of 10 because Go! is wider than a single digit.
        countOffset.x = Screen.width / 2 - 25;
        countGUI.pixelOffset = countOffset;
        countGUI.text = "Go!";
        start = false;
        yield return new WaitForSeconds(1);
        UnityEngine.Object.Destroy(count);
    }
}
