/*
 * Transform helpers, mostly coroutines that move or scale a transform over a duration and then
 * snap it to the exact target; callers must run them with StartCoroutine. Loop time is measured
 * with realtimeSinceStartup, while each step uses deltaTime.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Extension methods
/// </summary>
public static class Extensions 
{
	/// <summary>
	/// Each frame closes the fraction (distance/duration)*deltaTime of the remaining gap, so the
	/// motion slows near the target before the final snap.
	/// </summary>
	public static IEnumerator Move(this Transform t, Transform target, float duration)
	{
		float time = Time.realtimeSinceStartup;
		float distance = (target.position-t.position).magnitude;
		while (Time.realtimeSinceStartup-time < duration)
		{
			yield return null;
			t.position = Vector3.Lerp(t.position, target.position,(distance/duration) * Time.deltaTime);
		}
		t.position = new Vector3(target.position.x,target.position.y,target.position.z);
	}

	/// <summary>
	/// Moves at a constant speed of distance/duration, so 10 units in 2 seconds is 5 units per
	/// second, and keeps z during the move; the final Vector2 assignment sets z to 0.
	/// </summary>
	public static IEnumerator Move(this Transform t, Vector2 target, float duration)
	{
		float time = Time.realtimeSinceStartup;
		float distance = (new Vector3(target.x, target.y, t.position.z) - t.position).magnitude;
		while (Time.realtimeSinceStartup-time < duration)
		{
			yield return null;
			t.position += (new Vector3(target.x, target.y, t.position.z)-t.position).normalized * (distance/duration) * Time.deltaTime;
		}
		t.position = new Vector2(target.x, target.y);
	}

	public static IEnumerator MoveLocal(this Transform t, Vector2 target, float duration)
	{
		float time = Time.realtimeSinceStartup;
		float distance = (new Vector3(target.x, target.y, t.localPosition.z) - t.localPosition).magnitude;
		while (Time.realtimeSinceStartup-time < duration)
		{
			yield return null;
			t.localPosition += (new Vector3(target.x, target.y, t.localPosition.z)-t.localPosition).normalized * (distance/duration) * Time.deltaTime;
		}
		t.localPosition = new Vector2(target.x, target.y);
	}

	/// <summary>
	/// Progress counts from 0 to 1 by deltaTime/duration per frame and drives a linear Lerp from
	/// the start point; both the start and the end use a z of 0.
	/// </summary>
	public static IEnumerator MoveWithEasing(this Transform t, Vector2 target, float duration)
	{
		float time = Time.realtimeSinceStartup;
		float distance = (new Vector3(target.x, target.y, t.position.z) - t.position).magnitude;
		
		time = 0f;
		var startPos = new Vector3(t.position.x, t.position.y) ;
		while (time < 1f)
		{
			yield return null;
			time += Time.deltaTime / duration;
			t.position = Vector3.Lerp (startPos, target, time);
		}
		t.position = new Vector2(target.x, target.y);
	}

	public static void Reset(this Transform t)
	{
		t.localScale = new Vector3(1,1,1);
		t.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Compares x and y after truncating them to int, so 1.2 and 1.9 match, as do -0.5 and 0.5; z
	/// is ignored.
	/// </summary>
	public static bool ComparePosition(this Transform t, Vector3 position)
	{
		return ((int)t.position.x == (int)position.x && (int)t.position.y == (int)position.y) ? true : false;
	}

	public static IEnumerator AnimScale(this Transform t, Vector3 target, float duration)
	{
		float time = Time.realtimeSinceStartup;
		float distance = (target - t.localScale).magnitude;

		while (Time.realtimeSinceStartup-time < duration)
		{
			yield return null;
			t.localScale += (target - t.localScale) * (distance/duration) * Time.deltaTime;
		}
		t.localScale = new Vector3(target.x, target.y, target.z);
	}
}
