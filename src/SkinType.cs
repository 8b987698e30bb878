/// <summary>
/// Sprite sets of the blocks, in the order of SkinManager's theme numbers 1 to 4.
/// </summary>
public enum SkinType
{
    SkinA,
    SkinB,
    SkinD,
    SkinE
}
