/// <summary>
/// Roster teams; HeroesByLevel matches HeroData.hero against one value.
/// </summary>
public enum Heroes
{
    none,
    talrodor,
    meninas,
    peladeiros,
    torcedores,
    animais
}
