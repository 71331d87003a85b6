/*
 * Sets Application.targetFrameRate to frameRate one second after this component starts.
 */
using System.Collections;
using UnityEngine;

public class FrameRateManager : MonoBehaviour {

	public int frameRate = 60;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(changeFramerate());
	}


	private IEnumerator changeFramerate()
	{
		yield return new WaitForSeconds(1f);
		Application.targetFrameRate = frameRate;
	}
}
