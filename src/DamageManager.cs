/*
 * Runs a stage's enemy line-up and tracks one current enemy by the index m_currentEnemy into
 * m_enemiesOnScene. InitializeStage loads enemy prefabs with their stats and fills the spawn
 * positions. Board code previews damage through UpdateEnemyStatus and DamageDiff and applies it
 * through ExecuteHitAnimation, and Enemy.TakeDamage calls onEnemyDeath on a kill. The death path
 * awards DNA, destroys the enemy and waits. OnStateAnimationComplete then advances the index,
 * spawns waiting enemies, replays leftover damage on the next enemy and sets the board to
 * FallingBalls. Dead entries are destroyed but never removed, so indices do not shift.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class DamageManager : MonoBehaviour
{
    [Tooltip("All heroes that are fighting in this level")]
    public List<Hero> heroes;

    [Tooltip("All enemies player will face this level")]
    public List<GameObject> enemiesPrefabs;

    [Tooltip("Positions that enemies can be instantiated")]
    public List<Transform> enemyPositions;

    public GameObject dna1Pref;
    public GameObject dna2Pref;
    public GameObject spawnDna1;
    public GameObject spawnDna2;

    private List<GameObject> m_enemiesOnScene;
    private ObjectiveManager m_objectiveManager;
    private GameSoundManager m_gameSoundManager;
    /// <summary>
    /// Index of the enemy that takes damage. It only increases, so every entry before it is dead.
    /// </summary>
    private int m_currentEnemy;
    /// <summary>
    /// Index of the next prefab to spawn; it and the spawn position index advance together in
    /// incrementCurrentPosition.
    /// </summary>
    private int m_enemyToInstantiate;
    private int m_currentPosToInstantiate;
    private bool m_instantiateBeforeCurrent;
    private int m_enemiesLeftToSpawn;
    /// <summary>
    /// Damage beyond the current enemy's life, carried into the next enemy; zero or negative means
    /// nothing carries over.
    /// </summary>
    private int m_diffDamage;
    private List<EnemiesInformation> m_enemiesInformation;

    void Awake()
    {
        m_enemiesOnScene = new List<GameObject>();
        m_currentEnemy = 0;
        m_enemyToInstantiate = 0;
        m_objectiveManager = FindObjectOfType<ObjectiveManager>();
        m_gameSoundManager = FindObjectOfType<GameSoundManager>();

        heroes = FindObjectsOfType<Hero>().ToList();
    }

    public void InitializeStage(List<EnemiesInformation> e)
    {
        m_enemiesInformation = e;

        // An empty line-up returns before spawning, so enemiesPrefabs is unchanged and
        // m_enemiesOnScene stays empty.
        if (e.Count == 0)
            return;

        enemiesPrefabs.Clear();

        for (int i = 0; i < e.Count; i++)
        {
            GameObject prefab = Resources.Load("Enemies/" + e[i].name) as GameObject;

            if (prefab == null)
                Debug.LogError("Falha ao carregar Enemies/" + e[i].name);

            Enemy mb = prefab.GetComponent<Enemy>();

            // Stats are written onto the loaded prefab, and instantiateEnemy copies them from
            // there onto each spawned instance.
            mb.EnemyType = e[i].EnemyType;
            mb.resistence = e[i].Imunity;
            mb.totalLife = e[i].HP;
            enemiesPrefabs.Add(prefab);
        }

        // Spawns at most one enemy per position. Five enemies and three positions spawn three now
        // and leave m_enemiesLeftToSpawn at 2. With fewer enemies than positions the count is
        // negative, so every later spawn check fails.
        for (int i = 0; i < enemyPositions.Count && i < e.Count; i++)
        {
            instantiateEnemy();
        }

        m_instantiateBeforeCurrent = true;
        m_enemiesLeftToSpawn = enemiesPrefabs.Count - enemyPositions.Count;
        // Only the current enemy's life bar is shown; instantiateEnemy hides it on every new
        // enemy.
        m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>().lifeBar.SetActive(true);
    }

    public void HideDamage()
    {
        if (m_enemiesOnScene.Count <= 0 || m_currentEnemy >= m_enemiesOnScene.Count)
            return;
        if (m_enemiesOnScene[m_currentEnemy] == null)
            return;

        m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>().HideDamage();
    }

    public void DamageDiff(int totalDamage)
    {
        if (m_enemiesOnScene != null && m_enemiesOnScene.Count > m_currentEnemy && m_enemiesOnScene[m_currentEnemy] != null)
        {
            Enemy currentEnemy = m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>();
            // For example, 120 total damage against 80 life stores 40, which ReplayDamage applies
            // after the kill.
            m_diffDamage = totalDamage - currentEnemy.CurrentLife;
        }
    }

    public void UpdateEnemyStatus(int numberOfPieces, Balls ballType, List<Balls> balls)
    {
        if (m_enemiesOnScene.Count <= 0 || m_currentEnemy >= m_enemiesOnScene.Count)
            return;

        if (m_enemiesOnScene[m_currentEnemy] == null)
            return;

        Enemy currentEnemy = m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>();

        int damage = 0;

        // A resisted ball type previews 0 damage, but UpdateDamage still runs so the label shows
        // it.
        if (!HasResistence(ballType))
        {
            damage = Formulas.Instance.HeroDamage(balls);
        }
        currentEnemy.UpdateDamage(damage);
    }

    /// <summary>
    /// Drop element 0 goes to Dna1 and element 1 to Dna2. KillEnemy takes the Dna2 amount before
    /// the Dna1 amount.
    /// </summary>
    void onEnemyDeath(int diffDamage)
    {
        if (m_currentEnemy >= enemiesPrefabs.Count)
            return;

        var retorno = Formulas.Instance.GetMobDrop(Manager.Instance.CurrentLevel.ID);
       
        if (Manager.Instance.isSideQuest)
        {
            SideQuestManager.Instance.progressEnemyDie++;
        }

        Manager.Instance.PlayerInformation.Dna1Collected += retorno[0].quantity;

        Manager.Instance.PlayerInformation.Dna2Collected += retorno[1].quantity;

        StartCoroutine(KillEnemy(diffDamage, retorno[1].quantity, retorno[0].quantity));
    }

    public IEnumerator KillEnemy(int diffDamage, int qtdDna2, int qtdDna1)
    {
        // Reward popups appear only for nonzero drops.
        if (qtdDna1 != 0)
        {
            GameObject prefab = NGUITools.AddChild(spawnDna1, dna1Pref);
            prefab.GetComponentInChildren<UILabel>().text = qtdDna1 + "";
        }
        if(qtdDna2 != 0)
        {
            GameObject prefab = NGUITools.AddChild(spawnDna2, dna2Pref);
            prefab.GetComponentInChildren<UILabel>().text = qtdDna2 + "";
        }

        // The entry is destroyed but stays in the list, so m_currentEnemy points at it until
        // OnStateAnimationComplete advances.
        Destroy(m_enemiesOnScene[m_currentEnemy]);
        m_gameSoundManager.PlayDefaultSound(GameSceneSounds.EnemyDying);
        yield return new WaitForSeconds(2);
        // Moving to the next enemy happens about three seconds after the kill: two seconds here
        // plus one from Invoke.
        Invoke("OnStateAnimationComplete", 1);
        m_objectiveManager.CompleteEnemyDestroy();
        StoryLineManager.Instance.ChangeState();
    }

    public void OnStateAnimationComplete()
    {
        m_currentEnemy++;
        // With every slot's enemy dead, a waiting enemy spawns now to become the current one.
        if (m_currentEnemy > m_enemiesOnScene.Count - 1 && m_enemiesLeftToSpawn > 0)
        {
            m_enemiesLeftToSpawn--;
            instantiateEnemy();
        }
        // If a current enemy exists, leftover damage is replayed on it. Otherwise, or with nothing
        // left over, the board moves to FallingBalls.
        if (m_currentEnemy <= m_enemiesOnScene.Count - 1)
        {
            Enemy newCurretEnemy = m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>();
            newCurretEnemy.lifeBar.SetActive(true);

            if (m_diffDamage > 0)
            {
                StartCoroutine(ReplayDamage(newCurretEnemy, m_diffDamage));
            }
            else
                BoardManager.instance.BoardState = BoardState.FallingBalls;
        }
        else
            BoardManager.instance.BoardState = BoardState.FallingBalls;

        // One more waiting enemy fills a free position a second later, keeping the positions
        // occupied while enemies remain.
        if (m_enemiesLeftToSpawn > 0)
        {
            m_enemiesLeftToSpawn--;
            Invoke("instantiateEnemy", 1.0f);
        }
    }

    IEnumerator ReplayDamage(Enemy current, int diff)
    {
        // Waiting a frame gives a just-spawned enemy time for Start to set CurrentLife from
        // totalLife.
        yield return null;
        // newDiff is read before the hit. diff 40 against life 30 kills and leaves 10; against
        // life 60 it leaves -20, which ends the chain. A kill re-enters onEnemyDeath inside
        // TakeDamage, and the field is updated afterwards.
        int newDiff = diff - current.CurrentLife;
        current.TakeDamage(m_diffDamage, onEnemyDeath);
        m_diffDamage = newDiff;
    }

    void instantiateEnemy()
    {
        GameObject prefab = enemiesPrefabs[m_enemyToInstantiate];
        Transform parent = enemyPositions[m_currentPosToInstantiate];
        GameObject spawnedEnemy = Instantiate(prefab, parent.position, Quaternion.identity) as GameObject;
        spawnedEnemy.name += m_enemyToInstantiate.ToString();
        spawnedEnemy.transform.parent = parent;
        spawnedEnemy.transform.Reset();
        Enemy enemy = spawnedEnemy.GetComponent<Enemy>();
        Enemy toCopy = prefab.GetComponent<Enemy>();
        
        // EnemyType and resistence are properties, which Unity does not serialize, so Instantiate
        // does not clone them and they are copied by hand.
        enemy.resistence = toCopy.resistence;
        enemy.EnemyType = toCopy.EnemyType;
        enemy.totalLife = toCopy.totalLife;
        enemy.lifeBar.SetActive(false);
        incrementCurrentPosition();
        m_enemiesOnScene.Add(spawnedEnemy);
    }

    public bool HasEnemeyAlive()
    {
        // Counts only spawned enemies; ones still waiting to spawn are not included.
        return (m_enemiesOnScene.Count > 0 && m_currentEnemy < m_enemiesOnScene.Count);
    }

    /// <summary>
    /// Each enemy resists a single ball type. Returns false when there is no current enemy.
    /// </summary>
    public bool HasResistence(Balls ball)
    {
        if (m_currentEnemy <= m_enemiesOnScene.Count - 1 && m_enemiesOnScene[m_currentEnemy] != null && m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>())
        {
            Enemy current = m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>();
            return current.resistence == ball;
        }
        return false;
    }

    public void ExecuteHitAnimation(int damage)
    {
        if (m_currentEnemy <= m_enemiesOnScene.Count - 1 && m_enemiesOnScene[m_currentEnemy] != null && m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>())
        {
            Enemy current = m_enemiesOnScene[m_currentEnemy].GetComponent<Enemy>();
            current.TakeDamage(damage, onEnemyDeath);
            current.ExecuteAnimation();
        }
    }

    void incrementCurrentPosition()
    {
        // Positions are used round-robin; with three positions the index goes 0, 1, 2, 0.
        if (m_currentPosToInstantiate >= enemyPositions.Count - 1)
        {
            m_currentPosToInstantiate = 0;
        }
        else
        {
            m_currentPosToInstantiate++;
        }

        m_enemyToInstantiate++;
    }

    public void StartGame(List<Transform> enemyPosition)
    {
        // InitializeStage spawns into enemyPositions, so a list given here only affects spawns
        // made after this call.
        enemyPositions = enemyPosition;
    }
}
