using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Cell layouts of the main-game blocks, in block units around the block's centre. listPos[N] is
/// the layout of prefab "Block (N)"; block_C_V is the block of C cells, variant V. A rotate list
/// holds a block's layout after each quarter turn to the left, in the order the taps give them.
/// </summary>
public class ListPosition
{
    // 0: one cell.
    static Vector2[] block_1 = { new Vector2(0, 0) };
    // 1: two cells side by side.
    static Vector2[] block_2_1 = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
    // 2: two cells on a diagonal.
    static Vector2[] block_2_2 = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };
    // 3: three in a line.
    static Vector2[] block_3_1 = { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0) };
    // 4: three in a corner.
    static Vector2[] block_3_2 = { new Vector2(-0.5f, 0.5f), new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f) };
    // 5: three on a diagonal.
    static Vector2[] block_3_3 = { new Vector2(-1, -1), new Vector2(0, 0), new Vector2(1, 1) };
    // 6: the 2 x 2 square, filled in reading order.
    static Vector2[] block_4_1 = { new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f) };
    // 7: four in a line.
    static Vector2[] block_4_2 = { new Vector2(-1.5f, 0), new Vector2(-0.5f, 0), new Vector2(0.5f, 0), new Vector2(1.5f, 0) };
    // 8: a T.
    static Vector2[] block_4_3 = { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, -1) };
    // 9: an L of four.
    static Vector2[] block_4_4 = { new Vector2(-0.5f, 1), new Vector2(-0.5f, 0), new Vector2(-0.5f, -1), new Vector2(0.5f, -1) };
    // 10: five in a line.
    static Vector2[] block_5_1 = { new Vector2(-2, 0), new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0) };
    // 11: a plus, the same after every turn.
    static Vector2[] block_5_2 = { new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, -1) };
    // 12: a large L of five.
    static Vector2[] block_5_3 = { new Vector2(-1, 1), new Vector2(-1, 0), new Vector2(-1, -1), new Vector2(0, -1), new Vector2(1, -1) };

    public static List<Vector2[]> listPos = new List<Vector2[]>
    {
        block_1, block_2_1, block_2_2, block_3_1, block_3_2, block_3_3, block_4_1,
        block_4_2, block_4_3, block_4_4, block_5_1, block_5_2, block_5_3
    };

    public static List<Vector2[]> block_2_1_list_rotate = Turns(block_2_1);
    public static List<Vector2[]> block_2_2_list_rotate = Turns(block_2_2);
    public static List<Vector2[]> block_3_1_list_rotate = Turns(block_3_1);
    public static List<Vector2[]> block_3_2_list_rotate = Turns(block_3_2);
    public static List<Vector2[]> block_3_3_list_rotate = Turns(block_3_3);
    public static List<Vector2[]> block_4_2_list_rotate = Turns(block_4_2);
    public static List<Vector2[]> block_4_3_list_rotate = Turns(block_4_3);
    public static List<Vector2[]> block_4_4_list_rotate = Turns(block_4_4);
    public static List<Vector2[]> block_5_1_list_rotate = Turns(block_5_1);
    public static List<Vector2[]> block_5_3_list_rotate = Turns(block_5_3);

    /// <summary>
    /// The layout and its three quarter turns to the left: (x, y) becomes (-y, x), as the block's
    /// cells move when the block turns 90 degrees.
    /// </summary>
    static List<Vector2[]> Turns(Vector2[] layout)
    {
        List<Vector2[]> list = new List<Vector2[]> { layout };
        for (int i = 1; i < 4; i++)
        {
            list.Add(list[i - 1].Select(p => new Vector2(-p.y, p.x)).ToArray());
        }
        return list;
    }

    /// <summary>
    /// The layout after current in the list, wrapping from the last to the first; a layout not in
    /// the list gives the first.
    /// </summary>
    public static Vector2[] GetNextElementInList(List<Vector2[]> list, Vector2[] current)
    {
        int index = list.FindIndex(item => item.SequenceEqual(current));
        return list[(index + 1) % list.Count];
    }
}
