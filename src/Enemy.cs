/*
 * Holds one enemy's life, resistance and on-screen life display. DamageManager copies totalLife,
 * EnemyType and resistence in after spawning, and Start then fills current life. UpdateDamage
 * previews incoming damage, and TakeDamage applies it. A kill hands the overflow to the death
 * callback. A surviving hit on a selection's last ball may queue a trap based on enemy type and
 * sets the board to FallingBalls. Labels hide after a fixed delay.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public SpillType SpillPower { get; set; }

    public EnemyType EnemyType { get; set; }

    [Tooltip("Total life of this enemy")]
    public int totalLife;

    [Tooltip("Label component of life")]
    public TextMesh lifeLabel;
    private int m_currentLife;

    public Balls resistence
    {
        get { return m_resistence; }

        // Every assignment refreshes the shield visual when a shield is attached.
        set
        {
            m_resistence = value;
            UpdateShield();
        }
    }

    [Tooltip("Enemy animator controller")]
    public Animator anim;

    public GameObject lifeBar;
    public UnityEngine.UI.Image mask;

    [SerializeField]
    private MobShield m_shield;
    private Balls m_resistence;
    /// <summary>
    /// Hits counted toward the next trap; it advances only where SpawnTrap is evaluated.
    /// </summary>
    private int m_times;

    private void UpdateShield()
    {
        if(m_shield)
        {
            m_shield.UpdateShield();
        }
    }
    public int CurrentLife
    {
        get { return m_currentLife; }
    }

    void Start()
    {
        anim = transform.GetComponentInChildren<Animator>();
        m_currentLife = totalLife;
        lifeLabel.GetComponent<Renderer>().sortingLayerName = "TextMesh";
        lifeLabel.gameObject.SetActive(false);
        updateLifeLabel();
    }

    public void UpdateDamage(int damage)
    { 
        lifeLabel.gameObject.SetActive(true);
        // Preview only, since life is unchanged. Total 100, life 80 and damage 30 give fill 0.5
        // and the label "30/80".
        mask.fillAmount = (float)(CurrentLife - damage) / (float)this.totalLife;
        lifeLabel.text = damage + "/" + m_currentLife.ToString();
    }

    public void TakeDamage(int damage, System.Action<int> onDeath)
    {
        GameSoundManager.instance.PlayDefaultSound(GameSceneSounds.HitOnEnemy);
        var position = GameObject.Find("Main Camera").transform.position;
        anim.SetTrigger("hit");
        if (!lifeBar.activeSelf)
        {
            lifeBar.SetActive(true);
        }

        // On a kill life is at most damage, so diff is the overflow; life 30 and damage 45 pass 15
        // to onDeath.
        var diff = Mathf.Abs(m_currentLife - damage);
        m_currentLife -= damage;

        mask.fillAmount = (float)m_currentLife / this.totalLife;
        SelectPieces select;

        if (m_currentLife <= 0)
        {

            Instantiate(Resources.Load<GameObject>("Effects/monstroMorre"), new Vector3(this.transform.position.x, 3, position.z + 12), Quaternion.identity);

            // Life is clamped to 0 before the callback, so the label never shows a negative value.
            m_currentLife = 0;
            onDeath.Invoke(diff);
        }
        else
        {
            select = FindObjectOfType<SelectPieces>();
            // Traps and FallingBalls follow only the last ball of a selection; after a kill,
            // DamageManager sets the state instead.
            if (select.IsLastBall)
            {
                if (EnemyType == EnemyType.Lancador_calderao|| EnemyType == EnemyType.Aprisionardor_pecas)
                {
                    if (SpawnTrap())
                        BoardManager.instance.AddTrapsToQueue("Dente");
                }
                else if (EnemyType == EnemyType.Mestre_dos_Calderonhes)
                {
                    if(SpawnTrap())
                        BoardManager.instance.AddTrapsToQueue("CalderaoVivo");
                }
                else if (EnemyType == EnemyType.Lancador_Lama)
                {
                    // SpawnTrap runs first, so its counter moves even when checkContainsTrap is
                    // false.
                    if (SpawnTrap() && BoardManager.instance.checkContainsTrap())
                        BoardManager.instance.AddTrapsToQueue("Lama");
                }

                BoardManager.instance.BoardState = BoardState.FallingBalls;
            }
        }

        updateLifeLabel();
    }

    private bool SpawnTrap()
    {
        m_times++;
        // Chance rises with m_times: 15, 20, 40, then 100. Range(0, 100) yields 0 to 99 and the
        // test is <=, so 15 accepts 16 of 100 values. A success resets the count.
        if (m_times >= Controller.TRAPS_TIMES)
        {
            int percentage = 0;
            if (m_times == 1)
            {
                percentage = 15;
            }
            else if (m_times == 2)
            {
                percentage = 20;
            }
            else if (m_times == 3)
            {
                percentage = 40;
            }
            else
            {
                percentage = 100;
            }

            UnityEngine.Random.seed++;
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand <= percentage)
            {
                m_times = 0;
                return true;
            }
        }
        return false;
    }

    public void ExecuteAnimation()
    {
        anim.SetTrigger("hit");
    }

    void updateLifeLabel()
    {
        lifeLabel.text = m_currentLife.ToString();
        // HideLabels also resets the fill to the real life, clearing any preview.
        Invoke("HideLabels", Controller.MONSTERS_LIFE_LABEL_DURATION);
    }

    void HideLabels()
    {
        lifeLabel.gameObject.SetActive(false);
        mask.fillAmount = (float)CurrentLife / this.totalLife;
    }

    void deathBehaviour()
    {
        Destroy(this.gameObject);
    }

    public void HideDamage()
    {
        mask.fillAmount = (float)CurrentLife / this.totalLife;
        lifeLabel.gameObject.SetActive(false);
    }
}
