/// <summary>
/// Sprite states of collectible crystals and keys, plain or in bubbles.
/// </summary>
public enum SelectedCollectibleSprite
{
    CrystalSelected,
    KeySelected,
    CrystalBubbleSelected,
    KeyBubbleSelected,
    CrystalBubble3,
    CrystalBubble2,
    KeyBubble3,
    KeyBubble2
}
