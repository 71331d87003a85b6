/*
 * Starts the music clip through AudioController and logs a Start analytics event tagged with the
 * current level ID. Skip logs a Skip event and loads the game scene.
 */
using UnityEngine;

public class Introduction : MonoBehaviour
{
	[SerializeField] private AudioClip music;

	public void Start()
	{
	    AudioController.Instance.Play(music, AudioController.SoundType.Music, 0.5f, true, false, 0f, 1f);
        GoogleAnalyticsV3.instance.LogEvent("Introduction", "Level"+ Manager.Instance.CurrentLevel.ID, "Start", 1);
	}

	public void Skip()
	{
        GoogleAnalyticsV3.instance.LogEvent("Introduction", "Level" + Manager.Instance.CurrentLevel.ID, "Skip", 1);
        LoadSceneAsync.LoadAsync(SceneNames.GameScene, true);
    }
}
