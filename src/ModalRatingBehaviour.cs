using UnityEngine;

/// <summary>
/// Runs the rating prompt. It tweens in when enabled, and Yes opens the store page and sets the
/// NoMoreRating key that RatingController checks. Later tweens out, destroys the modal once the
/// reverse tween finishes, and resets the victory count.
/// </summary>
public class ModalRatingBehaviour : MonoBehaviour 
{
	public UITweener tweener;

	void OnEnable()
	{
		tweener.PlayForward();
	}

	public void YesClick()
	{
		AudioController.Instance.Play(Resources.Load<AudioClip>("Botao"), AudioController.SoundType.SoundEffect2D, 1.0f, false, false, 0.0f, 1.0f);
		Application.OpenURL("market://details?id=com.example.puzzlegame");
		PlayerPrefs.SetString("NoMoreRating", "TRUE");
	}

	public void LaterClick()
	{
		AudioController.Instance.Play(Resources.Load<AudioClip>("Botao"), AudioController.SoundType.SoundEffect2D, 1.0f, false, false, 0.0f, 1.0f);
		tweener.PlayReverse();
		tweener.AddOnFinished(new EventDelegate.Callback(destroyModal));
		RatingController.Instance.ResetVictoryCount();
	}

	private void destroyModal()
	{
		Destroy(gameObject);
	}
}
