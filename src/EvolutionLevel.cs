/// <summary>
/// Evolution levels; Primeira is the only member, so every value defaults to it.
/// </summary>
public enum EvolutionLevel
{
    Primeira
}
