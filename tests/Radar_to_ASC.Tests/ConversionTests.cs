/*
 * Runs the CMORPH parser and Main on small generated radar files, then reads the resulting grids
 * with cRaster and checks single cells, images and projection files. In both formats the file's
 * first row ends up as the raster's bottom row. Composite values are stored in tenths, so 125
 * reads back as 12.5 and 3 as 0.3.
 */
using HCL;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Radar_to_ASC.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void CmorphBandsAreSplitWithRowsFlipped()
        {
            string strDir = TestFiles.NewFolder();
            string strPath = strDir + "/CMORPH_V1.0_ADJ_0.25deg-3HLY_2019100200";
            float[] fltValues = new float[8 * 480 * 1440];
            // Offset 2 * 480 * 1440 + 3 is band 2, file row 0, column 3; offset 2 * 480 * 1440 +
            // 479 * 1440 is band 2, file row 479, column 0.
            fltValues[2 * 480 * 1440 + 3] = 4.5f;
            fltValues[2 * 480 * 1440 + 479 * 1440] = 1.25f;
            byte[] bytes = new byte[fltValues.Length * 4];
            Buffer.BlockCopy(fltValues, 0, bytes, 0, bytes.Length);
            File.WriteAllBytes(strPath, bytes);

            // Main converts these files only before 2027-01-01, so the test calls the parser itself.
            new ClscompParser().Start3_From_CMORPH_V1_ADJ_025deg_3HLY(strPath);

            cRaster band2 = TestFiles.OpenAsc(strPath + "_2.asc");
            // Each band goes to a file named by its zero-based band index. File row 0 becomes
            // raster row 479, the bottom, so 4.5 appears at (3, 479) and 1.25 at (0, 0).
            Assert.Equal(4.5, band2.GetValue(3, 479));
            Assert.Equal(1.25, band2.GetValue(0, 0));
            Assert.Equal(0, TestFiles.OpenAsc(strPath + "_1.asc").GetValue(3, 479));
            Assert.Equal(Properties.Settings.Default.epsg4326, File.ReadAllText(strPath + "_7.prj"));
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void CompositeIsConvertedAfterTheTestBatch()
        {
            string strDir = TestFiles.NewFolder();
            Directory.CreateDirectory(strDir + "/altatia");
            byte[] bytes = new byte[1408 + 4];
            bytes[1408 + 2] = 20;
            File.WriteAllBytes(strDir + "/altatia/MGRF.bin", bytes);
            // Settings.Default is shared across tests, so each composite test sets the folder path
            // it needs.
            Properties.Settings.Default.ALTATIA_BIN_2020_path = strDir + "/altatia";

            string strGz = strDir + "/comp.gz";
            TestFiles.WriteComposite(strGz, 2, 2, 7, 125, 600, 3, 4);

            try
            {
                TestFiles.RunMain(strGz, strDir + "/out/comp.asc");

                string[] strBmps = Directory.GetFiles(Directory.GetDirectories(Path.GetFullPath("c:/tmp")).Single());
                Assert.Equal(73, strBmps.Length);
                using (Bitmap bmp = new Bitmap(strBmps.Single(s => s.EndsWith("MGRFband1.bmp"))))
                {
                    // The one byte set to 20 must appear in the RAIN colour for 20. A zero byte
                    // stays white, because 0 is below the RAIN table's first threshold of 0.1,
                    // which gives Color.Empty.
                    Assert.Equal(clsColor.GetColor(clsColor.SettingMode.RAIN, 20).ToArgb(), bmp.GetPixel(1, 0).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
                }
            }
            finally
            {
                // This sits in finally so the image folder is removed even when an assert fails;
                // the grid checks below need only strDir.
                Directory.Delete(Path.GetFullPath("c:"), true);
            }

            // The file's first row (125, 600) is the raster's bottom row; 60 is over the 50 mm limit.
            cRaster raster = TestFiles.OpenAsc(strDir + "/out/comp.asc");
            Assert.Equal(12.5, raster.GetValue(0, 1));
            Assert.Equal(6553.5, raster.GetValue(1, 1));
            Assert.Equal(0.3, raster.GetValue(0, 0));
            Assert.Equal(500, raster.CellSize);
            Assert.True(File.Exists(strDir + "/out/comp.asc.png"));
            Assert.Equal(Properties.Settings.Default.lmt_radar_projcs, File.ReadAllText(strDir + "/out/comp.prj"));
            // comp is the name DecompressGZ gives the output of comp.gz, so its absence shows the
            // decompressed file was deleted.
            Assert.False(File.Exists(strDir + "/comp"));
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void CompositeIsConvertedWithoutTestBatchFolderAndMissingOneWritesNothing()
        {
            string strDir = TestFiles.NewFolder();
            Properties.Settings.Default.ALTATIA_BIN_2020_path = strDir + "/no_such_folder";
            TestFiles.WriteComposite(strDir + "/comp.gz", 1, 1, 7, 125);

            TestFiles.RunMain(strDir + "/comp.gz", strDir + "/out/comp.asc");
            TestFiles.RunMain(strDir + "/missing.gz", strDir + "/out/missing.asc");

            Assert.Equal(12.5, TestFiles.OpenAsc(strDir + "/out/comp.asc").GetValue(0, 0));
            Assert.False(File.Exists(strDir + "/out/missing.asc"));
            // Environment.ExitCode is process-wide, so the failure code from the missing file is
            // reset to keep it out of later tests.
            Assert.Equal(1, Environment.ExitCode);
            Environment.ExitCode = 0;
            Directory.Delete(strDir, true);
        }
    }
}
