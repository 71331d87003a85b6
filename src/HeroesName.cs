/// <summary>
/// Named heroes of the roster, kept per hero in HeroData.nameEnum.
/// </summary>
public enum HeroesName
{
    Coelho,
    Peixe,
    Pinguim,
    Erika,
    Ivana,
    Malu,
    TalrodorFantasia,
    TalrodorPro,
    TalrodorPraia,
    BetoParedao,
    Faisca,
    Plic,
    TorcedorAustraliano,
    TorcedorMexicano,
    TorcedorSuico
}
