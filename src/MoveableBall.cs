/*
 * Animates a collected ball piece toward a hero or the enemy and settles its effects. MoveTo
 * caches the ball, pivot and damage, then starts MoveToTarget, which takes one of three paths: fly
 * to the hero and broadcast BallOnHero, fly to the enemy and deal damage unless resisted, or just
 * wait. DestroyRoutine closes each path, crediting the objective and reporting the move finished.
 * When both heroActive and toEnemy are set, the hero path skips DestroyRoutine; MoveToEnemy, which
 * reads the fields MoveTo cached, moves the ball to the attack pivot and finishes the enemy hit
 * itself.
 */
using UnityEngine;
using System.Collections;

public class MoveableBall : MonoBehaviour {

	private Balls m_ball;
	private Transform m_attackPivot;
	private int m_damage;
	public bool selfDestroy = true;
	private Transform m_transform;

	/// <summary>
	/// MoveTo must run before MoveToEnemy or DestroyRoutine, because it sets m_transform,
	/// m_attackPivot, m_damage and m_ball.
	/// </summary>
	public void MoveTo(Transform target, Transform attackPivot, int damage, float delay, bool toEnemy, bool heroActive, Balls ball)
	{
		m_transform = transform;
		m_ball = ball;
		m_attackPivot = attackPivot;
		m_damage = damage;
		StartCoroutine(MoveToTarget(target, attackPivot, damage, delay, toEnemy, heroActive));
	}
	
	private IEnumerator MoveToTarget(Transform target, Transform attackPivot, int damage, float delay, bool toEnemy, bool heroActive)
	{
		// Fixed point used as the enemy's position; landing spots scatter ±0.5 in x and ±0.2 in y
		// around it.
		Vector2 enemyPosition = new Vector2(104,113);
		GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.HeroAttack);
		if(heroActive)
		{
			yield return new WaitForSeconds(delay);
			yield return StartCoroutine(m_transform.MoveWithEasing(target.position, Controller.BALL_MOVIMENT_DURATION));
			// Pitch rises with delay: a delay equal to DEFAULT_BALL_ANIM_SPEED gives 1.1, and a
			// delay of zero gives 1.0.
			AudioController.Instance.Play(GameSoundManager.instance.GetHero, AudioController.SoundType.SoundEffect2D, 0.4f, false, true, 0.0f, 1.0f + 0.1f * (delay / Controller.DEFAULT_BALL_ANIM_SPEED));
			yield return StartCoroutine(m_transform.AnimScale(new Vector3(0,0,1), 0.25f));

			// The ball shrinks to zero first. DontRequireReceiver lets the broadcast pass with no
			// error when nothing under the parent handles BallOnHero.
			m_transform.parent.BroadcastMessage("BallOnHero", this.gameObject, SendMessageOptions.DontRequireReceiver);
			if (!toEnemy)
			{
				DestroyRoutine();
			}
		}
		else if(toEnemy)
		{
			float posX = UnityEngine.Random.Range(enemyPosition.x - 0.5f, enemyPosition.x + 0.5f);
			float posY = UnityEngine.Random.Range(enemyPosition.y - 0.2f, enemyPosition.y + 0.2f);

			// The scale coroutine is not awaited, so it runs alongside the move.
			StartCoroutine(m_transform.AnimScale(new Vector3(1.2f,1.2f,1.2f), 0.2f));
			Vector3 pos = m_transform.position;
			// The direction points from the target to the ball, so the ball first recoils 0.4
			// units away before flying in.
			Vector2 dir = (new Vector2(pos.x, m_transform.position.y) - new Vector2(posX, posY)).normalized;
			float inc = 0.4f;
			yield return StartCoroutine(base.transform.MoveWithEasing(new Vector2(m_transform.position.x + dir.x * inc, m_transform.position.y + dir.y * inc), 0.2f));

			yield return new WaitForSeconds(0.1f);
			StartCoroutine(m_transform.AnimScale(new Vector3(0.3f,0.3f,0.3f), 0.5f));
			yield return StartCoroutine(m_transform.MoveWithEasing(new Vector2(posX, posY), Controller.BALL_MOVIMENT_DURATION + 0.2f));

			DamageManager damageManager = FindObjectOfType<DamageManager>();

			// On a hit, the particle and sound play, cleanup runs, and then the damage animation
			// starts with the passed damage.
			if(!damageManager.HasResistence(m_ball))
			{
				GameObject particle = (GameObject)Instantiate (Resources.Load<GameObject> ("Effects/enemyHit"), new Vector3 (UnityEngine.Random.Range (enemyPosition.x - 1, enemyPosition.x + 1), enemyPosition.y, transform.position.z), Quaternion.identity);
				GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.EnemyHit);
				DestroyRoutine();
				damageManager.ExecuteHitAnimation(damage);
			}
			else
			{
				DestroyRoutine();
				AudioController.Instance.Play(Resources.Load<AudioClip>("Audio/47 - Peca Defendida"), AudioController.SoundType.SoundEffect2D, 1, false, true, 0.0f, 1.0f);
				var selectBall = FindObjectOfType<SelectPieces>();
				// If the resisted ball is the last one selected, the board switches to
				// FallingBalls here.
				if(selectBall.IsLastBall)
				{
					BoardManager.instance.BoardState = BoardState.FallingBalls;
				}
				
			}
			
		}
		else
		{
			// With neither hero nor enemy as the target, the ball waits one movement duration and
			// then cleans up.
			yield return new WaitForSeconds(Controller.BALL_MOVIMENT_DURATION);
			DestroyRoutine();
		}
		
		
	}

	private void DestroyRoutine()
	{
		// Credits exactly one ball to the objective and tells SelectPieces the move ended. Both
		// run even when selfDestroy is false and the object survives.
		FindObjectOfType<ObjectiveManager>().CompleteGetBalls(m_ball,1);
		FindObjectOfType<SelectPieces>().MovementCompleted();
		if (selfDestroy)
		{
			Destroy(this.gameObject);
		}
	}
	
	public  IEnumerator MoveToEnemy()
	{
		Vector2 enemyPosition = new Vector2(104,113);
		
		float posX = UnityEngine.Random.Range (enemyPosition.x - 0.5f, enemyPosition.x + 0.5f);
		float posY = UnityEngine.Random.Range (enemyPosition.y - 0.2f, enemyPosition.y + 0.2f);
		
		// Jumps straight to the attack pivot and keeps the ball's own z.
		m_transform.position = new Vector3 (m_attackPivot.position.x, m_attackPivot.position.y, transform.position.z);
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(m_transform.AnimScale(new Vector3(1, 1, 1), 0.5f));
		yield return StartCoroutine(m_transform.MoveWithEasing(new Vector2 (posX, posY), Controller.BALL_MOVIMENT_DURATION + 0.2f));
		
		
		GameObject particle = (GameObject)Instantiate (Resources.Load<GameObject> ("Effects/enemyHit"), new Vector3 (UnityEngine.Random.Range (enemyPosition.x - 1, enemyPosition.x + 1), enemyPosition.y, transform.position.z), Quaternion.identity);
		GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.EnemyHit);
		DamageManager damageManager = FindObjectOfType<DamageManager>();

		// The hit particle and sound above play before the resistance check, so they appear even
		// when the enemy resists. DestroyRoutine also runs first in both outcomes.
		DestroyRoutine();
		
		if(!damageManager.HasResistence(m_ball)){
			damageManager.ExecuteHitAnimation(m_damage);
		}else{
			AudioController.Instance.Play(Resources.Load<AudioClip>("Audio/47 - Peca Defendida"), AudioController.SoundType.SoundEffect2D, 1, false, true, 0.0f, 1.0f);
			var selectBall = FindObjectOfType<SelectPieces>();
			if(selectBall.IsLastBall)
			{
				BoardManager.instance.BoardState = BoardState.FallingBalls;
			}
		}
		
	}
	
}
