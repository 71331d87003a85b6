/*
 * At Start, copies the inspector-set version string onto Manager, then loads the configured scene
 * asynchronously after Time seconds.
 */
using UnityEngine;


public class IntroController : MonoBehaviour
{
    public bool clearPlayerPrefs;
    public string scene = "LoadingScene";
    public float Time = 1;
    public string version;

    void Start()
    {
        Manager.Instance.version = version;
        Invoke("ChangeScene", Time);
    }

    void ChangeScene()
    {
        LoadSceneAsync.LoadAsync(scene, false);
    }

}
