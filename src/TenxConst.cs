/// <summary>
/// Game-wide tuning values: board spacing, scoring and effect timings, and the kinds of bonus
/// notification the board can show.
/// </summary>
public class TenxConst
{
    /// <summary>
    /// World distance between two neighbouring cells on the board.
    /// </summary>
    public static float cellDistanceOnBoard = 1f;
    public static int scorePerCell = 10;
    /// <summary>
    /// Base of the combo-streak and multi-line rewards, multiplied by the sum 1..n of the streak.
    /// </summary>
    public static int bonusScore = 10;
    public static int clearAll = 100;
    public static float lightLineDuration = 0.3f;

    public enum NotificationType
    {
        MultipleLine,
        ComboStreak,
        ClearAll,
        MultipleLineWithClearAll,
        ComboStreakWithClearAll,
        MultiLineComboStreakWithClearAll,
        MultiLineWithComboStreak
    }
}
