using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Radar_to_ASC.Tests
{
    /// <summary>
    /// Runs Program.Main as the command line does, and writes the small inputs the tests need.
    /// </summary>
    static class TestFiles
    {
        public static void RunMain(params string[] args)
        {
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        public static string NewFolder()
        {
            string strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strDir);
            return strDir;
        }

        public static void WriteAsc(string strPath, int intCols, int intRows, double dblXll, double dblYll, double dblCell, Func<int, int, double> value)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("ncols {0}\nnrows {1}\nxllcorner {2}\nyllcorner {3}\ncellsize {4}\nNODATA_value -9999\n", intCols, intRows, dblXll, dblYll, dblCell);
            for (int intR = 0; intR < intRows; intR++)
                sb.AppendLine(string.Join(" ", Enumerable.Range(0, intCols).Select(intC => value(intC, intR))));
            File.WriteAllText(strPath, sb.ToString());
        }

        /// <summary>
        /// A gzipped composite: columns and rows as ints, intFloats floats of which the last is the
        /// cell size in km (0.5), then the ushort values row by row from the top.
        /// </summary>
        public static void WriteComposite(string strGz, int intCols, int intRows, int intFloats, params ushort[] usValues)
        {
            using (BinaryWriter bw = new BinaryWriter(new GZipStream(File.Create(strGz), CompressionMode.Compress)))
            {
                bw.Write(intCols);
                bw.Write(intRows);
                for (int i = 1; i <= intFloats; i++)
                    bw.Write(i == intFloats ? 0.5f : 1f);
                foreach (ushort usValue in usValues)
                    bw.Write(usValue);
            }
        }

        public static HCL.cRaster OpenAsc(string strPath)
        {
            HCL.cRaster raster = new HCL.cRaster();
            raster.Open(strPath);
            return raster;
        }
    }
}
