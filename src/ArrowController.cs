/*
 * Keeps the roulette item currently touching the arrow's trigger. After the first half second,
 * each new trigger entry plays a tick sound and the arrow's Play animation.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {
	
	public ItemRoullete premio;

	private bool firstOpen;

	void OnTriggerStay (Collider hit) {
		premio = hit.GetComponent<ItemRoullete> ();
	}

	void OnTriggerEnter (Collider hit) {

		if(firstOpen) {
			AudioController.Instance.Play(Resources.Load<AudioClip>("Audio/roleta_item"), AudioController.SoundType.SoundEffect2D, 1, false, true, 0.0f, 1.0f);
			transform.GetComponent<Animator>().SetTrigger("Play");
		}

		Invoke ("EnableSound", 0.5f);
	}

	private void EnableSound () {
		firstOpen = true;
	}
}
