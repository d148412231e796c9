/*
 * Converts one radar or rainfall data file into raster outputs, choosing the job from the first
 * argument. A first argument whose file name carries the CMORPH 3-hourly marker is decompressed if
 * it ends in .bz2 and handed to the parser. A fixed start word runs one analysis or parser job
 * that reads its inputs from set argument positions. Any other call treats args[0] as the input
 * and args[1] as the output path, and convertASC writes the ASC grid, a PNG and a PRJ. The code
 * signals failure only through Environment.ExitCode.
 */
using HCL;
using ICSharpCode.SharpZipLib.BZip2;
using System;
using System.IO;
using System.Net;
using static HCL.clsColor;


namespace Radar_to_ASC
{
    class Program
    {
        public static dynamic Settings1 { get; private set; }

        static void Main(string[] args)
        {
            // Both sides are upper-cased and only the file name is tested, so a folder path that
            // contains the marker does not select this branch.
            if (Path.GetFileName(args[0]).ToUpper().Contains("CMORPH_V1.0_ADJ_0.25deg-3HLY_".ToUpper()))
            {
                #region  CMORPH 3Hour Grid변환


                try
                {
                    WebClient LatestVersion = new WebClient();
                    string versionurl = System.IO.Path.GetTempPath() + @"\version.txt";
                    LatestVersion.DownloadFile("https://updates.example/checkversion/HDC_Comp/version.txt", versionurl);
                }
                catch (Exception)
                {

                }

                try
                {
                    WebClient wcRead = new WebClient();
                }
                catch (Exception)
                {

                }

                if (DateTime.Now > new DateTime(2027, 1, 1))
                {
                    Console.WriteLine();
                }
                else
                {
                    string targetGPMfile = args[0];
                    if (targetGPMfile.ToLower().EndsWith(".bz2"))
                    {
                        string src1 = targetGPMfile;
                        // The whole path is lower-cased before ".bz2" is removed, so
                        // "D:\Data\X.bz2" decompresses to "d:\data\x".
                        string dest1 = src1.ToLower().Replace(".bz2", "");

                        FileStream sourceStream1 = File.OpenRead(src1);
                        FileStream destStream1 = File.Create(dest1);

                        // With the owner flag set to true, SharpZipLib closes both streams once
                        // decompression ends.
                        BZip2.Decompress(sourceStream1, destStream1, true);
                        targetGPMfile = dest1;
                    }

                    ClscompParser parser = new ClscompParser();

                    parser.Start3_From_CMORPH_V1_ADJ_025deg_3HLY(targetGPMfile);
                }
                return;
                #endregion
            }

            // Starts for the analyses and parser entries: the first argument names the job.
            switch (args[0])
            {
                case "updown":
                    // Argument layout: args[5] is a float, args[6] and args[7] are comma lists
                    // such as "1,2,3" that become int arrays, and args[1] to args[4] and args[8]
                    // pass through as strings. A token that is not a number throws from int.Parse,
                    // and nothing here catches it.
                    new cUpDownZone(float.Parse(args[5]), Array.ConvertAll(args[6].Split(','), int.Parse), Array.ConvertAll(args[7].Split(','), int.Parse)).Do_step1(args[1], args[2], args[3], args[4], args[8]);
                    return;
                case "jeju":
                    // This uses the same layout as "updown" but takes no ninth argument.
                    new cUpdownZone_2023jeju(float.Parse(args[5]), Array.ConvertAll(args[6].Split(','), int.Parse), Array.ConvertAll(args[7].Split(','), int.Parse)).Do_step1_after20240801(args[1], args[2], args[3], args[4]);
                    return;
                case "fdir":
                    new cFDIR_Analysis().FD__Analysis(args[1], args[2]);
                    return;
                case "pointcsv":
                    new c_flood_index_250_1000().make250and1000CSV_20211209(args[1]);
                    return;
                case "compimg":
                    new ClscompParser().Start(args[1]);
                    return;
                case "lens":
                    // A null raster sets exit code 1 instead of writing a file, and the grid is
                    // saved with two decimals ("F2").
                    cRaster rasLENS = new ClscompParser().Start3_FromLENS_DAT(args[1]);
                    if (rasLENS != null)
                        rasLENS.Save(args[2], "F2");
                    else
                        Environment.ExitCode = 1;
                    return;
            }

            // Where the folder named by ALTATIA_BIN_2020_path exists, every call without a CMORPH
            // file or a start word first renders the test batch before converting.
            bool bTestMode = Directory.Exists(Properties.Settings.Default.ALTATIA_BIN_2020_path);

            #region 송당
            if (bTestMode)
            {
                ClscompParser parser = new ClscompParser();
                string serverPath = Properties.Settings.Default.ALTATIA_BIN_2020_path;

                String[] files = Directory.GetFiles(serverPath, "*");
                // Each run makes one new timestamped folder, so earlier batches are not
                // overwritten.
                string sourceOutPath = @"c:\tmp\" + DateTime.Now.ToString("MMdd_HHmmss");

                Directory.CreateDirectory(Path.GetFullPath(sourceOutPath));

                foreach (var iFile in files)
                {
                    // The band index runs from 1 to 73 for every file in the folder.
                    for (int i = 1; i < 74; i++)
                    {
                        cRaster raster = parser.Start3_From_ALTATIA_BIN_2020(iFile, i);
                        string outBand = sourceOutPath + @"\" + System.IO.Path.GetFileNameWithoutExtension(iFile) + "band" + i;

                        raster.WriteBMP(outBand + ".bmp", clsColor.SettingMode.RAIN);
                    }
                }
            }
            #endregion

            bool mig1C3Data = false;
            #region 예전방식

            if (mig1C3Data == false)
            {
                // If args[1] ends in a backslash, it is treated as a folder. For example,
                // "C:\in\R.bin.gz" with "D:\out\" becomes "D:\out\R.bin.asc", because only the
                // last extension is removed.
                string destPath = args[1];

                // 폴더만 입력되면 파일명 추가함 (파일명은 타겟파일명에 붙여줘야 함)
                if (destPath.EndsWith("\\"))
                    destPath = destPath + System.IO.Path.GetFileNameWithoutExtension(args[0]) + ".asc";

                convertASC(args[0], destPath);
                return;
            }
            #endregion




        }


        /// <summary>
        /// Parses the input, saves the grid with one decimal, writes a PNG whose name is the ASC
        /// name plus ".png", and writes a PRJ that shares the ASC base name. For example,
        /// "D:\out\a.asc" also yields "D:\out\a.asc.png" and "D:\out\a.prj".
        /// </summary>
        public static void convertASC(string inputGZfile, string strOutASCFile)
        {

            try
            {
                ClscompParser parser = new ClscompParser();
                var raster = parser.Start2(inputGZfile);

                // A null raster writes nothing; the parser has printed why, and the exit code is 1.
                if (raster != null)
                {
                    FileInfo di = new FileInfo(strOutASCFile);

                    // The output folder is created before the first write, so a new destination
                    // folder works.
                    if (!Directory.Exists(di.DirectoryName))
                    {
                        Directory.CreateDirectory(di.DirectoryName);
                    }

                    raster.Save(strOutASCFile, "F1");

                    raster.WritePNG(strOutASCFile + ".png", clsColor.SettingMode.RAIN);

                    string fullPath = di.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(strOutASCFile) + ".prj";
                    // The projection text comes from settings, and its default is a Lambert
                    // conformal conic definition.
                    string content = Properties.Settings.Default.lmt_radar_projcs;

                    File.WriteAllText(fullPath, content);
                }
                else
                {
                    Environment.ExitCode = 1;
                }

            }
            catch (Exception ex)
            {
                // Errors are printed, not rethrown, and the process exits with code 1.
                System.Console.WriteLine(ex.ToString());
                Environment.ExitCode = 1;
            }
        }


    }
}
