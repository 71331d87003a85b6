/*
 * Changes scenes in two steps through a loading scene. LoadAsync loads the loading scene and
 * stores the target scene name and the text flag in statics. The loading scene's Start reads them
 * and runs Load, which clears exclusive sounds, unloads unused assets, logs the screen, waits
 * Controller.TIME_LOADING_SCENE and then loads the target asynchronously.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class LoadSceneAsync : MonoBehaviour
{
	public static string NextLevel = string.Empty;
	public GameObject textPanel;
	public UILabel lbl_LoadingState;
	public UIButton btnClick;

	private bool m_loading = false;
	private AsyncOperation m_nextScene;
	private AsyncOperation async;
	private bool m_changeScene = false;
	private static bool m_isTextLoading = false;

	
	public void Start ()
	{
		// In text mode the text panel is shown and the button's collider is disabled.
		if(m_isTextLoading)
		{
			btnClick.GetComponent<BoxCollider>().enabled = false;
			textPanel.SetActive(true);
		}
		else
		{
			textPanel.SetActive(false);
		}
		StartCoroutine(Load(true));
	}

	public IEnumerator Load (bool activation)
	{

		StartCoroutine(AudioController.Instance.ClearExclusiveSounds());

		yield return Resources.UnloadUnusedAssets();

		GoogleAnalyticsV3.instance.LogScreen(NextLevel);

		yield return new WaitForSeconds(Controller.TIME_LOADING_SCENE);

		async = Application.LoadLevelAsync(NextLevel);

		yield return async;
	}

	private void goToNextLevel()
	{
		Application.LoadLevel(LoadSceneAsync.NextLevel);
	}

	public static void LoadAsync(string nextScene, bool isTextLoading = false)
	{
		// NextLevel is assigned after this call, which works because LoadLevel only switches
		// scenes at the end of the frame.
		Application.LoadLevel(SceneNames.LoadingScene);
		LoadSceneAsync.NextLevel = nextScene;
		m_isTextLoading = isTextLoading;
	}

	private void changeLabelToContinue()
	{
		lbl_LoadingState.text = Localization.Get("PressContinue");
		lbl_LoadingState.transform.GetChild(0).gameObject.SetActive(false);
		btnClick.GetComponent<BoxCollider>().enabled = true;
	}

	public void OnClick()
	{
		StartCoroutine(Load(true));
	}
}
