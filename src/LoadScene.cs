/*
 * Animates a loading label that cycles through one, two and three dots, changing once per
 * real-time second.
 */
using System.Collections;
using UnityEngine;

public class LoadScene : MonoBehaviour {
    public UILabel lblLoad;

    public string scene = "Menu";


    public float times = 1;

    int count = 0;
    // Use this for initialization
    void Start () {
        StartCoroutine(LoadAnimation());
    }


    IEnumerator LoadAnimation()
    {
        if (count == 0)
            lblLoad.text = ".";
        else if (count == 1)
            lblLoad.text = "..";
        else if (count == 2)
        {
            lblLoad.text = "...";
            // Set to -1 so that the increment after the wait brings count back to 0.
            count = -1;
        }

        float t = Time.realtimeSinceStartup;

        // Uses realtimeSinceStartup, so the one-second wait ignores Time.timeScale.
        while (Time.realtimeSinceStartup - t <= 1)
            yield return null;

        count++;

        // Each pass starts a fresh coroutine instead of looping inside this one.
        StartCoroutine(LoadAnimation());
    }
}
