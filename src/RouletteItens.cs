/// <summary>
/// Prizes the roulette can give, with None for no prize.
/// </summary>
public enum RouletteItens
{
    None,
    FullEnergy,
    Silver,
    Gold,
    Crystal,
    Key,
    EnergyMaxMore
}
