/*
 * Once a second, enables the target animator only while this object is less than 30 units from the
 * camera pivot along x, and disables it otherwise.
 */
using System.Collections;
using UnityEngine;

/// <summary>disables components when they are off screen</summary>
public class EnableOnCamera : MonoBehaviour
{
	
	[SerializeField]
	private Animator targetAnimator;
	
	[SerializeField]
	private Transform cameraPivot;
	
	private bool update = true;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(UpdateAnimation());
	}
	
	void OnDestroy()
	{
		update = false;
	}
	
	IEnumerator UpdateAnimation()
	{
		// The loop ends after OnDestroy clears the flag, and the animator is written only when its
		// state must change.
		while (update)
		{
			bool isNear = Mathf.Abs (transform.position.x - cameraPivot.position.x) < 30f;
			
			if (isNear != targetAnimator.enabled)
			{
				targetAnimator.enabled = isNear;
			}
			
			yield return new WaitForSeconds(1);
		}
	}
}
