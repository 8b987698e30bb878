using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveDataTests : Game
    {
        [Fact]
        public void AKeyedSaveReadsBackWhatWasWritten()
        {
            var data = new SaveData("TENXGAMEDATA");
            var shape = new ShapeInfo();
            shape.SetShapeInfo(new List<CellInfo> { new CellInfo(new Vector2(0, 1), 4) }, false, 2, 90);
            var molds = new List<List<CellMoldInfo>> { new List<CellMoldInfo> { new CellMoldInfo(true, new Vector2(0, 0), 3) } };
            data["tenx_current_score"] = 120;
            data["tenx_shape_three"] = shape;
            data["tenx_cellsmold"] = molds;
            data.Save();

            var read = SaveData.Load(Path.Combine(Application.persistentDataPath, "TENXGAMEDATA" + SaveData.extension));
            Assert.Equal(120, read.GetValue<int>("tenx_current_score"));
            var readShape = read.GetValue<ShapeInfo>("tenx_shape_three");
            Assert.Equal((2, 90, 4, new Vector2(0, 1)), (readShape.index, readShape.rotationAngle, readShape._cells[0].value, readShape._cells[0].position));
            var readMold = read.GetValue<List<List<CellMoldInfo>>>("tenx_cellsmold")[0][0];
            Assert.Equal((true, 3), (readMold.IsFilledByCell, readMold.value));
            Assert.Equal(0, read.GetValue<int>("missing"));
        }
    }
}
