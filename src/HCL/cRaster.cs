using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace HCL
{
    /// <summary>
    /// An ESRI ASCII grid held in memory, indexed (col, row). Row 0 is the top (northern) row, the
    /// first data line of the file. Outside the grid GetValue returns NoDataValue and SetValue
    /// does nothing.
    /// </summary>
    class cRaster
    {
        double[,] m_Values = new double[0, 0];

        public int NumCols { get; private set; }
        public int NumRows { get; private set; }
        public double XllCorner { get; private set; }
        public double YllCorner { get; private set; }
        public double CellSize { get; private set; }
        public double NoDataValue { get; private set; }

        public cRaster()
        {
        }

        /// <summary>
        /// Every cell starts at noData.
        /// </summary>
        public cRaster(int numCols, int numRows, double xll, double yll, double cellSize, double noData)
        {
            NumCols = numCols;
            NumRows = numRows;
            XllCorner = xll;
            YllCorner = yll;
            CellSize = cellSize;
            NoDataValue = noData;
            m_Values = new double[numCols, numRows];
            for (int intR = 0; intR < numRows; intR++)
                for (int intC = 0; intC < numCols; intC++)
                    m_Values[intC, intR] = noData;
        }

        /// <summary>
        /// Reads the six header lines (ncols, nrows, xllcorner, yllcorner, cellsize,
        /// NODATA_value), then the values row by row from the top.
        /// </summary>
        public void Open(string strPath)
        {
            using (StreamReader sr = new StreamReader(strPath))
            {
                double[] dblHeader = new double[6];
                for (int i = 0; i < 6; i++)
                {
                    string[] strKeyValue = sr.ReadLine().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    dblHeader[i] = double.Parse(strKeyValue[1], CultureInfo.InvariantCulture);
                }
                NumCols = (int)dblHeader[0];
                NumRows = (int)dblHeader[1];
                XllCorner = dblHeader[2];
                YllCorner = dblHeader[3];
                CellSize = dblHeader[4];
                NoDataValue = dblHeader[5];
                m_Values = new double[NumCols, NumRows];

                int intCell = 0;
                string strLine;
                while (intCell < NumCols * NumRows && (strLine = sr.ReadLine()) != null)
                {
                    foreach (string strValue in strLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        m_Values[intCell % NumCols, intCell / NumCols] = double.Parse(strValue, CultureInfo.InvariantCulture);
                        intCell++;
                    }
                }
            }
        }

        public double GetValue(int intC, int intR)
        {
            if (intC < 0 || intC >= NumCols || intR < 0 || intR >= NumRows)
                return NoDataValue;
            return m_Values[intC, intR];
        }

        public void SetValue(int intC, int intR, double dblValue)
        {
            if (intC < 0 || intC >= NumCols || intR < 0 || intR >= NumRows)
                return;
            m_Values[intC, intR] = dblValue;
        }

        /// <summary>
        /// Writes the grid as ESRI ASCII, each value with ToString(strFormat) and a dot as decimal
        /// separator.
        /// </summary>
        public void Save(string strPath, string strFormat)
        {
            using (StreamWriter sw = new StreamWriter(strPath))
            {
                sw.WriteLine("ncols         " + NumCols);
                sw.WriteLine("nrows         " + NumRows);
                sw.WriteLine("xllcorner     " + XllCorner.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("yllcorner     " + YllCorner.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("cellsize      " + CellSize.ToString(CultureInfo.InvariantCulture));
                sw.WriteLine("NODATA_value  " + NoDataValue.ToString(CultureInfo.InvariantCulture));
                string[] strRow = new string[NumCols];
                for (int intR = 0; intR < NumRows; intR++)
                {
                    for (int intC = 0; intC < NumCols; intC++)
                        strRow[intC] = m_Values[intC, intR].ToString(strFormat, CultureInfo.InvariantCulture);
                    sw.WriteLine(string.Join(" ", strRow));
                }
            }
        }

        public void WritePNG(string strPath, clsColor.SettingMode mode)
        {
            WritePNG(strPath, mode, 1);
        }

        /// <summary>
        /// Each cell becomes an intScale x intScale block of pixels. NoData and values below the
        /// mode's lowest class stay transparent.
        /// </summary>
        public void WritePNG(string strPath, clsColor.SettingMode mode, int intScale)
        {
            WriteImage(strPath, mode, intScale, ImageFormat.Png, Color.Transparent);
        }

        /// <summary>
        /// One pixel per cell. NoData and values below the mode's lowest class stay white.
        /// </summary>
        public void WriteBMP(string strPath, clsColor.SettingMode mode)
        {
            WriteImage(strPath, mode, 1, ImageFormat.Bmp, Color.White);
        }

        private void WriteImage(string strPath, clsColor.SettingMode mode, int intScale, ImageFormat format, Color colBlank)
        {
            int intWidth = NumCols * intScale;
            int intHeight = NumRows * intScale;
            int[] intPixels = new int[intWidth * intHeight];
            for (int intR = 0; intR < NumRows; intR++)
            {
                for (int intC = 0; intC < NumCols; intC++)
                {
                    Color colCell = m_Values[intC, intR] == NoDataValue ? Color.Empty : clsColor.GetColor(mode, m_Values[intC, intR]);
                    int intArgb = (colCell.IsEmpty ? colBlank : colCell).ToArgb();
                    for (int intY = intR * intScale; intY < (intR + 1) * intScale; intY++)
                        for (int intX = intC * intScale; intX < (intC + 1) * intScale; intX++)
                            intPixels[intY * intWidth + intX] = intArgb;
                }
            }

            using (Bitmap bmp = new Bitmap(intWidth, intHeight, PixelFormat.Format32bppArgb))
            {
                BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, intWidth, intHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                Marshal.Copy(intPixels, 0, bmpData.Scan0, intPixels.Length);
                bmp.UnlockBits(bmpData);
                // libgdiplus does not map a backslash path in Save(path), so the file is opened here.
                using (FileStream fs = File.Create(strPath))
                {
                    bmp.Save(fs, format);
                }
            }
        }
    }
}
