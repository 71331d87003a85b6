using UnityEngine;

/// <summary>
/// One level objective. Progress can pass the target, so it is complete once it reaches it.
/// </summary>
public class Objective
{
    public ObjectiveType objectiveType;
    public Balls ballType;
    public DestructibleType destructibleType;
    public int neededProgress;
    public int currentProgress;

    public bool IsComplete
    {
        get { return currentProgress >= neededProgress; }
    }

    /// <summary>
    /// Art is not part of the level data: it is loaded by ball type, or by objective type when no
    /// balls are collected.
    /// </summary>
    public Sprite Image
    {
        get { return Resources.Load<Sprite>("Objectives/" + (objectiveType == ObjectiveType.CollectBalls ? ballType.ToString() : objectiveType.ToString())); }
    }
}
