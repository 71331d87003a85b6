using System.Collections.Generic;
using System.Linq;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

/// <summary>
/// Damage, drops, score and combo rules. Damage values and evolution prices are read from
/// Resources/Settings, one entry per hero level starting at level 1.
/// </summary>
public class Formulas
{
    static Formulas _instance;
    public static Formulas Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Formulas();
            return _instance;
        }
    }

    private List<int> m_evolutionPrices;
    private List<int> m_damageValues;
    private float m_roundScore;

    public float SumScore { get; private set; }

    public void DeserializeEvolutionPrices()
    {
        m_evolutionPrices = JsonReader.Deserialize<List<int>>(Resources.Load<TextAsset>("Settings/EvolutionPrices").text);
    }

    public void deserializeDamageValues()
    {
        m_damageValues = JsonReader.Deserialize<List<int>>(Resources.Load<TextAsset>("Settings/DamageValues").text);
    }

    /// <summary>
    /// Each ball deals the damage of the level of the first active hero of its colour, or of
    /// level 1 when no such hero is active.
    /// </summary>
    public int HeroDamage(List<Balls> balls)
    {
        int damage = 0;
        foreach (Balls ball in balls)
        {
            HeroData hero = Manager.Instance.PlayerInformation.Heros.FirstOrDefault(x => x.ballType == ball && x.AtiveHero);
            damage += m_damageValues[hero == null ? 0 : hero.level - 1];
        }
        return damage;
    }

    /// <summary>
    /// Entry 0 is the Dna1 drop and entry 1 the Dna2 drop; both grow with the level's stage.
    /// </summary>
    public List<MobDrop> GetMobDrop(int levelId)
    {
        int stage = (int)Manager.Instance.GetStageById(levelId);
        return new List<MobDrop> { new MobDrop { quantity = stage + 1 }, new MobDrop { quantity = stage } };
    }

    /// <summary>
    /// A chain scores its length times its damage times its combo modifier, doubled with a bomb.
    /// </summary>
    public void RoundScore(int pieceCount, int damage, bool hasBomb)
    {
        m_roundScore += pieceCount * damage * GetComboModifier(pieceCount) * (hasBomb ? 2 : 1);
    }

    /// <summary>
    /// The round scores plus the same share of them as the share of moves left.
    /// </summary>
    public float TotalScore(int leftMoves, int totalMoves)
    {
        SumScore = m_roundScore;
        if (totalMoves > 0)
            SumScore += m_roundScore * leftMoves / totalMoves;
        return SumScore;
    }

    public void ResetTotalScore()
    {
        m_roundScore = 0;
        SumScore = 0;
    }

    public float GetComboModifier(int selectedCount)
    {
        return Controller.BALL_MODIFIERS[GetCombo(selectedCount)];
    }

    /// <summary>
    /// Chains of 5, 7 and 10 pieces reach the simple, good and great tiers.
    /// </summary>
    public BallModifiers GetCombo(int numPieces)
    {
        if (numPieces >= 10)
            return BallModifiers.great;
        if (numPieces >= 7)
            return BallModifiers.good;
        if (numPieces >= 5)
            return BallModifiers.simple;
        return BallModifiers.none;
    }
}
