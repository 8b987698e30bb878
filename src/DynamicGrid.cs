using UnityEngine;

/// <summary>
/// Builds a rows by cols board of cell molds once in Awake, centred on this object's position with
/// a spacing of one world unit.
/// </summary>
public class DynamicGrid : MonoBehaviour
{
    public static DynamicGrid instance;
    [SerializeField] public int rows;
    [SerializeField] public int cols;
    [SerializeField] public Vector2 gridSize;
    [SerializeField] public Vector2 gridOffset;
    [SerializeField] public Sprite cellSprite;
    public Vector2 cellSize;
    public Vector2 cellScale;

    private void Awake()
    {
        instance = this;
        InitCells();
    }

    private void Start()
    {

    }

    private void InitCells()
    {
        //Tạo ra vùng lõm
        GameObject goCellMold = new GameObject();
        goCellMold.AddComponent<SpriteRenderer>().sprite = cellSprite;
        goCellMold.AddComponent<CellMold>().value = 0;

        //Tránh trường hợp cellSprite có kích thước quá lớn lay hoay tính toán để đặt kích thước cho chính xác
        cellSize = cellSprite.bounds.size * 1.05f;
        Vector2 newCellSize = new Vector2(gridSize.x / cols, gridSize.y / rows);
        //tỉ lệ giữa kích thước mới / kích thước cũ
        cellScale.x = newCellSize.x / cellSize.x;
        cellScale.y = newCellSize.y / cellSize.y;

        //Sau khi tính toán xong tỉ lệ, cho kích thước của cell = kích thước mới
        cellSize = newCellSize;
        //Lấy tỉ lệ gán vào cellmold
        goCellMold.transform.localScale = new Vector2(cellScale.x, cellScale.y);

        // Căn giữa bàn cờ --> tính xem bắt đầu từ ô nào, căn chỉ hết 1 nửa
        gridOffset.x = -(gridSize.x / 2) + cellSize.x / 2;
        gridOffset.y = -(gridSize.y / 2) + cellSize.y / 2;

        // This overwrites the offset computed above, so cells sit one unit apart whatever gridSize
        // is; for example, cols 7 gives an x offset of -3.
        gridOffset.x = -((cols - 1) * 1f / 2);
        gridOffset.y = -((rows - 1) * 1f / 2);

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                //Căn vị trí x,y theo offset
                Vector2 cellPosition = new Vector2((j + gridOffset.x) * 1f + transform.position.x, (rows - 1 - i + gridOffset.y) * 1f + transform.position.y);
                var cellIns = Instantiate(goCellMold, cellPosition, Quaternion.identity);
                cellIns.name = "cellmold_" + i + "_" + j;
                cellIns.transform.parent = transform;

            }
        }
        // The template was only used for cloning, so it is destroyed after all copies exist.
        Destroy(goCellMold);

    }
}
