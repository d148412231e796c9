/*
 * Reads binary rain grids into cRaster objects through one shared buffered stream. Start and
 * Start2 first pass the input to DecompressGZ. They then read a header of 4-byte fields whose last
 * float gives the cell size, followed by one ushort per cell scaled by 1/10; Start also draws a
 * PNG through makeCompImg, while Start2 returns the grid. The Start3 readers open the caller's
 * file directly with a fixed grid size and parse no header. Every reader sets aPath before Ready
 * opens it, fills Hcl, closes mUFBs in finally and prints any exception to the console, after
 * which the cRaster readers return null.
 */
using HCL;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Text;
namespace Radar_to_ASC
{
    /// <summary>
    /// Reads headered and headerless binary rain grids into cRaster. Numbers are read with
    /// BitConverter in the machine's byte order. A composite whose rain values end early throws
    /// EndOfStreamException; in the other files a short read leaves the remaining values as zero.
    /// </summary>
    class ClscompParser
    {
        /// <summary>
        /// Path that Ready opens. Start and Start2 set it to the file DecompressGZ produces and
        /// delete that file afterwards; the Start3 readers set it to the caller's path and leave
        /// the file in place.
        /// </summary>
        string aPath = null;
        /// <summary>
        /// Grid being filled. Each reader replaces it, and the CMORPH reader replaces it once per
        /// band; makeCompImg draws whatever it holds, so it runs only after the grid is complete.
        /// </summary>
        cRaster Hcl = null;

        /// <summary>
        /// Only one stream is open at a time: each reader replaces this with Ready and closes it in
        /// its finally block.
        /// </summary>
        BufferedStream mUFBs = null;
        /// <summary>
        /// Opens aPath read-only, so aPath must be set first; a missing file makes FileStream
        /// throw, and the calling reader's catch prints it. Closing the returned BufferedStream
        /// also closes the FileStream beneath it.
        /// </summary>
        private BufferedStream Ready()
        {
            FileStream fs = new FileStream(aPath, FileMode.Open, FileAccess.Read);
            BufferedStream bs = new BufferedStream(fs);
            return bs;
        }

        /// <summary>
        /// The header is ten 4-byte fields, 40 bytes: two counts, then eight floats. Only the last
        /// float feeds the raster, multiplied by 1000, so a stored 0.5 gives a cell size of 500.
        /// </summary>
        public void Start(string Path)
        {
            try
            {
                DecompressGZ DG = new DecompressGZ(Path);
                // DpressToUF returns the path of the decompressed copy; the header and the cells
                // are read from that copy, not from Path.
                aPath = DG.DpressToUF(2);
                mUFBs = Ready();

                byte[] bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                int intCols = ByteToInt(bDate);
                Console.WriteLine(intCols.ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                int intRows = ByteToInt(bDate);
                Console.WriteLine(intRows.ToString());

                //오른쪽
                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());
                //아래
                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());
                //왼쪽
                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());
                //위
                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());
                //rowcell 간격
                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                //rowcell 간격
                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                //row cell 줄어드느지 늘어나는지
                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                float size = ByteToSingle(bDate);
                Console.WriteLine(size.ToString());

                // The lower-left corner is fixed at (-125, -125) whatever the header holds; the
                // other header floats are only printed.
                double dblLeft = -125;
                double dblBottom = -125;

                Hcl = new cRaster(intCols, intRows, dblLeft, dblBottom, size * 1000, -9999);

                // Each cell is a ushort divided by 10, so raw 37 becomes 3.7. Writing to row
                // NumRows-1-y puts the first row read at the highest row index, which reverses the
                // file's row order in the raster.
                for (int y = 0; y < intRows; y++)
                {
                    for (int x = 0; x < intCols; x++)
                    {
                        bDate = new byte[2];
                        if (mUFBs.Read(bDate, 0, bDate.Length) < bDate.Length) throw new EndOfStreamException(aPath);
                        ushort bVal = ByteToShort(bDate);
                        double dblValue = bVal / (double)10;
                        Hcl.SetValue(x, Hcl.NumRows - 1 - y, dblValue);
                    }
                }
                // Called after the loop because it draws the filled Hcl; the PNG's folder and name
                // are derived from aPath.
                makeCompImg(aPath);
                Console.WriteLine("-----------------END-----------------");
                // The finally block closes and deletes a second time; it skips what was never
                // opened.
                mUFBs.Close();
                File.Delete(aPath);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                mUFBs?.Close();
                if (aPath != null) File.Delete(aPath);
            }
        }

        /// <summary>
        /// Uses the same decompress-and-read steps as Start but returns the grid instead of drawing
        /// it. Its header has one fewer float before the cell size: nine 4-byte fields, 36 bytes.
        /// Values above the AllowLimit setting are replaced with 6553.5. That is also the raster's
        /// NoData value and is what a raw 65535 scales to.
        /// </summary>
        public cRaster Start2(string Path)
        {
            try
            {
                DecompressGZ DG = new DecompressGZ(Path);
                aPath = DG.DpressToUF(2);
                mUFBs = Ready();

                byte[] bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                int intCols = ByteToInt(bDate);
                Console.WriteLine(intCols.ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                int intRows = ByteToInt(bDate);
                Console.WriteLine(intRows.ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                Console.WriteLine(ByteToSingle(bDate).ToString());

                bDate = new byte[4];
                mUFBs.Read(bDate, 0, bDate.Length);
                float size = ByteToSingle(bDate);
                Console.WriteLine(size.ToString());

                double dblLeft = -125;
                double dblBottom = -125;

                Hcl = new cRaster(intCols, intRows, dblLeft, dblBottom, size * 1000, 6553.5);

                // Example: with a limit of 50, raw 612 gives 61.2, which exceeds the limit and is
                // stored as 6553.5. Raw 500 gives exactly 50.0 and is kept, because the test is
                // strictly greater.
                double dblAllowLimit = Radar_to_ASC.Properties.Settings.Default.AllowLimit_mm_per_10min;
                for (int y = 0; y < intRows; y++)
                {
                    for (int x = 0; x < intCols; x++)
                    {
                        bDate = new byte[2];
                        if (mUFBs.Read(bDate, 0, bDate.Length) < bDate.Length) throw new EndOfStreamException(aPath);
                        ushort bVal = ByteToShort(bDate);
                        double dblValue = bVal / (double)10;
                        if (dblAllowLimit < dblValue)
                        {
                            Hcl.SetValue(x, Hcl.NumRows - 1 - y, 6553.5);
                        }
                        else
                        {
                            Hcl.SetValue(x, Hcl.NumRows - 1 - y, dblValue);
                        }
                    }
                }
                mUFBs.Close();
                File.Delete(aPath);
                // The return value is fixed here, before finally runs its second close and delete.
                return Hcl;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
            finally
            {
                mUFBs?.Close();
                if (aPath != null) File.Delete(aPath);
            }
        }

        /// <summary>
        /// Splits a headerless float file into eight bands read back to back. Each band is 691,200
        /// four-byte cells, 2,764,800 bytes. Each band is saved beside the input with the band
        /// number appended, plus a .prj holding the epsg4326 setting; for example, a.bin yields
        /// a.bin_0.asc through a.bin_7.asc. Nothing is returned, and Hcl ends up holding band 7.
        /// </summary>
        public void Start3_From_CMORPH_V1_ADJ_025deg_3HLY(string strPath)
        {
            try
            {
                aPath = strPath;

                string strDir = Path.GetDirectoryName(strPath);
                if (!Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }

                int shCol = 1440;
                int shRow = 480;
                byte[] bVal = new byte[4];
                double dblLeft = 0;
                // The lower-left corner is 0°E, 60°S. Each band is 1440×480 cells of 0.25 degrees.
                double dblBottom = -60;

                mUFBs = Ready();
                for (int i = 0; i < 8; i++)//band
                {
                    Console.WriteLine(string.Format("band {0} start", i));
                    Hcl = new cRaster(shCol, shRow, dblLeft, dblBottom, 0.25, -9999);
                    for (int y = 0; y < shRow; y++)
                    {
                        for (int x = 0; x < shCol; x ++)
                        {
                            bVal = new byte[4];
                            mUFBs.Read(bVal, 0, bVal.Length);
                            Single fltValue = ByteToSingle(bVal);
                            // Rows are flipped as in Start, so the first row of each band lands at
                            // the highest row index.
                            Hcl.SetValue(x, Hcl.NumRows - 1 - y, fltValue);
                        }
                    }

                    string strOutBase = strDir + "\\" + Path.GetFileName(strPath) + "_" + i.ToString();
                    // F2 is passed through to cRaster.Save as the value format.
                    Hcl.Save(strOutBase + ".asc", "F2");
                    File.WriteAllText(strOutBase + ".prj", Radar_to_ASC.Properties.Settings.Default.epsg4326);
                    Console.WriteLine(string.Format("band {0} end", i));
                }
                mUFBs.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                mUFBs?.Close();
            }
        }

        /// <summary>
        /// Reads a headerless 304 by 348 grid of 4-byte floats, 423,168 bytes, into a raster with
        /// 2200-unit cells anchored at (-125, -125). Unlike the other readers it writes cell (x, y)
        /// without flipping, so the first row read stays at row 0.
        /// </summary>
        public cRaster Start3_FromLENS_DAT(string Path)//float 버전
        {
            try
            {
                aPath = Path;
                mUFBs = Ready();


                int NC130_LENS = 304;
                int NR140_LENS = 348;

                byte[] bVal = new byte[4];
                double dblLeft = -125;
                double dblBottom = -125;
                // 2.2km
                Hcl = new cRaster(NC130_LENS, NR140_LENS, dblLeft, dblBottom, 2200, -9999);
                for (int y = 0; y < NR140_LENS; y++)
                {
                    for (int x = 0; x < NC130_LENS; x++)
                    {
                        bVal = new byte[4];
                        mUFBs.Read(bVal, 0, bVal.Length);
                        Single fltValue = ByteToSingle(bVal);
                        Hcl.SetValue(x, y, fltValue);
                    }
                    // Prints an empty line after every row, 348 in all.
                    Console.WriteLine();

                }
                mUFBs.Close();
                return Hcl;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
            finally
            {
                mUFBs?.Close();
            }
        }

        /// <summary>
        /// Reads one band of 1050 by 1050 signed 16-bit values from a file that begins with a
        /// 1408-byte prefix, which is read and discarded. BandNo1Base below 1 gives a negative
        /// array size; the exception is printed and the method returns null.
        /// </summary>
        public cRaster Start3_From_ALTATIA_BIN_2020(string Path, int BandNo1Base)//float 버전
        {
            try
            {
                aPath = Path;
                mUFBs = Ready();


                int NC250_lowres = 1050;
                int NR250_lowres = 1050;


                byte[] bJunk = new byte[1408];
                mUFBs.Read(bJunk, 0, bJunk.Length);

                // The stride between bands is 2 × 1050 × 1050 − 8 = 2,204,992 bytes. Band 1 skips
                // nothing, band 2 skips 2,204,992 bytes and band 3 skips 4,409,984 bytes.
                int intSkipBytes = (2 * NC250_lowres * NR250_lowres - 8) * (BandNo1Base - 1);
                byte[] bByte = new byte[intSkipBytes];
                mUFBs.Read(bByte, 0, bByte.Length);

                byte[] bVal = new byte[2];
                double dblLeft = -125;
                double dblBottom = -125;
                Hcl = new cRaster(NC250_lowres, NR250_lowres, dblLeft, dblBottom, 2200, -9999);
                for (int y = 0; y < NR250_lowres; y++)
                {
                    for (int x = 0; x < NC250_lowres; x++)
                    {
                        bVal = new byte[2];
                        mUFBs.Read(bVal, 0, bVal.Length);
                        short int16_value = BitConverter.ToInt16(bVal, 0);
                        // Values are kept as they are, without scaling: raw -1 stays -1.0.
                        Single fltValue = int16_value;
                        Hcl.SetValue(x, y, fltValue);
                    }
                    Console.WriteLine();

                }
                mUFBs.Close();
                return Hcl;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
            finally
            {
                mUFBs?.Close();
            }
        }

        /// <summary>
        /// Writes Hcl as a PNG into a mirror folder formed by inserting Img\ four characters after
        /// the first RDR in the file's folder; for example, D:\RDR\x\ becomes D:\RDR\Img\x\. If RDR
        /// is absent, IndexOf gives -1 and the insert lands at index 3. The palette and the last
        /// argument are chosen by substrings of the upper-cased path. The two groups are tested
        /// independently, so a path that matches one code from each group writes the same PNG
        /// twice, and a path that matches none writes nothing.
        /// </summary>
        private void makeCompImg(string aPath)
        {
            FileInfo aFile = new FileInfo(aPath);

            string DirPath = aFile.DirectoryName + @"\";

            int intRdrIndex = DirPath.IndexOf("RDR");
            DirPath = DirPath.Insert(intRdrIndex + 4, "Img\\");

            CreateDir(DirPath);

            string saveimg_path = DirPath + aFile.Name + ".png";

            if (aFile.FullName.ToUpper().Contains("HW08031"))
            {
                Hcl.WritePNG(saveimg_path, clsColor.SettingMode.KikaRAIN_MODE, 1);
            }
            else if (aFile.FullName.ToUpper().Contains("HW08030"))
            {
                Hcl.WritePNG(saveimg_path, clsColor.SettingMode.KikaRAIN_MODE, 2);
            }
            else if (aFile.FullName.ToUpper().Contains("HW08032"))
            {
                Hcl.WritePNG(saveimg_path, clsColor.SettingMode.KikaRAIN_MODE, 3);
            }

            if (aFile.FullName.ToUpper().Contains("HW08041"))
            {
                Hcl.WritePNG(saveimg_path, clsColor.SettingMode.eng_rader, 4);
                // Also writes a second copy to a fixed backup folder outside the mirror tree.
                Hcl.WritePNG(@"C:\Program Files\user\backup_c_user\2014_수문레이더\HW08041\user_img\\" + aFile.Name + ".png",
                    clsColor.SettingMode.eng_rader, 4);
            }
            else if (aFile.FullName.ToUpper().Contains("HW08040"))
            {
                Hcl.WritePNG(saveimg_path, clsColor.SettingMode.eng_rader, 5);
            }
            else if (aFile.FullName.ToUpper().Contains("HW08042"))
            {
                Hcl.WritePNG(saveimg_path, clsColor.SettingMode.eng_rader, 6);
            }
        }

        private string ByteToString(byte[] mbyte)
        {
            return System.Text.Encoding.Default.GetString(mbyte);
        }
        /// <summary>
        /// Converts only the first two bytes, in machine byte order, as a signed 16-bit value
        /// widened to int; bytes 2 and 3 are not read. On a little-endian machine, 00 04 00 00
        /// gives 1024.
        /// </summary>
        private int ByteToInt(byte[] mbyte)
        {
            return BitConverter.ToInt16(mbyte, 0);
        }
        private Single ByteToSingle(byte[] mbyte)
        {
            return BitConverter.ToSingle(mbyte, 0);
        }
        /// <summary>
        /// The result is unsigned, so raw cell values range from 0 to 65535 and scaled values from
        /// 0 to 6553.5.
        /// </summary>
        private ushort ByteToShort(byte[] mbyte)
        {
            return BitConverter.ToUInt16(mbyte, 0);
        }

        /// <summary>
        /// Vincenty's direct formula on the WGS-84 ellipsoid. From a start latitude and longitude
        /// in degrees, a bearing in degrees and a distance in metres, it returns the destination as
        /// {latitude, longitude} in degrees. The float inputs and the float casts in toRad and
        /// toDeg limit the result to single precision.
        /// </summary>
        private double[] destVincenty(float lat1, float lon1, float brng, float dist)
        {
            float a = 6378137, b = 6356752.3142F, f = 1 / 298.257223563F;
            // WGS-84 ellipsiod
            float s = dist;
            var alpha1 = toRad(brng);
            var sinAlpha1 = Math.Sin(alpha1);
            var cosAlpha1 = Math.Cos(alpha1);

            double tanU1 = (1 - f) * Math.Tan(toRad(lat1)), cosU1 = 1 / Math.Sqrt((1 + tanU1 * tanU1)), sinU1 = tanU1 * cosU1;
            var sigma1 = Math.Atan2(tanU1, cosAlpha1);
            var sinAlpha = cosU1 * sinAlpha1;
            var cosSqAlpha = 1 - sinAlpha * sinAlpha;
            var uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            var A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            var B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));

            double sigma = s / (b * A), sigmaP = 2 * Math.PI;
            var cos2SigmaM = 0.0;
            var sinSigma = 0.0;
            var cosSigma = 0.0;
            // Iterates until sigma changes by no more than 1e-12 radians; sigmaP starts at 2π so
            // that the first pass runs for any ordinary distance. Each pass also refreshes
            // cos2SigmaM, sinSigma and cosSigma, which the code after the loop needs.
            while (Math.Abs(sigma - sigmaP) > 1e-12)
            {
                cos2SigmaM = Math.Cos(2 * sigma1 + sigma);
                sinSigma = Math.Sin(sigma);
                cosSigma = Math.Cos(sigma);
                var deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) -
                    B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));

                sigmaP = sigma;
                sigma = s / (b * A) + deltaSigma;
            }

            var tmp = sinU1 * sinSigma - cosU1 * cosSigma * cosAlpha1;
            var lat2 = Math.Atan2(sinU1 * cosSigma + cosU1 * sinSigma * cosAlpha1, (1 - f) * Math.Sqrt(sinAlpha * sinAlpha + tmp * tmp));
            var lambda = Math.Atan2(sinSigma * sinAlpha1, cosU1 * cosSigma - sinU1 * sinSigma * cosAlpha1);
            var C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
            var L = lambda - (1 - C) * f * sinAlpha * (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            var lon2 = (toRad(lon1) + L + 3 * Math.PI) % (2 * Math.PI) - Math.PI;  // normalise to -180..+180

            var revAz = Math.Atan2(sinAlpha, -tmp);  // final bearing, if required
            lat2 = toDeg((float)lat2);
            lon2 = toDeg((float)lon2);
            double[] arrlatlon1 = { lat2, lon2 };
            return arrlatlon1;
        }

        private float toRad(float deg)
        {
            return (float)((deg) * (Math.PI) / 180);

        }

        private float toDeg(float rad)
        {
            return (float)((rad) * 180 / (Math.PI));
        }


        /// <summary>
        /// Directory.CreateDirectory also builds any missing parent folders, so a deep mirror path
        /// from makeCompImg is created in one call.
        /// </summary>
        private void CreateDir(string Path)
        {
            DirectoryInfo Folder = new DirectoryInfo(Path);
            if (!Folder.Exists)
            {
                Directory.CreateDirectory(Path);
            }
        }


    }
}
