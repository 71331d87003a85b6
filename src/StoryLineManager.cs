/*
 * Publishes the latest started instance statically and fires the animator's ChangeStage trigger on
 * request.
 */
using UnityEngine;

public class StoryLineManager : MonoBehaviour {

	public Animator anim;
	public static StoryLineManager Instance;
	
	void Start () {

		Instance = this;
	}

	public void ChangeState()
	{
		anim.SetTrigger ("ChangeStage");
	}
}
