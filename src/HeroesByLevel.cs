using UnityEngine;
using System.Linq;

/// <summary>
/// Sits on a hero of the game scene and tells whether the player's roster has that team's hero active.
/// </summary>
public class HeroesByLevel : MonoBehaviour
{
    public Heroes hero;

    public bool ActiveHero
    {
        get { return Manager.Instance.PlayerInformation.Heros.Any(x => x.hero == hero && x.AtiveHero); }
    }
}
