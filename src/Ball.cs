/// <summary>
/// A piece that is not a plain colour ball: the traps (tooth, living cauldron, mud) and the crystal and
/// key collectibles. It adds nothing; PieceBehaviour, BoardManager and Blocks only test for it.
/// </summary>
public class Ball : PieceBehaviour
{
}
