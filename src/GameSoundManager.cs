using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-wide sound player. Awake stores this component in the static field, so it must not be used
/// before Awake, and a second instance replaces the first.
/// </summary>
public class GameSoundManager : MonoBehaviour
{
	public static GameSoundManager instance;
	[Tooltip("Game background music")]
	public AudioClip[] bgMusic;
	[Tooltip("Sound played when the game begins")]
	public AudioClip enterSceneSound;
	[Tooltip("All sounds when pieces are selected")]
	public List<AudioClip> selectionSounds;
	[Tooltip("Play when three pieces are selected")]
	public AudioClip selectionMatch3;
	[Tooltip("When the hero is gathering the pieces before attacking")]
	public AudioClip heroPrepareAttack;
	[Tooltip("Hero attack sound")]
	public List<AudioClip> heroesAttack;
	[Tooltip("When enemy take damage")]
	public AudioClip hitOnEnemy;
	[Tooltip("When enemy blocks damage")]
	public AudioClip enemyBlock;
	[Tooltip("Sounds of each object when the enemy spill it")]
	public List<AudioClip> enemySpillSounds;
	[Tooltip("Enemy's dying sound")]
	public AudioClip enemyDying;
	[Tooltip("When something on scenary is destroyed")]
	public AudioClip objectDestroyed;
	[Tooltip("Sound of each hero when they release special")]
	public List<AudioClip> specialHeroSound;
	[Tooltip("Explosion sound when the bomb is hit")]
	public AudioClip explosionSound;
	[Tooltip("Sound of enemy when victorious")]
	public AudioClip enemyVictory;
	[Tooltip("Sound of heroes when victorious")]
	public AudioClip heroVictory;
	[Tooltip("Sound of when the player move's are over")]
	public AudioClip noMoreMoves;
	[Tooltip("Sound of when the player`s hit a button")]
	public AudioClip buttonClick;
	public AudioClip heroAttack;
	public AudioClip enemyhit;
	public AudioClip crystalDropped;
	public AudioClip keyDropped;
	public AudioClip heroVictoryBGM;

	private void Awake() { instance = this; }

	public AudioClip GetHero{ get { return heroPrepareAttack; } }

	/// <summary>
	/// Plays defaults sound from the pool of sounds selected on 
	/// the inspector of the GameSoundManager
	/// </summary>
	/// <param name="soundType">Sound type.</param>
	public void PlayDefaultSound(GameSceneSounds soundType)
	{
		switch(soundType)
		{
			case GameSceneSounds.BackgroundMusic:
				// The current level's stage value indexes bgMusic, so bgMusic needs one clip per
				// stage, in enum order. A stage with no entry throws IndexOutOfRangeException.
				AudioController.Instance.Play(bgMusic[(int)Manager.Instance.GetStageById(Manager.Instance.CurrentLevel.ID)], 
				                              AudioController.SoundType.Music);
				break;
			case GameSceneSounds.EnterScene:
				AudioController.Instance.Play(enterSceneSound);
				break;
			case GameSceneSounds.Select3:
				AudioController.Instance.Play(selectionMatch3, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f); 
				break;
			// HeroPrepareAttack is accepted but plays nothing, so it never reaches the warning
			// below.
			case GameSceneSounds.HeroPrepareAttack:
				break;
			case GameSceneSounds.HitOnEnemy:
				AudioController.Instance.Play(hitOnEnemy, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f); 
				break;
			case GameSceneSounds.EnemyBlock:
				AudioController.Instance.Play(enemyBlock, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.EnemyDying:
				AudioController.Instance.Play(enemyDying, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.ObjectDestroyed:
				AudioController.Instance.Play(objectDestroyed, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.Explosion:
				AudioController.Instance.Play(explosionSound, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.EnemyVictory:
				AudioController.Instance.Play(enemyVictory, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.HeroVictory:
				AudioController.Instance.Play(heroVictory, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.NoMoreMoves:
				AudioController.Instance.Play(noMoreMoves, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.buttonClick:
				AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;		
			case GameSceneSounds.HeroAttack:
				AudioController.Instance.Play(heroAttack, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.EnemyHit:
				AudioController.Instance.Play(enemyhit, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.CrystalDropped:
				AudioController.Instance.Play(crystalDropped, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.KeyDropped:
				AudioController.Instance.Play(keyDropped, AudioController.SoundType.SoundEffect2D, 
				                              1f, false, true, 0.0f, 1f);
				break;
			case GameSceneSounds.HeroVictoryBGM:
				// This is the only case besides BackgroundMusic that uses the Music channel, and
				// it passes different flags from the effects above.
				AudioController.Instance.Play(heroVictoryBGM, AudioController.SoundType.Music, 1, true, false, 0, 1);
				break;
			default:
				// A value with no case here only logs this warning and plays no sound.
				Debug.LogWarning("This type of sound is not a default sound!");
				break;
		}
	}

	/// <summary>
	/// Plays the selection sounds based on the qtt of pieces selected.
	/// The pool of sounds will played based on the order of the 
	/// selectionSounds variable. If you want to define a new play become 
	/// the highest one.
	/// </summary>
	/// <param name="selectedPieces">Selected pieces.</param>
	public void PlaySelectionSound(int selectedPieces)
	{
		// Previne caso toque na ultimo e o selected for acima do qtt
		if(selectionSounds.Count > selectedPieces)
			AudioController.Instance.Play(selectionSounds[selectedPieces]);
		else
			AudioController.Instance.Play(selectionSounds[selectionSounds.Count-1]);
	}

	/// <summary>
	/// Plaies the hero attack. Plays the sound based on the type of the hero
	/// </summary>
	/// <param name="hero">Hero.</param>
	public void PlayHeroAttack(Hero hero)
	{
		// The hero's ballType is used as an index, so heroesAttack must be ordered like that enum.
		// A value past the end of the list throws.
		AudioController.Instance.Play(heroesAttack[(int)hero.ballType]);
	}

	/// <summary>
	/// Plaies the spill sound. Play the spill sound based on the SpillPower
	/// of the enemy.
	/// </summary>
	/// <param name="enemy">Enemy.</param>
	public void PlaySpillSound(Enemy enemy)
	{
		// The enemy's SpillPower value indexes enemySpillSounds, so that list must have an entry
		// for every SpillPower value.
		AudioController.Instance.Play(enemySpillSounds[(int)enemy.SpillPower], AudioController.SoundType.SoundEffect2D, 
		                              1f, false, true, 0.0f, 1f); 
	}
	/// <summary>
	/// Plaies the special hero sound.
	/// </summary>
	/// <param name="hero">Hero.</param>
	public void PlaySpecialHeroSound(Hero hero)
	{
		// specialType indexes specialHeroSound, so the list needs an entry for every specialType.
		AudioController.Instance.Play(specialHeroSound[(int)hero.specialType], AudioController.SoundType.SoundEffect2D, 
		                              1f, false, true, 0.0f, 1f); 
	}
}

/// <summary>
/// Pairs a clip with a stage.
/// </summary>
public class AudioByStage{ public AudioClip audio; public Stages stage;}
