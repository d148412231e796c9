/*
 * Runs Main with the updown, jeju, fdir, pointcsv, compimg and lens commands on small generated
 * inputs, then checks single values in the outputs. Elevation, flow direction, slope and land
 * cover are simple functions of column and row, so the expected averages, counts and coordinates
 * can be worked out by hand. The fdir test writes its point list outside the temporary folder and
 * removes it in a finally block.
 */
using HCL;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Radar_to_ASC.Tests
{
    public class StartTests
    {
        [Fact]
        public void UpdownAveragesSlopeDownstreamInsideTheTileAndRunsAgain()
        {
            string strDir = TestFiles.NewFolder();
            // Columns from 1120 and rows from 80 lie in the analysed window; rows 80 to 87 form one 1 km tile.
            TestFiles.WriteAsc(strDir + "/dem.asc", 1124, 84, 730000, 2139500, 125, (c, r) => 200 - r);
            // (1122, 82) and (1123, 82) flow into each other.
            TestFiles.WriteAsc(strDir + "/fd.asc", 1124, 84, 730000, 2139500, 125, (c, r) => r == 82 && c == 1122 ? 1 : r == 82 && c == 1123 ? 5 : 7);
            TestFiles.WriteAsc(strDir + "/slope.asc", 1124, 84, 730000, 2139500, 125, (c, r) => r);
            TestFiles.WriteAsc(strDir + "/lc.asc", 1124, 84, 730000, 2139500, 125, (c, r) => c % 2 == 0 ? 300 : 500);
            File.WriteAllText(strDir + "/dem.prj", "PROJCS");

            TestFiles.RunMain("updown", strDir + "/dem.asc", strDir + "/fd.asc", strDir + "/slope.asc", strDir + "/lc.asc", "8", "300,400", "500", "1");
            // The second identical run shows the command still completes when its out folder and
            // files already exist.
            TestFiles.RunMain("updown", strDir + "/dem.asc", strDir + "/fd.asc", strDir + "/slope.asc", strDir + "/lc.asc", "8", "300,400", "500", "1");

            // The lowest cell of each 2x2 block flows south through rows 81 to 83, the grid's last
            // row; from (1122, 81) the walk ends in the loop after rows 81, 82 and 82.
            cRaster slope = TestFiles.OpenAsc(strDir + "/out/DownAvgSlope.asc");
            // Slope equals the row, so the walk through rows 81, 82 and 83 averages (81 + 82 + 83)
            // / 3 = 82.
            Assert.Equal(82, slope.GetValue(1120, 81));
            // (81 + 82 + 82) / 3 = 81.666..., which the grid holds to five decimals.
            Assert.Equal(81.66667, slope.GetValue(1122, 81));
            // Row 80 lies above row 81 in its 2x2 block, so it is not the block's lowest cell and
            // gets noData.
            Assert.Equal(-9999, slope.GetValue(1120, 80));
            Assert.Equal(4, File.ReadAllLines(strDir + "/out/grid125raw.csv").Length);
            Assert.True(File.Exists(strDir + "/out/LC1.prj"));
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void JejuCountsUpstreamLandCoverAndDownstreamSlope()
        {
            string strDir = TestFiles.NewFolder();
            TestFiles.WriteAsc(strDir + "/dem.asc", 117, 192, 902750, 1485750, 100, (c, r) => 100 + r);
            // (60, 100) and (61, 100) flow into each other.
            TestFiles.WriteAsc(strDir + "/fd.asc", 117, 192, 902750, 1485750, 100, (c, r) => r == 100 && c == 60 ? 1 : r == 100 && c == 61 ? 5 : 3);
            TestFiles.WriteAsc(strDir + "/slope.asc", 117, 192, 902750, 1485750, 100, (c, r) => r);
            TestFiles.WriteAsc(strDir + "/lc.asc", 117, 192, 902750, 1485750, 100, (c, r) => c % 2 == 0 ? 300 : 500);
            File.WriteAllText(strDir + "/dem.prj", "PROJCS");

            TestFiles.RunMain("jeju", strDir + "/dem.asc", strDir + "/fd.asc", strDir + "/slope.asc", strDir + "/lc.asc", "2", "300,400", "500");

            // Exactly one folder whose name starts with out must exist, or Single throws. Slope
            // equals the row: (100 + 99 + 98) / 3 = 99 at (50, 100), and (101 + 100 + 100) / 3 =
            // 100.33333 at (60, 101).
            string strOut = Directory.GetDirectories(strDir, "out*").Single();
            // Downstream (north) within radius 2: rows 100, 99 and 98. Upstream (higher, south):
            // the focus cell, the three cells of row 101 and (50, 102); three of them are in column 50.
            Assert.Equal(99, TestFiles.OpenAsc(strOut + "/DownAvgSlope.asc").GetValue(50, 100));
            // From (60, 101) the walk ends in the loop after rows 101, 100 and 100.
            Assert.Equal(100.33333, TestFiles.OpenAsc(strOut + "/DownAvgSlope.asc").GetValue(60, 101));
            // Land cover is 300 in even columns and 500 in odd ones. The three upstream cells in
            // column 50 fall in the 300,400 list counted by LC1, and the two in columns 49 and 51
            // fall in the 500 list counted by LC2.
            Assert.Equal(3, TestFiles.OpenAsc(strOut + "/LC1.asc").GetValue(50, 100));
            Assert.Equal(2, TestFiles.OpenAsc(strOut + "/LC2.asc").GetValue(50, 100));
            Assert.Equal(-9999, TestFiles.OpenAsc(strOut + "/LC1.asc").GetValue(33, 100));
            // After its leading id, the raw csv line repeats the counts 3 and 2 and the slope 99.
            Assert.Contains(File.ReadLines(strOut + "/jeju_100raw.csv"), strLine => strLine.StartsWith("092051,3,2,99,092051$093051$"));
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void FdirListsUpstreamAndMarksCellsWithoutDownstream()
        {
            string strDir = TestFiles.NewFolder();
            // Row 10: columns 9 and 10 flow east, column 11 has no direction (9). Row 5: columns 18
            // and 19 flow east, off the grid. Row 12: columns 3 and 4 flow into each other.
            TestFiles.WriteAsc(strDir + "/fd.asc", 20, 15, 730000, 2146250, 250, (c, r) => r == 10 && (c == 9 || c == 10) ? 1 : r == 10 && c == 11 ? 9 : r == 5 && c >= 18 ? 1 : r == 12 && c == 3 ? 1 : r == 12 && c == 4 ? 5 : 0);
            string strInside = Path.GetFullPath("E:/tmp/floodindex2021/korea_5179_fd_20211013/inside1km_v20211022.csv");
            Directory.CreateDirectory(Path.GetDirectoryName(strInside));
            // Each line holds x, y, an id and a fourth field. For ID9, x = 730000 + 9 * 250 + 125
            // = 732375 and y = 2146250 + 15 * 250 - 10 * 250 - 125 = 2147375, the centre of cell
            // (9, 10).
            File.WriteAllText(strInside, "732375,2147375,ID9,220106\n732625,2147375,ID10,220106\n732875,2147375,ID11,220106\n"
                + "734625,2148625,ID18,220106\n734875,2148625,ID19,220106\n730875,2146875,ID3,220106\n731125,2146875,ID4,220106\n");

            TextWriter twConsole = Console.Out;
            // Console output from the run is discarded. The finally block restores the writer and
            // deletes the point-list tree even if Main throws.
            Console.SetOut(TextWriter.Null);
            try
            {
                TestFiles.RunMain("fdir", strDir + "/fd.asc", strDir + "/fac.asc");
            }
            finally
            {
                Console.SetOut(twConsole);
                Directory.Delete(Path.GetFullPath("E:"), true);
            }

            // Columns 9 and 10 of row 10 flow east into column 11, so ID11 lists both as upstream;
            // in the row 12 loop, ID3 lists itself and ID4.
            Assert.Contains("ID11:ID9,ID10", File.ReadAllLines(strDir + "/out/flow_full_list.csv"));
            Assert.Contains("ID3:ID3,ID4", File.ReadAllLines(strDir + "/out/flow_full_list.csv"));
            string[] strRows = File.ReadAllLines(strDir + "/out/flow_out.csv");
            Assert.Equal(8, strRows.Length);
            // ID19 flows east off the grid and ID11 has direction 9, so both carry -99 as their
            // downstream id and ID11 has an empty arrow field. ID10 sits between ID9 upstream and
            // ID11 downstream.
            Assert.Equal("point(734875 2148625),2795,0020,ID19,1,0,0,0,ID18,-99,→,1,1", strRows[2]);
            Assert.Equal("point(732625 2147375),2790,0011,ID10,0,0,0,0,ID9,ID11,→,1,1", strRows[4]);
            Assert.Equal("point(732875 2147375),2790,0012,ID11,1,0,0,0,ID10,-99,,9,1", strRows[5]);
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void PointcsvWritesEveryCellAndOnePer4x4Block()
        {
            string strDir = TestFiles.NewFolder();
            Directory.CreateDirectory(strDir + "/out");
            // The direction is the same everywhere, so only cell positions matter. The top edge is
            // 2148500 + 6 * 250 = 2150000.
            TestFiles.WriteAsc(strDir + "/fd.asc", 9, 6, 730000, 2148500, 250, (c, r) => 1);

            TestFiles.RunMain("pointcsv", strDir + "/fd.asc");

            string[] str250 = File.ReadAllLines(strDir + "/out/250point.csv");
            string[] str1000 = File.ReadAllLines(strDir + "/out/1000.csv");
            // One leading line plus 54 cells; cell (0, 0) is centred at 730125, 2149875.
            Assert.Equal(1 + 9 * 6, str250.Length);
            Assert.Equal("28000001,730125,2149875", str250[1]);
            // For the last cell, (8, 5): x = 730000 + 8 * 250 + 125 = 732125 and y = 2150000 - 5 *
            // 250 - 125 = 2148625.
            Assert.Equal("27950009,732125,2148625", str250[54]);
            // Only the top-left cell of each 4x4 block is kept: columns 0, 4 and 8 in rows 0 and
            // 4, including the partial blocks at the right and bottom.
            Assert.Equal(new[] { "28000001,730125,2149875", "28000005,731125,2149875", "28000009,732125,2149875", "27960001,730125,2148875", "27960005,731125,2148875", "27960009,732125,2148875" }, str1000.Skip(1));
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void CompimgWritesPreviewIntoImgFolderAfterRdr()
        {
            string strDir = TestFiles.NewFolder();
            Directory.CreateDirectory(strDir + "/RDR");
            string strGz = strDir + "/RDR/HW08031_201910021300.bin.gz";
            // 0, 30, 7 form the file's first row, and 1, 2, 600 form its second.
            TestFiles.WriteComposite(strGz, 3, 2, 8, 0, 30, 7, 1, 2, 600);

            TestFiles.RunMain("compimg", strGz);

            // The file's first row is the image's bottom row.
            using (Bitmap bmp = new Bitmap(strDir + "/RDR/Img/HW08031_201910021300.bin.png"))
            {
                Assert.Equal(new Size(3, 2), bmp.Size);
                // Pixel (1, 1) takes 30, stored in tenths as 3. Pixel (2, 0) takes 600, that is
                // 60, which is above KikaRAIN's top threshold of 50.
                Assert.Equal(clsColor.GetColor(clsColor.SettingMode.KikaRAIN_MODE, 3).ToArgb(), bmp.GetPixel(1, 1).ToArgb());
                Assert.Equal(clsColor.GetColor(clsColor.SettingMode.KikaRAIN_MODE, 60).ToArgb(), bmp.GetPixel(2, 0).ToArgb());
            }
            // The decompressed .bin next to the .gz is removed after use, and a missing input
            // leaves no image.
            Assert.False(File.Exists(strDir + "/RDR/HW08031_201910021300.bin"));

            TestFiles.RunMain("compimg", strDir + "/RDR/HW08031_missing.bin.gz");
            Assert.False(File.Exists(strDir + "/RDR/Img/HW08031_missing.bin.png"));
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void LensKeepsFileRowsAsRasterRows()
        {
            string strDir = TestFiles.NewFolder();
            float[] fltValues = new float[304 * 348];
            fltValues[1] = 3.5f;
            // Floats are in file order: index 1 is row 0, column 1, and index 304 * 2 + 5 is row
            // 2, column 5.
            fltValues[304 * 2 + 5] = 1.25f;
            byte[] bytes = new byte[fltValues.Length * 4];
            Buffer.BlockCopy(fltValues, 0, bytes, 0, bytes.Length);
            File.WriteAllBytes(strDir + "/lens.dat", bytes);

            TestFiles.RunMain("lens", strDir + "/lens.dat", strDir + "/lens.asc");

            string[] strLines = File.ReadAllLines(strDir + "/lens.asc");
            Assert.Equal(6 + 348, strLines.Length);
            Assert.StartsWith("0.00 3.50 0.00", strLines[6]);
            // strLines[8] is file row 2, so rows keep their file order, unlike the composite and
            // CMORPH grids; values print with two decimals.
            Assert.StartsWith("0.00 0.00 0.00 0.00 0.00 1.25 0.00", strLines[8]);

            TestFiles.RunMain("lens", strDir + "/missing.dat", strDir + "/missing.asc");
            Assert.False(File.Exists(strDir + "/missing.asc"));
            // The failure sets the process-wide exit code, which is reset so it does not carry
            // into other tests.
            Assert.Equal(1, Environment.ExitCode);
            Environment.ExitCode = 0;
            Directory.Delete(strDir, true);
        }
    }
}
