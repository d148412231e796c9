/*
 * For each aligned 2×2 block of 125 m elevation cells inside a fixed coordinate window, picks the
 * block's lowest cell and describes a 1 km circle around the block's centre. Do_step1 loads the
 * DEM into m_DEM125 and marks one low cell per block. For each marked cell it builds a circle mask
 * and walks the flow-direction raster with updateDown to average slope downstream. It also grows
 * the strictly uphill area with updateHigh and counts two land-cover class lists in each of nine 1
 * km tiles. Results go to .asc rasters and a CSV in an "out" folder beside the DEM.
 */
using System;
using System.Linq;
using System.IO;
using System.Data.OleDb;
using HCL;
using System.Net.Mail;
using System.Data.Spatial;

namespace Radar_to_ASC
{
    /// <summary>
    /// All state lives in fields that Do_step1 fills. Call Do_step1 before isThisMinDEM or
    /// updateHigh, which read m_DEM125.
    /// </summary>
    class cUpDownZone
    {
        /// <summary>
        /// c_intNumCols and c_intNumRows are not read in this class. c_intNumRows125 is the count
        /// that ALTATIA_rowID125 counts down from. c_intNumCols125 and c_intNumRows125 bound the
        /// neighbour checks in updateHigh, not the raster's own size.
        /// </summary>
        const int c_intNumCols = 2640;
        const int c_intNumRows = 2800;
        const int c_intNumCols125 = 5280;
        const int c_intNumRows125 = 5600;

        float m_sndLimitCellDist;
        /// <summary>
        /// Land-cover class codes counted as LC1 (intLC1) and as LC2 (intLC2).
        /// </summary>
        int[] intLC1;
        int[] intLC2;

        /// <summary>
        /// Elevation indexed [Col, Row]. This 1×1 placeholder is replaced in Do_step1.
        /// </summary>
        double[,] m_DEM125 = new double[1, 1];
        /// <summary>
        /// For each marked cell, the nine 1 km tile IDs joined with "$", in the order
        /// str1kmID_1..9.
        /// </summary>
        string[,] m_1km_ID_list = new string[1, 1];

        /// <summary>
        /// m_LCk_A holds LC1 counts and m_LCk_B holds LC2 counts in tile k+1 of the nine (k =
        /// 0..8), for each marked cell. Each count is at most 64, the number of 125 m cells in a 1
        /// km tile, so it fits in a byte.
        /// </summary>
        byte[,] m_LC0_A = new byte[1, 1];
        byte[,] m_LC0_B = new byte[1, 1];
        byte[,] m_LC1_A = new byte[1, 1];
        byte[,] m_LC1_B = new byte[1, 1];
        byte[,] m_LC2_A = new byte[1, 1];
        byte[,] m_LC2_B = new byte[1, 1];
        byte[,] m_LC3_A = new byte[1, 1];
        byte[,] m_LC3_B = new byte[1, 1];
        byte[,] m_LC4_A = new byte[1, 1];
        byte[,] m_LC4_B = new byte[1, 1];
        byte[,] m_LC5_A = new byte[1, 1];
        byte[,] m_LC5_B = new byte[1, 1];
        byte[,] m_LC6_A = new byte[1, 1];
        byte[,] m_LC6_B = new byte[1, 1];
        byte[,] m_LC7_A = new byte[1, 1];
        byte[,] m_LC7_B = new byte[1, 1];
        byte[,] m_LC8_A = new byte[1, 1];
        byte[,] m_LC8_B = new byte[1, 1];        

        /// <summary>
        /// Only stores the arguments; Do_step1 does all the work.
        /// </summary>
        public cUpDownZone(float sndLimitCellDist, int[] tmpintLC1, int[] tmpintLC2)
        {
            m_sndLimitCellDist= sndLimitCellDist;
            intLC1 = tmpintLC1;
            intLC2= tmpintLC2;
        }
        /// <summary>
        /// strDEM, strFD, strSLOPE and strLC are raster paths. The per-cell arrays take their size
        /// from the flow-direction raster, but the loops use the DEM's size, so all four rasters
        /// need the same dimensions. The method ends on Console.ReadKey, so it blocks until a key
        /// is pressed.
        /// </summary>
        public void Do_step1(string strDEM, string strFD, string strSLOPE, string strLC, string strSerialNo)
        {
            cRaster objDEM = new cRaster();
            cRaster objFD = new cRaster();
            cRaster objSLOPE = new cRaster();
            cRaster objLC = new cRaster();

            // The output folder sits beside the DEM. starttimetag.txt is written only when the
            // folder is first created.
            string strOutFolder = Path.GetDirectoryName(strDEM) + "\\out";
            if (!Directory.Exists(strOutFolder))
            {
                Directory.CreateDirectory(strOutFolder);
                File.AppendAllText(strOutFolder + "\\starttimetag.txt", "test");
            }
            

            Console.WriteLine($"{System.DateTime.Now.ToString("HH:mm:ss")} : start");
            


            Console.WriteLine("Opening .. " + strDEM);
            objDEM.Open(strDEM);

            Console.WriteLine("Opening .. " + strFD);
            objFD.Open(strFD);

            Console.WriteLine("Opening .. " + strSLOPE);
            objSLOPE.Open(strSLOPE);

            Console.WriteLine("Opening .. " + strLC);
            objLC.Open(strLC);

            // Output and working rasters copy the DEM's geometry and nodata value. Cells that are
            // never set keep that value, and updateDown relies on it to spot unvisited cells.
            cRaster objRasterDownAvgSlope = new cRaster(objDEM.NumCols, objDEM.NumRows, objDEM.XllCorner, objDEM.YllCorner, objDEM.CellSize, objDEM.NoDataValue);
            cRaster objRasterLC1 = new cRaster(objDEM.NumCols, objDEM.NumRows, objDEM.XllCorner, objDEM.YllCorner, objDEM.CellSize, objDEM.NoDataValue);
            cRaster objRasterLC2 = new cRaster(objDEM.NumCols, objDEM.NumRows, objDEM.XllCorner, objDEM.YllCorner, objDEM.CellSize, objDEM.NoDataValue);
            cRaster objRasterALTATIA125minDEM = new cRaster(objDEM.NumCols, objDEM.NumRows, objDEM.XllCorner, objDEM.YllCorner, objDEM.CellSize, objDEM.NoDataValue);

            m_DEM125 = new double[objFD.NumCols, objFD.NumRows];
            m_1km_ID_list = new string[objFD.NumCols, objFD.NumRows];

            m_LC0_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC0_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC1_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC1_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC2_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC2_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC3_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC3_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC4_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC4_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC5_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC5_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC6_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC6_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC7_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC7_B = new byte[objFD.NumCols, objFD.NumRows];
            m_LC8_A = new byte[objFD.NumCols, objFD.NumRows];
            m_LC8_B = new byte[objFD.NumCols, objFD.NumRows];


            // Elevation is copied into m_DEM125 so that isThisMinDEM and updateHigh can read it by
            // [Col, Row].
            for (int Row = 0; Row < objDEM.NumRows; Row++)
            {
                Console.Write(string.Format("read asc to array {0}/{1} ", Row, objDEM.NumRows));
                Console.CursorLeft = 0;
                for (int Col = 0; Col < objDEM.NumCols; Col++)
                {
                    m_DEM125[Col, Row] = objDEM.GetValue(Col, Row);
                }
            }

            for (int Row = 0; Row < objDEM.NumRows; Row++)
            {
                Console.Write(string.Format("data filtering {0}/{1} ", Row, objDEM.NumRows));
                Console.CursorLeft = 0;
                for (int Col = 0; Col < objDEM.NumCols; Col++)
                {
                    // With X = 730063 + 125·Col and Y = 2149937 − 125·Row, the window is columns
                    // 1120–3679 and rows 80–5039. Both ranges start on an even index and end on an
                    // odd one, so each 2×2 block lies wholly inside or wholly outside the window.
                    if (idx125_to_X(Col) >= 870000 && idx125_to_X(Col) < 1190000 && idx125_to_Y(Row) > 1520000 && idx125_to_Y(Row) <= 2140000)
                    {
                        // Blocks are scanned row by row, so the first cell of a block found at the
                        // block minimum is marked. Later ties then see that mark and are rejected,
                        // which leaves exactly one mark per block.
                        if (isThisMinDEM(Col, Row, objRasterALTATIA125minDEM))
                        {
                            objRasterALTATIA125minDEM.SetValue(Col, Row, 1.0);
                        }
                    }
                }
            }
            Console.WriteLine($"data analysis in ALTATIA ID(125m)              ");

            int intALTATIA125minR, intALTATIA125minC;
            double dblRadius;
            double dblMap250X = 0, dblMap250Y = 0;

            // Main pass: every marked low cell gets a circle mask, a downstream walk, an uphill
            // region and nine-tile land-cover counts.
            for (int Row = 0; Row < objDEM.NumRows; Row++)
            {
                intALTATIA125minR = Row;
                for (int Col = 0; Col < objDEM.NumCols; Col++)
                {
                    if ((int)objRasterALTATIA125minDEM.GetValue(Col, Row) == 1)
                    {
                        Console.Write(string.Format("R:{0}/{1}   C:{2}/{3}   ",ALTATIA_rowID125(Row),objDEM.NumRows, ALTATIA_colID125(Col),objDEM.NumCols));
                        Console.CursorLeft = 0;

                        #region "circlar radius 1km by tmpCircleInside"
                        // The circle holds the 125 m cells whose coordinates lie within 1000 m of
                        // the 250 m block centre.
                        cRaster tmpCircleInside = new cRaster(objDEM.NumCols, objDEM.NumRows, objDEM.XllCorner, objDEM.YllCorner, objDEM.CellSize, objDEM.NoDataValue);
                        
                        for (int intR = 0; intR < objDEM.NumRows; intR++)
                        {
                            // A ±8-cell window (1000 m) is enough. The centre is 62.5 m off the
                            // cell, so a cell 9 steps away is at least 9·125 − 62.5 = 1062.5 m
                            // from it.
                            if ((Row - intR) > 8 || (intR - Row) > 8) continue;
                            for (int intC = 0; intC < objDEM.NumCols; intC++)
                            {
                                if ((Col - intC) > 8 || (intC - Col) > 8) continue;
                                dblMap250X = -1;
                                dblMap250Y = -1;

                                // The centre depends only on (Col, Row), so every pass of this
                                // loop gets the same value.
                                get250CellCenterXY(Col, Row, ref dblMap250X, ref dblMap250Y);

                                // Euclidean distance: the square root taken as power 0.5.
                                dblRadius = Math.Pow(Math.Pow(dblMap250X - idx125_to_X(intC), 2) + Math.Pow(dblMap250Y - idx125_to_Y(intR), 2), 0.5);
                                if (dblRadius <= 1000)
                                {
                                    tmpCircleInside.SetValue(intC, intR, 1);
                                }
                            }
                        }
                        #endregion
                        
                        #region "Down to downZone Processing"
                        cRaster cTmpRasterDown = new cRaster(objDEM.NumCols, objDEM.NumRows, objDEM.XllCorner, objDEM.YllCorner, objDEM.CellSize, objDEM.NoDataValue);
                        // The start cell is marked 1 before the walk. The average below therefore
                        // always has at least one cell, and a flow path that returns to the start
                        // stops there.
                        cTmpRasterDown.SetValue(Col, Row, 1);
                        
                        // updateDown marks 1 only for cells in the start cell's own 1 km tile.
                        string strLoc1_2 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)), ALTATIA_colID_1km(ALTATIA_colID125(Col)));
                        updateDown(Col, Row, objFD, cTmpRasterDown, tmpCircleInside, strLoc1_2);

                        // The average is taken over the cells marked 1: the start cell plus the
                        // downstream cells it reaches in its own tile inside the circle.
                        double dblDownAvgSlope = 0;
                        int intTotalCellCnt = 0;
                        for (int intR = 0; intR < objDEM.NumRows; intR++)
                        {
                            for (int intC = 0; intC < objDEM.NumCols; intC++)
                            {
                                if (cTmpRasterDown.GetValue(intC, intR) == 1)
                                {
                                    dblDownAvgSlope += objSLOPE.GetValue(intC, intR);
                                    intTotalCellCnt++;
                                }
                            }
                        }
                        
                        objRasterDownAvgSlope.SetValue(Col, Row, (dblDownAvgSlope / intTotalCellCnt));
                        #endregion

                        #region "CircleInside"
                        cRaster cTmpRasterAround = new cRaster(objDEM.NumCols, objDEM.NumRows, objDEM.XllCorner, objDEM.YllCorner, objDEM.CellSize, objDEM.NoDataValue);
                        
                        // The start cell is marked first, so updateHigh never re-enters it. The
                        // region is every circle cell reachable from it by steps to strictly
                        // higher ground.
                        cTmpRasterAround.SetValue(Col, Row, 1);

                        updateHigh(Col, Row, cTmpRasterAround, tmpCircleInside);

                        // Only for the cell at column 67, row 51, the circle, downstream and
                        // uphill rasters are saved as .asc files named x67_y51_..., each with the
                        // DEM's .prj copied beside it.
                        if (Col == 67 && Row == 51)
                        {
                            string strDevelopName = $"x{Col}_y{Row}";
                            String strcAsc4 = String.Format(strOutFolder + @"\{0}_CircleInside.asc", strDevelopName);
                            tmpCircleInside.Save(strcAsc4, "F0");
                            // File.Copy overwrites a .prj left by an earlier run into the same folder.
                            File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strcAsc4, "prj"), true);

                            String strcAsc5 = String.Format(strOutFolder + @"\{0}_Down.asc", strDevelopName);
                            cTmpRasterDown.Save(strcAsc5, "F0");
                            File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strcAsc5, "prj"), true);

                            String strcAsc6 = String.Format(strOutFolder + @"\{0}_High.asc", strDevelopName);
                            cTmpRasterAround.Save(strcAsc6, "F0");
                            File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strcAsc6, "prj"), true);
                        }

                        #endregion

                        // The nine 1 km tiles are the start cell's own tile and then N, NE, E, SE,
                        // S, SW, W, NW. The 1 km row ID grows northward because ALTATIA_rowID125
                        // counts rows up from the bottom.
                        int intLC1_1 = 0, intLC2_1 = 0;
                        string str1kmID_1 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)), ALTATIA_colID_1km(ALTATIA_colID125(Col)));

                        int intLC1_2 = 0, intLC2_2 = 0;
                        string str1kmID_2 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)) + 1,   ALTATIA_colID_1km(ALTATIA_colID125(Col)) );

                        int intLC1_3 = 0, intLC2_3 = 0;
                        string str1kmID_3 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)) + 1,   ALTATIA_colID_1km(ALTATIA_colID125(Col)) + 1);

                        int intLC1_4 = 0, intLC2_4 = 0;
                        string str1kmID_4 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)),       ALTATIA_colID_1km(ALTATIA_colID125(Col)) + 1);

                        int intLC1_5 = 0, intLC2_5 = 0;
                        string str1kmID_5 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)) - 1,   ALTATIA_colID_1km(ALTATIA_colID125(Col)) + 1);

                        int intLC1_6 = 0, intLC2_6 = 0;
                        string str1kmID_6 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)) - 1,   ALTATIA_colID_1km(ALTATIA_colID125(Col)));

                        int intLC1_7 = 0, intLC2_7 = 0;
                        string str1kmID_7 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)) - 1,   ALTATIA_colID_1km(ALTATIA_colID125(Col)) - 1);

                        int intLC1_8 = 0, intLC2_8 = 0;
                        string str1kmID_8 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)),       ALTATIA_colID_1km(ALTATIA_colID125(Col)) - 1);

                        int intLC1_9 = 0, intLC2_9 = 0;
                        string str1kmID_9 = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(Row)) + 1,   ALTATIA_colID_1km(ALTATIA_colID125(Col)) - 1);
                        

                        #region "LC Processing 1,2"
                        for (int intR = 0; intR < objDEM.NumRows; intR++)
                        {
                            // The counted area is the uphill region, which lies inside the circle
                            // and so inside this ±8 window.
                            if ((Row - intR) > 8 || (intR - Row) > 8) continue;
                            for (int intC = 0; intC < objDEM.NumCols; intC++)
                            {
                                if ((Col - intC) > 8 || (intC - Col) > 8) continue;
                                if (cTmpRasterAround.GetValue(intC, intR) == 1)
                                {
                                    // A cell within 8 cells of the start lies at most one 8-cell
                                    // tile away. Example: a start in tile rows 9–16 gives
                                    // neighbours in rows 1–24, tiles 1–3. So the ID always matches
                                    // one of the nine.
                                    string str1kmID = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(intR)), ALTATIA_colID_1km(ALTATIA_colID125(intC)));
                                    // A cell whose class is in intLC1 is counted as LC1, one in
                                    // intLC2 as LC2; any other class, including nodata, is not
                                    // counted.
                                    if (intLC1.Contains((int)objLC.GetValue(intC, intR)))
                                    {
                                        // A class listed in both intLC1 and intLC2 is counted only
                                        // as LC1, because this branch is tested first.
                                        if (str1kmID == str1kmID_1)
                                            intLC1_1++;
                                        else if (str1kmID == str1kmID_2)
                                            intLC1_2++;
                                        else if (str1kmID == str1kmID_3)
                                            intLC1_3++;
                                        else if (str1kmID == str1kmID_4)
                                            intLC1_4++;
                                        else if (str1kmID == str1kmID_5)
                                            intLC1_5++;
                                        else if (str1kmID == str1kmID_6)
                                            intLC1_6++;
                                        else if (str1kmID == str1kmID_7)
                                            intLC1_7++;
                                        else if (str1kmID == str1kmID_8)
                                            intLC1_8++;
                                        else if (str1kmID == str1kmID_9)
                                            intLC1_9++;
                                    }
                                    else if (intLC2.Contains((int)objLC.GetValue(intC, intR)))
                                    {
                                        if (str1kmID == str1kmID_1)
                                            intLC2_1++;
                                        else if (str1kmID == str1kmID_2)
                                            intLC2_2++;
                                        else if (str1kmID == str1kmID_3)
                                            intLC2_3++;
                                        else if (str1kmID == str1kmID_4)
                                            intLC2_4++;
                                        else if (str1kmID == str1kmID_5)
                                            intLC2_5++;
                                        else if (str1kmID == str1kmID_6)
                                            intLC2_6++;
                                        else if (str1kmID == str1kmID_7)
                                            intLC2_7++;
                                        else if (str1kmID == str1kmID_8)
                                            intLC2_8++;
                                        else if (str1kmID == str1kmID_9)
                                            intLC2_9++;
                                    }
                                }
                            }
                        }
                        #endregion

                        // LC1 and LC2 hold totals over all nine tiles, which is the whole uphill
                        // region.
                        objRasterLC1.SetValue(Col, Row, intLC1_1 + intLC1_2 + intLC1_3 + intLC1_4 + intLC1_5 + intLC1_6 + intLC1_7 + intLC1_8 + intLC1_9);
                        objRasterLC2.SetValue(Col, Row, intLC2_1 + intLC2_2 + intLC2_3 + intLC2_4 + intLC2_5 + intLC2_6 + intLC2_7 + intLC2_8 + intLC2_9);

                        
                        m_1km_ID_list[Col, Row] = string.Join("$",str1kmID_1, str1kmID_2, str1kmID_3, str1kmID_4, str1kmID_5, str1kmID_6, str1kmID_7, str1kmID_8, str1kmID_9);

                        // Each per-tile count is at most 64 cells (8×8 per 1 km tile), so the byte
                        // cast never wraps.
                        m_LC0_A[Col, Row] = (byte)intLC1_1; m_LC0_B[Col, Row] = (byte)intLC2_1;
                        m_LC1_A[Col, Row] = (byte)intLC1_2; m_LC1_B[Col, Row] = (byte)intLC2_2;
                        m_LC2_A[Col, Row] = (byte)intLC1_3; m_LC2_B[Col, Row] = (byte)intLC2_3;
                        m_LC3_A[Col, Row] = (byte)intLC1_4; m_LC3_B[Col, Row] = (byte)intLC2_4;
                        m_LC4_A[Col, Row] = (byte)intLC1_5; m_LC4_B[Col, Row] = (byte)intLC2_5;
                        m_LC5_A[Col, Row] = (byte)intLC1_6; m_LC5_B[Col, Row] = (byte)intLC2_6;
                        m_LC6_A[Col, Row] = (byte)intLC1_7; m_LC6_B[Col, Row] = (byte)intLC2_7;
                        m_LC7_A[Col, Row] = (byte)intLC1_8; m_LC7_B[Col, Row] = (byte)intLC2_8;
                        m_LC8_A[Col, Row] = (byte)intLC1_9; m_LC8_B[Col, Row] = (byte)intLC2_9;
                    }
                }
            }

            String strcAsc1 = String.Format(strOutFolder + @"\DownAvgSlope.asc");
            String strcAsc2 = String.Format(strOutFolder + @"\LC1.asc");
            String strcAsc3 = String.Format(strOutFolder + @"\LC2.asc");


            // DownAvgSlope is written with five decimals, the count rasters as whole numbers, and
            // each gets the DEM's .prj.
            objRasterDownAvgSlope.Save(strcAsc1, "F5");
            File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strcAsc1, "prj"), true);

            objRasterLC1.Save(strcAsc2, "F0");
            File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strcAsc2, "prj"), true);

            objRasterLC2.Save(strcAsc3, "F0");
            File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strcAsc3, "prj"), true);

            // The CSV is appended to line by line, so a file left by an earlier run is deleted
            // first.
            String strcCsv = String.Format(strOutFolder + @"\grid125raw.csv");
            // File.Delete does nothing if the file is absent.
            File.Delete(strcCsv);
            
            Boolean blnTag = false;
            for (int r = 0; r < objDEM.NumRows; r++)
            {
                for (int c = 0; c < objDEM.NumCols; c++)
                {
                    // One CSV line is written per marked low cell, in row-major order, with no
                    // header.
                    if (objRasterALTATIA125minDEM.GetValue(c, r) == 1)
                    {
                        // The columns are: 125 m column ID, 125 m row ID, X, Y, elevation, LC1,
                        // LC2, average downstream slope, the nine tile IDs, the nine LC1 counts
                        // and the nine LC2 counts. The ID lists are "$"-joined in str1kmID_1..9
                        // order, followed by the 250 m ID and the 1 km ID.
                        string tmpStr = $"{ALTATIA_colID125(c)},{ALTATIA_rowID125(r)},{idx125_to_X(c)},{idx125_to_Y(r)},{objDEM.GetValue(c, r)},"
                            + $"{objRasterLC1.GetValue(c, r)},{objRasterLC2.GetValue(c, r)},{objRasterDownAvgSlope.GetValue(c, r)},"
                            + $"{m_1km_ID_list[c,r]},"
                            + $"{string.Join("$", m_LC0_A[c, r], m_LC1_A[c, r], m_LC2_A[c, r], m_LC3_A[c, r], m_LC4_A[c, r], m_LC5_A[c, r], m_LC6_A[c, r], m_LC7_A[c, r], m_LC8_A[c, r])},"
                            + $"{string.Join("$", m_LC0_B[c, r], m_LC1_B[c, r], m_LC2_B[c, r], m_LC3_B[c, r], m_LC4_B[c, r], m_LC5_B[c, r], m_LC6_B[c, r], m_LC7_B[c, r], m_LC8_B[c, r])},"
                            + $"{ALTATIA_ID_250m(ALTATIA_rowID_250m(ALTATIA_rowID125(r)), ALTATIA_colID_250m(ALTATIA_colID125(c)))},"
                            + $"{ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(r)), ALTATIA_colID_1km(ALTATIA_colID125(c)))}"
                            + Environment.NewLine;
                        // Each line opens, appends to and closes the file.
                        File.AppendAllText(strcCsv, tmpStr);
                    }
                }
            }
            Console.WriteLine(""); 
            Console.WriteLine($"{System.DateTime.Now.ToString("HH:mm:ss")} : END");
            Console.WriteLine("completed. press any key    ");
            Console.Title = "FloodIndex completed  ";
            Console.ReadKey(true);            
        }
        /// <summary>
        /// Gives the centre of the 250 m block holding 125 m cell (intC, intR). Columns 2k and 2k+1
        /// both map to X(2k) + 62.5, since X(2k+1) − 62.5 is the same value. Rows 2k and 2k+1 both
        /// map to Y(2k) − 62.5.
        /// </summary>
        public void get250CellCenterXY(int intC, int intR, ref double dblMap250X, ref double dblMap250Y)
        {
            if (intC % 2 == 0)
            {
                dblMap250X = idx125_to_X(intC) + 62.5;
            }
            else
            {
                dblMap250X = idx125_to_X(intC) - 62.5;
            }

            if (intR % 2 == 0)
            {
                dblMap250Y = idx125_to_Y(intR) - 62.5;
            }
            else
            {
                dblMap250Y = idx125_to_Y(intR) + 62.5;
            }
        }

        /// <summary>
        /// Finds the 2×2 block aligned on even indices that holds (intC, intR). It returns false if
        /// any block cell is already marked in tmp2x2. Otherwise it returns whether this cell
        /// equals the block minimum. Example: values 5, 3 / 3, 7 mark the top-right cell, and the
        /// bottom-left 3 then sees that mark and returns false.
        /// </summary>
        public bool isThisMinDEM(int intC, int intR, cRaster tmp2x2)
        {
            int[] cList;
            if ((intC % 2) == 0)
                cList = new int[] { intC, intC + 1 };
            else
                cList = new int[] { intC - 1, intC };

            int[] rList;
            if ((intR % 2) == 0)
                rList = new int[] { intR, intR + 1 };
            else
                rList = new int[] { intR - 1, intR };

            // The minimum starts at 99999, so a block whose values are all 99999 or more yields no
            // marked cell.
            double dblMin = 99999;
            foreach (int row in rList)
            {
                foreach (int col in cList)
                {
                    if (tmp2x2.GetValue(col, row) == 1) return false;
                    if (dblMin > m_DEM125[col, row]) dblMin = m_DEM125[col, row];
                }
            }
            return m_DEM125[intC, intR] == dblMin;
        }
        /// <summary>
        /// Integer arithmetic returned as float. Example: column 1120 gives 730063 + 140000 =
        /// 870063.
        /// </summary>
        public float idx125_to_X(int intC)
        {
            return 730063 + intC * 125;
        }
        /// <summary>
        /// Y falls as the row index grows. Example: row 80 gives 2149937 − 10000 = 2139937.
        /// </summary>
        public float idx125_to_Y(int intR)
        {
            return 2149937 - intR * 125;
        }
        public float idx250_to_X(int intC)
        {
            return 0;
        }
        public float idx250_to_Y(int intR)
        {
            return 0;
        }
        /// <summary>
        /// Row IDs count up from the bottom. Row 0 gives 5600, and row 5599 gives 1.
        /// </summary>
        public int ALTATIA_rowID125(int intR)
        {
            return c_intNumRows125 - (intR);
        }

        /// <summary>
        /// Column IDs are one-based.
        /// </summary>
        public int ALTATIA_colID125(int intC)
        {
            return intC + 1;
        }

        /// <summary>
        /// Groups eight 125 m IDs into one 1 km ID. IDs 1–8 give 1, 9–16 give 2, and 5600 gives
        /// floor(5599/8) + 1 = 700.
        /// </summary>
        public int ALTATIA_rowID_1km(int intALTATIA125rrrr)
        {
            return (int)Math.Floor((intALTATIA125rrrr - 1) / (double)8) + 1;
        }

        public int ALTATIA_colID_1km(int intALTATIA125cccc)
        {
            return (int)Math.Floor((intALTATIA125cccc - 1) / (double)8) + 1;
        }

        /// <summary>
        /// Zero-pads each part to three digits. Example: (700, 141) gives "700141".
        /// </summary>
        public string ALTATIA_ID1km(int intALTATIA1kmR, int intALTATIA1kmC)
        {
            return intALTATIA1kmR.ToString("000") + intALTATIA1kmC.ToString("000");
        }

        /// <summary>
        /// Groups two 125 m IDs into one 250 m ID. Example: 5600 gives floor(5599/2) + 1 = 2800.
        /// </summary>
        public int ALTATIA_rowID_250m(int intALTATIA125rrrr)
        {
            return (int)Math.Floor((intALTATIA125rrrr - 1) / (double)2) + 1;
        }

        public int ALTATIA_colID_250m(int intALTATIA125cccc)
        {
            return (int)Math.Floor((intALTATIA125cccc - 1) / (double)2) + 1;
        }

        /// <summary>
        /// Zero-pads each part to four digits. Example: (2800, 13) gives "28000013".
        /// </summary>
        public string ALTATIA_ID_250m(int intALTATIA_250R, int intALTATIA_250C)
        {
            return intALTATIA_250R.ToString("0000") + intALTATIA_250C.ToString("0000");
        }
        /// <summary>
        /// Flood-fills the eight neighbours of (intC2, intR2) inside the circle that are strictly
        /// higher than the current cell, and recurses from each. A cell is marked before its
        /// recursion, so it is entered once at most. The depth is bounded by the number of circle
        /// cells, about π·8² ≈ 200.
        /// </summary>
        public void updateHigh(int intC2, int intR2, cRaster tmpHigh, cRaster tmpInside)
        {
            int intC;
            int intR;

            //Left
            intC = intC2 - 1;
            intR = intR2 - 1;
            // These bounds are the fixed 125 m grid sizes, not tmpHigh's own dimensions.
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {
                    // Equal elevations do not spread the region; only strictly higher neighbours
                    // do.
                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }

            //Left
            intC = intC2 - 1;
            intR = intR2;
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {
                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }

            //Left
            intC = intC2 - 1;
            intR = intR2 + 1;
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {
                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }

            //Above
            intC = intC2;
            intR = intR2 - 1;
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {

                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }

            //Below
            intC = intC2;
            intR = intR2 + 1;
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {
                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }

            //Right
            intC = intC2 + 1;
            intR = intR2 - 1;
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {

                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }

            //Right
            intC = intC2 + 1;
            intR = intR2;
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {

                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }

            //Right
            intC = intC2 + 1;
            intR = intR2 + 1;
            if ((intC >= 0) && (intC < c_intNumCols125) && (intR >= 0) && (intR < c_intNumRows125))
            {
                if (tmpInside.GetValue(intC, intR) == 1 && tmpHigh.GetValue(intC, intR) != 1)
                {

                    if (m_DEM125[intC2, intR2] < m_DEM125[intC, intR])
                    {
                        tmpHigh.SetValue(intC, intR, 1);
                        updateHigh(intC, intR, tmpHigh, tmpInside);
                    }
                }
            }
        }
        /// <summary>
        /// Follows the flow-direction code one cell at a time: 1 east, 2 NE, 3 north, 4 NW, 5 west,
        /// 6 SW, 7 south, 8 SE (the row index grows southward). The walk continues through other
        /// tiles while inside the circle, but marks only cells whose 1 km ID equals str1kmTarget;
        /// the cells it passes in other tiles are set to 0. It stops when the next cell leaves the
        /// grid or the circle, or was passed before (a flow cycle). Each step adds one recursion
        /// level.
        /// </summary>
        public void updateDown(int intC2, int intR2, cRaster tmpFD, cRaster tmpDown, cRaster tmpInside, string str1kmTarget)
        {
            // The next cell follows from the flow-direction code of the current cell, using the
            // codes listed in the summary.
            int intC = 0;
            int intR = 0;
            if (tmpFD.GetValue(intC2, intR2) == 1)
            {
                intC = intC2 + 1;
                intR = intR2;
            }
            if (tmpFD.GetValue(intC2, intR2) == 2)
            {
                intC = intC2 + 1;
                intR = intR2 - 1;
            }
            if (tmpFD.GetValue(intC2, intR2) == 3)
            {
                intC = intC2;
                intR = intR2 - 1;
            }
            if (tmpFD.GetValue(intC2, intR2) == 4)
            {
                intC = intC2 - 1;
                intR = intR2 - 1;
            }
            if (tmpFD.GetValue(intC2, intR2) == 5)
            {
                intC = intC2 - 1;
                intR = intR2;
            }
            if (tmpFD.GetValue(intC2, intR2) == 6)
            {
                intC = intC2 - 1;
                intR = intR2 + 1;
            }
            if (tmpFD.GetValue(intC2, intR2) == 7)
            {
                intC = intC2;
                intR = intR2 + 1;
            }
            if (tmpFD.GetValue(intC2, intR2) == 8)
            {
                intC = intC2 + 1;
                intR = intR2 + 1;
            }

            int intSoongNumCols = tmpInside.NumCols;
            int intSoongNumRows = tmpInside.NumRows;

            // A step off the grid ends the walk.
            if ((intC >= 0) && (intC < intSoongNumCols) && (intR >= 0) && (intR < intSoongNumRows))
            {
                // A cell is treated as unvisited while it still holds the raster's NoDataValue. A
                // cell set to 1 or 0 stops the walk, which ends flow cycles.
                if (tmpInside.GetValue(intC, intR) == 1 && tmpDown.GetValue(intC, intR) == tmpDown.NoDataValue)
                {
                    string NewA_KID_Str = ALTATIA_ID1km(ALTATIA_rowID_1km(ALTATIA_rowID125(intR)), ALTATIA_colID_1km(ALTATIA_colID125(intC)));

                    if (str1kmTarget == NewA_KID_Str)
                    {
                        tmpDown.SetValue(intC, intR, 1);
                    }
                    else
                    {
                        // A 0 marks a passed cell outside the target tile. It is left out of the
                        // slope average but still blocks revisits.
                        tmpDown.SetValue(intC, intR, 0);
                    }
                    updateDown(intC, intR, tmpFD, tmpDown, tmpInside, str1kmTarget);
                }
            }
        }
    }
}
