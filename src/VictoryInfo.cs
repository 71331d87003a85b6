using UnityEngine;

public class VictoryInfo : MonoBehaviour {

	public UILabel levelName;
	// Use this for initialization
	void Start () 
	{		

			// Reads the level set on Manager, so it must be assigned before this scene starts.
			levelName.text = Manager.Instance.CurrentLevel.Title;

	}
	
}
