/// <summary>
/// Worlds of the map that levels belong to.
/// </summary>
public enum Stages
{
    Bairro,
    Praia,
    Agua,
    Espaco,
    Pre_Historia
}
