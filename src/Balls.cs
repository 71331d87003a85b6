/// <summary>
/// Piece kinds, also used as the colour an enemy resists (EnemiesInformation.Imunity); None is the
/// zero default.
/// </summary>
public enum Balls
{
    None,
    Talrodor,
    Animais,
    Meninas,
    Torcedores,
    Pedaleiros,
    Conversor,
    Crystal,
    Key,
    Dynamite,
    Lama,
    LivingCaldron,
    Tooth
}
