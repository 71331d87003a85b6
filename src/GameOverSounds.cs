/*
 * Maps each GameOverSoundsEnum value to its clip and plays it through AudioController: button and
 * hero clips as 2D effects at full volume, the enemy clip as music at 0.3 volume.
 */
using UnityEngine;

public class GameOverSounds : MonoBehaviour
{
	public AudioClip buttonSound;
	public AudioClip heroVictory;
	public AudioClip enemyVictory;
	
	#region public
	
	public void Play ( GameOverSoundsEnum sound )
	{
		// Any value not listed matches no case and plays nothing.
		switch ( sound )
		{
			case GameOverSoundsEnum.ButtonSound:
				AudioController.Instance.Play ( buttonSound, AudioController.SoundType.SoundEffect2D, 1f, false, false );
				break;
			
			case GameOverSoundsEnum.EnemyVictory:
				AudioController.Instance.Play ( enemyVictory, AudioController.SoundType.Music, 0.3f, true, false );
				break;
			
			case GameOverSoundsEnum.HeroVictory:
				AudioController.Instance.Play ( heroVictory, AudioController.SoundType.SoundEffect2D, 1f, false, true );
				break;
		}
	}
	
	#endregion public
}
