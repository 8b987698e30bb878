/// <summary>
/// Sizes a tutorial shape takes: resting in its mold, dragged, and over the magic hat.
/// </summary>
public enum ShapeScale
{
    Initial,
    Drag,
    MagicHat
}
