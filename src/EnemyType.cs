/// <summary>
/// An enemy's AI, set per enemy in EnemiesInformation.EnemyType; None is the default.
/// </summary>
public enum EnemyType
{
    None,
    Lancador_calderao,
    Aprisionardor_pecas,
    Mestre_dos_Calderonhes,
    Lancador_Lama
}
