/*
 * On Awake, finds the scene's DamageManager, replacing any assigned reference, and starts the game
 * with the inspector's enemy positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateEnemiesSlot : MonoBehaviour {

	public List<Transform> enemyPosition;
	public DamageManager damageManager;

	public void Awake() {
		damageManager = FindObjectOfType<DamageManager>();
		damageManager.StartGame(enemyPosition);
    }
}
