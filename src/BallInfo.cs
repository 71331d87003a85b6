/*
 * Serializable pairing of a ball type with its selected and unselected sprites.
 */
using System;
using UnityEngine;

[Serializable]
public class BallInfo
{
    public Sprite selectedSprite;
    public Sprite unSelectedSprite;
    public Balls type;
}
