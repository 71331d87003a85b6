/*
 * Holds one level's rules, deserialized by JsonFx from the text asset Levels/<id>;
 * ObjectiveManager takes its Objectives and MaxMovementQtt, and LevelManager gives non-null
 * Enemies to the board.
 */
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

/// <summary>
/// A level definition, read from Resources/Levels/&lt;ID&gt;.json. Its map is Resources/Maps/&lt;ID&gt;.
/// </summary>
public class LevelInformation
{
    public int ID;
    public string Title;
    public int EnergyCost;
    public int MaxMovementQtt;
    public string IntroText;
    public List<Balls> ExcludedBalls;
    public List<Objective> Objectives;
    public List<BarrierInformation> Barriers;
    public List<EnemiesInformation> Enemies;

    public static LevelInformation Load(int id)
    {
        // A missing asset makes Resources.Load return null, so reading text throws.
        return JsonReader.Deserialize<LevelInformation>(Resources.Load<TextAsset>("Levels/" + id).text);
    }
}
