/// <summary>
/// Hero.ExecuteAnimation sets the animator trigger with each value's name.
/// </summary>
public enum HeroesAnimation
{
    Preparation,
    Attack,
    Cancel
}
