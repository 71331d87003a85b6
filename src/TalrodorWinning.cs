using UnityEngine;

public class TalrodorWinning : MonoBehaviour {

	public Animator animatorComponent;
	// Use this for initialization
	void Start () 
	{
		// The trigger name has to match a parameter in the Animator.
		animatorComponent.SetTrigger ("victory");
	}
	
	
}
