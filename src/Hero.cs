using UnityEngine;
using System.Linq;

/// <summary>
/// A hero on the battle field, one per ball colour. The chain of its colour flies to it, and each own
/// colour ball it receives fills its special; a full special drops a special piece of its colour on the
/// board in the turn's Specials step.
/// </summary>
public class Hero : MonoBehaviour
{
    public Balls ballType;
    [Tooltip("Only in-game heroes take chains")]
    public bool InGameHero;
    [Tooltip("Where the special pieces of this hero's colour appear")]
    public Transform specialPosition;
    [Tooltip("Shown while the chain being dragged would fill the special")]
    public GameObject specialIndicator;

    [SerializeField]
    private int m_specialCharge = 10;
    private int m_special;
    private Animator m_animator;

    /// <summary>
    /// The player's active hero of this colour, or null when the roster has none active.
    /// </summary>
    public HeroData Data
    {
        get { return Manager.Instance.PlayerInformation.Heros.FirstOrDefault(x => x.ballType == ballType && x.AtiveHero); }
    }

    public int level
    {
        get { return Data != null ? Data.level : 1; }
    }

    public TypeHeros type
    {
        get { return Data != null ? Data.TypeHero : TypeHeros.None; }
    }

    public SpecialAbility specialType
    {
        get { return Data != null ? Data.specialType : SpecialAbility.Horizontal; }
    }

    void Awake()
    {
        m_animator = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Called for each ball sent to this hero: 1 for its own colour, 0 for any other. The special piece
    /// is the Game/Pieces prefab whose lower-case name contains "special_&lt;specialtype&gt;_&lt;colour&gt;".
    /// </summary>
    public void SetSpecial(int value)
    {
        m_special += value;
        if (m_special < m_specialCharge)
            return;

        m_special = 0;
        HideSpecialIndicator();
        // The prefabs spell the Pedaleiros colour "peladeiros", as BoardManager's random ball does.
        string colour = ballType == Balls.Pedaleiros ? "peladeiros" : ballType.ToString();
        BoardManager.instance.AddSpecialToQueue(("special_" + specialType + "_" + colour).ToLower());
        GameSoundManager.instance.PlaySpecialHeroSound(this);
    }

    /// <summary>
    /// selectedCount is the length of the chain being dragged.
    /// </summary>
    public void UpdateSpecial(int selectedCount)
    {
        specialIndicator.SetActive(m_special + selectedCount >= m_specialCharge);
    }

    public void HideSpecialIndicator()
    {
        specialIndicator.SetActive(false);
    }

    /// <summary>
    /// The animator has one trigger per HeroesAnimation name.
    /// </summary>
    public void ExecuteAnimation(HeroesAnimation animation)
    {
        m_animator.SetTrigger(animation.ToString());
    }
}
