/// <summary>
/// Names of the block sprite sets, in the order of SkinManager's theme numbers 1 to 4.
/// </summary>
public enum SkinName
{
    Wooden,
    Color,
    Engraving,
    Leather
}
