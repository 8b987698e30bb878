/// <summary>
/// Kind of a main-game block, numbered as the block prefabs "Block (N)" are; TypeSingle is the
/// one-cell block, which is also the kind of every cell placed on the board.
/// </summary>
public enum BlockType
{
    TypeSingle,
    Type2_1,
    Type2_2,
    Type3_1,
    Type3_2,
    Type3_3,
    Type4_1,
    Type4_2,
    Type4_3,
    Type4_4,
    Type5_1,
    Type5_2,
    Type5_3
}
