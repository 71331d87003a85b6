/*
 * Player save model: heroes and the active hero, stage progress, the current hero per group,
 * currencies, energy, collection totals and the Facebook token. StageData entries pair a stage ID
 * with its status.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class PlayerData
{
    public List<HeroData> Heros { get; set; }

    public HeroData activeHero { get; set; }

    public List<StageData> StageData { get; set; }
    //hero
    public TypeHeros CurrentTalrodor { get; set; }
    public TypeHeros CurrentFans { get; set; }
    public TypeHeros CurrentMeninas { get; set; }
    public TypeHeros CurrentPeladeiros { get; set; }
    public TypeHeros CurrentAnimais { get; set; }

    //currency
    public int Shoes { get; set; }
    public int Keys { get; set; }
    public int Dna1 { get; set; }
    public int Dna2 { get; set; }
    //energy
    public int CurrentEnergy { get; set; }
    public int MaxEnergy { get; set; }

    //store last

    public int ShoesCollected { get; set; }
    public int KeysCollected { get; set; }
    public int Dna1Collected { get; set; }
    public int Dna2Collected { get; set; }


    public string AccessTokenFecebook { get; set; }
    public int FurtherLevelReached { 
        get
        { 
            // get first non active or inactive level
            var result = this.StageData.Count(o => o.Status == StageStatus.owned && o.ID > 0) + 1;
            return result <= Controller.MAX_STAGE ? result : Controller.MAX_STAGE ;
        }     
    }
}


public class StageData
{
    public int ID { get; set; }
    public StageStatus Status { get; set; }
}
