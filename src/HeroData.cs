/// <summary>
/// A hero of the player's roster, saved inside PlayerData.
/// </summary>
public class HeroData
{
    public Heroes hero { get; set; }
    /// <summary>
    /// The first active hero of a ball colour is the one Hero and Formulas.HeroDamage use.
    /// </summary>
    public bool AtiveHero { get; set; }
    public int damage { get; set; }
    public float Exp { get; set; }
    /// <summary>
    /// Level starts at 1, since Formulas indexes damage values with level - 1.
    /// </summary>
    public int level { get; set; }
    public string name { get; set; }
    public TypeHeros TypeHero { get; set; }
    public bool purshased { get; set; }
    public EvolutionLevel Evolution { get; set; }
    public SpecialAbility specialType { get; set; }
    public HeroesName nameEnum { get; set; }
    public Balls ballType { get; set; }
    public int Position { get; set; }
    public string attackAudio { get; set; }
}
