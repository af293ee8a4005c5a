/*
 * Connects to the Kongregate web API when the game runs in a page that provides it, and submits a
 * best-time statistic.
 */
using System;
using UnityEngine;

[Serializable]
public class Kongregate : MonoBehaviour
{
    public bool isKongregate;
    public int userId;
    [NonSerialized]
    public static string userName = "Guest";
    public string gameAuthToken = string.Empty;

    public void OnKongregateAPILoaded(string userInfoString)
    {
        isKongregate = true;
        // Expects "id|name|token". Int32.Parse throws if the id is not numeric.
        string[] details = userInfoString.Split("|"[0]);
        userId = System.Int32.Parse(details[0]);
        userName = details[1];
        gameAuthToken = details[2];
    }
    public void Awake()
    {
        DontDestroyOnLoad(this);
        // The host page is asked to call OnKongregateAPILoaded on the object named "KongregateAPI"
        // once its API loads.
        Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){" +
                                 " kongregateUnitySupport.initAPI('KongregateAPI', 'OnKongregateAPILoaded');" + "}");
    }
    public void AddTimeScore(int score)
    {
        // Only submits after the API callback has set isKongregate. The print runs either way.
        if (isKongregate == true)
        {
            Application.ExternalCall("kongregate.stats.submit", "Best Time", score);
        }
        print("Added " + score + " to Kongregate!");
    }
    public void Main() { }
}
