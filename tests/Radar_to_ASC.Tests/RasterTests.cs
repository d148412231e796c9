/*
 * Checks three things about cRaster: a grid survives Save and Open, cells outside the bounds are
 * handled by the bounds rule, and WritePNG draws one pixel block per cell.
 */
using HCL;
using System.Drawing;
using System.IO;
using Xunit;

namespace Radar_to_ASC.Tests
{
    public class RasterTests
    {
        [Fact]
        public void SavedGridOpensWithSameHeaderAndRows()
        {
            string strPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".asc");
            cRaster raster = new cRaster(3, 2, 100.5, 200, 25, -9999);
            raster.SetValue(0, 0, 1.25);
            raster.SetValue(2, 1, 7);
            // F2 applies to every cell, noData included.
            raster.Save(strPath, "F2");

            cRaster opened = new cRaster();
            opened.Open(strPath);
            string[] strLines = File.ReadAllLines(strPath);
            File.Delete(strPath);

            // Index 6 is the top grid row after the six header lines: 1.25 followed by two
            // untouched noData cells.
            Assert.Equal("1.25 -9999.00 -9999.00", strLines[6]);
            Assert.Equal(new double[] { 3, 2, 100.5, 200, 25, -9999 }, new double[] { opened.NumCols, opened.NumRows, opened.XllCorner, opened.YllCorner, opened.CellSize, opened.NoDataValue });
            Assert.Equal(1.25, opened.GetValue(0, 0));
            Assert.Equal(7, opened.GetValue(2, 1));
            // A cell that was never set keeps the noData value the constructor filled in.
            Assert.Equal(-9999, opened.GetValue(1, 0));
        }

        [Fact]
        public void OutsideTheGridReadsNoDataAndIgnoresWrites()
        {
            cRaster raster = new cRaster(2, 2, 0, 0, 1, -9999);
            raster.SetValue(-1, 0, 5);
            raster.SetValue(2, 1, 5);

            Assert.Equal(-9999, raster.GetValue(-1, 0));
            Assert.Equal(-9999, raster.GetValue(0, 2));
            // (1, 1) stays noData, which shows the write at (2, 1) did not spill into another
            // cell.
            Assert.Equal(-9999, raster.GetValue(1, 1));
        }

        [Fact]
        public void PngHasModeColourForValueAndIsBlankForNoData()
        {
            string strPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            cRaster raster = new cRaster(2, 1, 0, 0, 1, -9999);
            raster.SetValue(0, 0, 12);
            // Scale 2 turns the 2 by 1 grid into a 4 by 2 image. Cell (0, 0) covers pixels x 0 to
            // 1, y 0 to 1, and cell (1, 0) covers x 2 to 3.
            raster.WritePNG(strPath, clsColor.SettingMode.RAIN, 2);

            using (Bitmap bmp = new Bitmap(strPath))
            {
                Assert.Equal(new Size(4, 2), bmp.Size);
                Assert.Equal(clsColor.GetColor(clsColor.SettingMode.RAIN, 12).ToArgb(), bmp.GetPixel(1, 1).ToArgb());
                // Cell (1, 0) holds noData, which WritePNG leaves transparent, so its alpha is 0.
                Assert.Equal(0, bmp.GetPixel(2, 0).A);
            }
            File.Delete(strPath);
        }
    }
}
