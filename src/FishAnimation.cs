/*
 * Moves a fish in an endless loop started on enable and stopped on disable. It waits a random
 * time, then picks a random target clamped inside possibleArea. It turns to face the target and
 * eases there with SmoothDamp over a random duration.
 */
using UnityEngine;
using System.Collections;

public class FishAnimation : MonoBehaviour {

	[SerializeField]
	private Rect possibleArea = new Rect(177, 0, 50, 8.5f);

	private float minimumWaitTime = 0.7f;

	private float randomWaitTime  = 3f;

	private float minimumMoveTime = 4f;

	private Animator animator;

	private bool update = true;

	private IEnumerator m_move;

	// Use this for initialization
	void Awake ()
	{
		animator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		update = true;
		m_move = Move();
		StartCoroutine(m_move);
	}

	void OnDisable()
	{
		update = false;
		StopCoroutine(m_move);
	}

	IEnumerator Move()
	{
		while (update)
		{
			// Pause between moves, from 0.7 up to 3.7 seconds.
			yield return new WaitForSeconds(minimumWaitTime + Random.value * randomWaitTime);
			
			Vector3 startPosition = transform.position;
			
			// The offset can reach plus or minus the width on x and plus or minus the height on y,
			// and it is then clamped into the rectangle.
			Vector2 deltaPosition = new Vector2(Random.RandomRange(-1f, 1f) * possibleArea.width,
			                               						      Random.RandomRange(-1f, 1f) * possibleArea.height);
			
			Vector3 finalPosition = new Vector3(Mathf.Clamp(startPosition.x + deltaPosition.x, possibleArea.min.x, possibleArea.max.x),
			                                    Mathf.Clamp(startPosition.y + deltaPosition.y, possibleArea.min.y, possibleArea.max.y),
			                                    startPosition.z);
			
			// Mirrors the sprite on x, so a rightward offset gives a scale of -1.
			transform.localScale = new Vector3(-Mathf.Sign(deltaPosition.x),1,1);
			
			float time = 0;
			
			// Move duration, from 4 up to 7 seconds.
			float totalTime = Random.value * randomWaitTime + minimumMoveTime;
			
			Vector3 velocity = Vector3.zero;
			
			
			
			// The Move trigger fires only for horizontal travel over 10 units.
			if (Mathf.Abs(startPosition.x - finalPosition.x) > 10f)
			{
				animator.SetTrigger("Move");
			}
			
			yield return new WaitForSeconds(0.8f);
			
			while(time < totalTime)
			{
				time += Time.deltaTime;
				
				// The smooth time shrinks toward zero as time nears totalTime, so the fish settles
				// at the target by the end.
				transform.position = Vector3.SmoothDamp(transform.position, finalPosition, ref velocity, (totalTime - time) / 2f);
				
				yield return null;
			}
		}
	}
}
