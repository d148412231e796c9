using System;
using System.IO;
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

        public static HCL.cRaster OpenAsc(string strPath)
        {
            HCL.cRaster raster = new HCL.cRaster();
            raster.Open(strPath);
            return raster;
        }
    }
}
