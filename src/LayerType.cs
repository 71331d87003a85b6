/// <summary>
/// Kinds of layer that make up a level's board.
/// </summary>
public enum LayerType
{
    Limit,
    Board,
    Pieces,
    Barrier,
    Tutorial
}
