using System.Collections.Generic;

/// <summary>
/// Tunable game settings, read from Resources/Settings/GameConfiguration.json. Percentages are
/// 0 to 100 and times are in minutes.
/// </summary>
public class GameConfiguration
{
    public float CRYSTAL_BALL_DROPS;
    public int DEFAULT_BALL_DROP;
    public float ENERGY_PRICE;
    public float MAX_ENERGY_PRICE;
    public int MAX_ENERGY_INCREMENT;
    public int EXTRA_MOVES;
    public int EXTRA_MOVES_ADS;
    public int EXTRA_MOVES_COST;
    public int TOTAL_ADS_PER_LEVEL;
    public List<int> GIVE_LEVEL_REWARD;
    public float STARTPACK_PROMOTION_TIME;
    public float STARTPACK_WEEK_TIME;
    public float TIME_MORE_ENERGY;
}
