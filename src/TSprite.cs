/// <summary>
/// The sprite lookups SpriteManager keeps: interface art, card art and global (web loaded) art.
/// </summary>
public enum TSprite
{
    UI,
    Card,
    Global
}
