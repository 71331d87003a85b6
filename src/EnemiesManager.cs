/*
 * At start, spawns copies of one enemy prefab into at most five spawn slots. Pressing the up arrow
 * fires animator triggers Layer1 to Layer5 in turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemiesManager : MonoBehaviour
{
    public List<GameObject> enemies;
    public List<GameObject> SpawnEnemies;
    public Animator anim;

    private int m_qtd;
    private int m_trigger;

    void Start()
    {
        m_trigger = 0;
        // With 15 requested, the else branch runs and fills the five slots.
        m_qtd = 15;
        InstanceEnemy(EnemyType.None, m_qtd);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // The increment comes before the trigger, so the triggers run Layer1 to Layer5, then
            // reset so the next press fires Layer1 again.
            m_trigger++;
            anim.SetTrigger("Layer" + m_trigger);
            if (m_trigger == 5)
                m_trigger = 0;
        }
    }
    void InstanceEnemy(EnemyType type, int qtd)
    {
        if (qtd <= 5)
        {
            for (int i = 0; i < qtd; i++)
            {
                // The numeric value of type indexes the enemies list, so the list order must
                // follow the enum.
                GameObject spawnEnemy = Instantiate(enemies[(int)type], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                spawnEnemy.transform.parent = SpawnEnemies[i].transform;
                resetTransform(spawnEnemy.transform);
            }
        }
        else
        {
            qtd -= 5;
            for (int i = 0; i < 5; i++)
            {
                GameObject spawnEnemy = Instantiate(enemies[(int)type], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                spawnEnemy.transform.parent = SpawnEnemies[i].transform;
                resetTransform(spawnEnemy.transform);
            }
        }

    }

    void resetTransform(Transform t)
    {
        t.localPosition = new Vector3(0, 0, 0);
        t.localScale = new Vector3(1, 1, 1);

    }
}
