/*
 * Runs a per-cell terrain analysis over a flow-direction grid and writes the results as ASCII
 * grids and a CSV. It also converts grid indices to 100 m and 400 m cell IDs and map coordinates,
 * and writes point lists for a 250 m grid. For each cell inside a fixed index window,
 * Do_step1_after20240801 first builds a disc mask around the cell. Within that mask it follows the
 * flow-direction path downstream with updateDown_after20240801 and grows the area of strictly
 * rising cells with updateHigh. From these it records the mean downstream slope and counts of
 * upslope land-cover cells. updateHigh and isThisMinDEM read m_DEM100, which holds real data only
 * after Do_step1_after20240801 has copied the DEM into it.
 */
using System;
using System.IO;
using System.Linq;

namespace Radar_to_ASC
{
    /// <summary>
    /// Per-run state lives in the fields below. They start as 1x1 arrays, and
    /// Do_step1_after20240801 replaces them with arrays sized to the flow-direction raster and
    /// indexed [col, row].
    /// </summary>
    class cUpdownZone_2023jeju
    {
        /// <summary>
        /// jeju_100_RRR, jeju_MapY and the bounds checks in updateHigh use these constants, not the
        /// raster's own size. With 192 rows, row 0 becomes RRR 192 and row 191 becomes RRR 1.
        /// </summary>
        private const int c_intNumCols = 117, c_intNumRows = 192;

        /// <summary>
        /// Radius in cells, compared with the Euclidean distance between cell centres. The mask
        /// loop only looks at cells at most 8 rows and 8 columns away, so any radius larger than
        /// that window gives the same result as the window itself.
        /// </summary>
        private float m_sndLimitCellDist;
        private double[,] m_DEM100 =new double[1, 1];
        /// <summary>
        /// For each analysed cell this holds the RRRCCC IDs of the cell and its eight neighbours
        /// joined with "$". Cells that are not analysed keep null here.
        /// </summary>
        private string[,] m_ADJ_ID_list = new string[1, 1];
        /// <summary>
        /// For each cell, the A array holds the count of upslope cells whose land-cover code is in
        /// intLC1, and the B array holds the count of all other upslope cells. LC1..LC8 hold the
        /// same two counts copied from neighbour 1..8.
        /// </summary>
        private byte[,] m_LC0_A = new byte[1, 1];
        private byte[,] m_LC0_B = new byte[1, 1];
        private byte[,] m_LC1_A = new byte[1, 1];
        private byte[,] m_LC1_B = new byte[1, 1];
        private byte[,] m_LC2_A = new byte[1, 1];
        private byte[,] m_LC2_B = new byte[1, 1];
        private byte[,] m_LC3_A = new byte[1, 1];
        private byte[,] m_LC3_B = new byte[1, 1];
        private byte[,] m_LC4_A = new byte[1, 1];
        private byte[,] m_LC4_B = new byte[1, 1];
        private byte[,] m_LC5_A = new byte[1, 1];
        private byte[,] m_LC5_B = new byte[1, 1];
        private byte[,] m_LC6_A = new byte[1, 1];
        private byte[,] m_LC6_B = new byte[1, 1];
        private byte[,] m_LC7_A = new byte[1, 1];
        private byte[,] m_LC7_B = new byte[1, 1];
        private byte[,] m_LC8_A = new byte[1, 1];
        private byte[,] m_LC8_B = new byte[1, 1];

        private int[] intLC1;
        private int[] intLC2;

        /// <summary>
        /// Prints sample ID conversions at and just past the grid edges before it stores the
        /// arguments. For example, jeju_100_CCC(116) is 117 and jeju_100_CCC(117) is 118;
        /// jeju_100_RRR(191) is 1 and jeju_100_RRR(192) is 0; jeju_400_CC(116) is 30;
        /// jeju_400_RRCC_fromHCLID(191, 116) is "0130".
        /// </summary>
        public cUpdownZone_2023jeju(float sndLimitCellDist, int[] tmpintLC1, int[] tmpintLC2)
        {
            Console.WriteLine(jeju_100_CCC(0));
            Console.WriteLine(jeju_100_CCC(1));

            Console.WriteLine(jeju_100_CCC( 116));
            Console.WriteLine(jeju_100_CCC( c_intNumCols));

            Console.WriteLine(jeju_100_RRR(0));
            Console.WriteLine(jeju_100_RRR(1));

            Console.WriteLine(jeju_100_RRR(191));
            Console.WriteLine(jeju_100_RRR(c_intNumRows));

            Console.WriteLine(jeju_400_CC(0));
            Console.WriteLine(jeju_400_CC(3));
            Console.WriteLine(jeju_400_CC(4));

            Console.WriteLine(jeju_400_CC(115));
            Console.WriteLine(jeju_400_CC(116));

            Console.WriteLine(jeju_400_RR(0));
            Console.WriteLine(jeju_400_RR(3));
            Console.WriteLine(jeju_400_RR(4));

            Console.WriteLine(jeju_400_RRCC(1,1));

            Console.WriteLine(jeju_400_RRCC_fromHCLID(0, 0));
            Console.WriteLine(jeju_400_RRCC_fromHCLID(191, 115));
            Console.WriteLine(jeju_400_RRCC_fromHCLID(191, 116));
            // These values are only stored here. The radius and intLC1 are read during the
            // analysis loop of Do_step1_after20240801.
            m_sndLimitCellDist = sndLimitCellDist;
            intLC1 = tmpintLC1;
            intLC2 = tmpintLC2;
        }
        /// <summary>
        /// All four rasters must share the DEM's grid, since every raster is indexed with the same
        /// (col, row). The DEM's directory must hold a .prj file with the same base name, because
        /// File.Copy throws if it is missing. File.Copy overwrites a target that already exists.
        /// </summary>
        public void Do_step1_after20240801(string strDEM ,string strFD, string strSLOPE,string strLC )
        {
            HCL.cRaster aRasterDEM = new HCL.cRaster();
            HCL.cRaster aRasterFD = new HCL.cRaster();
            HCL.cRaster aRasterSLOPE = new HCL.cRaster();
            HCL.cRaster aRasterLC = new HCL.cRaster();

            // The folder name is stamped to the minute. Two runs started in the same minute share
            // a folder, and the later one replaces the earlier one's files.
            string strOutFolderName = Path.GetDirectoryName(strDEM) + "\\out" + DateTime.Now.ToString("yyyyMMddHHmm");
            // The folder and its tag file are created only by the first run in a given minute.
            if (!Directory.Exists(strOutFolderName))
            {
                Directory.CreateDirectory(strOutFolderName);
                File.AppendAllText(strOutFolderName + "\\starttimetag.txt", "test");
            }

            Console.WriteLine("{0} : start", DateTime.Now.ToString("HH:mm:ss"));

            Console.WriteLine("Opening .. " + strDEM);
            aRasterDEM.Open(strDEM);

            Console.WriteLine("Opening .. " + strFD);
            aRasterFD.Open(strFD);

            Console.WriteLine("Opening .. " + strSLOPE);
            aRasterSLOPE.Open(strSLOPE);

            Console.WriteLine("Opening .. " + strLC);
            aRasterLC.Open(strLC);

            // Each output raster copies the DEM's size, origin, cell size and no-data value, so
            // the written .asc files line up with the DEM.
            HCL.cRaster CountTargetCell_LC1 = new HCL.cRaster(aRasterDEM.NumCols, aRasterDEM.NumRows, aRasterDEM.XllCorner, aRasterDEM.YllCorner, aRasterDEM.CellSize, aRasterDEM.NoDataValue);
            HCL.cRaster CountTargetCell_LC2 = new HCL.cRaster(aRasterDEM.NumCols, aRasterDEM.NumRows, aRasterDEM.XllCorner, aRasterDEM.YllCorner, aRasterDEM.CellSize, aRasterDEM.NoDataValue);

            HCL.cRaster downAvgSlope = new HCL.cRaster(aRasterDEM.NumCols, aRasterDEM.NumRows, aRasterDEM.XllCorner, aRasterDEM.YllCorner, aRasterDEM.CellSize, aRasterDEM.NoDataValue);

            m_DEM100 = new double[aRasterFD.NumCols, aRasterFD.NumRows];
            m_ADJ_ID_list = new string[aRasterFD.NumCols, aRasterFD.NumRows];


            m_LC0_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC0_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC1_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC1_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC2_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC2_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC3_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC3_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC4_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC4_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC5_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC5_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC6_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC6_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC7_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC7_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC8_A = new byte[aRasterFD.NumCols, aRasterFD.NumRows];
            m_LC8_B = new byte[aRasterFD.NumCols, aRasterFD.NumRows];



            // Copies the DEM into m_DEM100 as [col, row]. updateHigh and isThisMinDEM read
            // elevations from this array instead of from the raster.
            for (int intR = 0; intR < aRasterDEM.NumRows; intR++)
            {
                Console.Write(string.Format("read asc to array {0}/{1} ", intR, aRasterDEM.NumRows));
                // Moving the cursor back to column 0 makes the next progress text overwrite this
                // line.
                Console.CursorLeft = 0;
                for (int intC = 0; intC < aRasterDEM.NumCols; intC++)
                {
                    m_DEM100[intC, intR] = aRasterDEM.GetValue(intC, intR);
                }
            }
            bool isFocus = false;
            for (int intR = 0; intR < aRasterDEM.NumRows; intR++)
            {
                Console.Write(string.Format("data filtering {0}/{1} ", intR, aRasterDEM.NumRows));
                Console.CursorLeft = 0;
                for (int intC = 0; intC < aRasterDEM.NumCols; intC++)
                {
                    isFocus = false;
                
                }
            }
            Console.WriteLine("data analysis in ALTATIA ID(100m)              ");

            //데이터 분석
            for (int intR = 0; intR < aRasterDEM.NumRows; intR++)
            {
                Console.WriteLine(string.Format("data analysis {0}/{1}",intR, aRasterDEM.NumRows));
                int intR2 = intR;
                for (int intC = 0; intC < aRasterDEM.NumCols; intC++)
                {
                    // Only cells with CCC 35..102 and RRR 2..190 are analysed, which is intC
                    // 34..101 and intR 2..190. Every analysed cell therefore has all eight
                    // neighbours inside the 117x192 grid. Skipped cells keep 0 in the LC0 arrays
                    // and null in m_ADJ_ID_list.
                    if (!(jeju_100_CCC(intC) >= 35 && jeju_100_CCC(intC) <= 102 && jeju_100_RRR(intR) >= 2 && jeju_100_RRR(intR) <= 190)) continue;
                    int intC2 = intC;
                    //제외마스크만들기
                    HCL.cRaster tmphclMask_shouldbeExcluded = new HCL.cRaster(aRasterDEM.NumCols, aRasterDEM.NumRows, aRasterDEM.XllCorner, aRasterDEM.YllCorner, aRasterDEM.CellSize, aRasterDEM.NoDataValue);
                    // Marks with 1 every cell within the radius of the focus cell, clipped to the
                    // 17x17 square around it. This mask limits both the downstream walk and the
                    // upslope growth. With radius 3, the offset (3,0) at distance 3 and the offset
                    // (2,2) at distance 2.83 are marked, but the offset (3,1) at distance 3.16 is
                    // not.
                    for (int intR3 = 0; intR3 < aRasterDEM.NumRows; intR3++)
                    {
                        if (intR - intR3 > 8 || intR3 - intR > 8) continue;
                        for (int intC3 = 0; intC3 < aRasterDEM.NumCols; intC3++)
                        {
                            if (intC - intC3 > 8 || intC3 - intC > 8) continue;
                            bool isFocusInside = false;
                            double dblDistCell;
                            // Raising to the power 0.5 takes the square root, so this is the
                            // straight-line distance in cells.
                            dblDistCell = Math.Pow(Math.Pow((double)intC - (double)intC3, 2) + Math.Pow((double)intR - (double)intR3, 2), 0.5);
                            if (dblDistCell <= m_sndLimitCellDist)
                            {
                                tmphclMask_shouldbeExcluded.SetValue(intC3, intR3, 1);
                            }
                        }
                    }
                    //하류마스크만들기
                    HCL.cRaster tmpDown = new HCL.cRaster(aRasterDEM.NumCols, aRasterDEM.NumRows, aRasterDEM.XllCorner, aRasterDEM.YllCorner, aRasterDEM.CellSize, aRasterDEM.NoDataValue);
                    // The focus cell is marked first. It therefore always counts in the slope
                    // average, so the divisor is at least 1, and a flow path that comes back to it
                    // stops there.
                    tmpDown.SetValue(intC2, intR2, 1);
                    // updateDown_after20240801 marks a cell only when that cell's current value,
                    // as text, equals this string.
                    string str100mTarget = "-9999";

                    // Only the eight direct neighbours are given -9999 here. When the flow path
                    // reaches one of them, its value matches the target string and it is marked 1.
                    tmpDown.SetValue(intC2 - 1, intR2 - 1, -9999);
                    tmpDown.SetValue(intC2 - 1, intR2 , -9999);
                    tmpDown.SetValue(intC2 - 1, intR2 + 1, -9999);
                    tmpDown.SetValue(intC2, intR2 - 1, -9999);
                    tmpDown.SetValue(intC2, intR2 + 1, -9999);
                    tmpDown.SetValue(intC2 + 1, intR2 - 1, -9999);
                    tmpDown.SetValue(intC2 + 1, intR2 , -9999);
                    tmpDown.SetValue(intC2 + 1, intR2 + 1, -9999);

                    updateDown_after20240801(intC2, intR2, aRasterFD, tmpDown, tmphclMask_shouldbeExcluded, str100mTarget);


                    //하류의 경사도 및 길이 확인
                    double dblDownSlope_sum = 0;
                    int intDownSlope_length = 0;
                    // Scans the whole grid for cells marked 1. These are the focus cell plus the
                    // downstream cells the walk marked.
                    for (int intR3 = 0; intR3 < aRasterDEM.NumRows; intR3++)
                    {
                        for (int intC3 = 0; intC3 < aRasterDEM.NumCols; intC3++)
                        {
                            if (tmpDown.GetValue(intC3, intR3) == 1)
                            {
                                dblDownSlope_sum += aRasterSLOPE.GetValue(intC3, intR3);
                                intDownSlope_length++;
                            }

                        }
                    }
                    // The mean slope over the marked cells. For example, a focus slope of 4 and
                    // one downstream cell with slope 6 give 10 / 2 = 5.
                    downAvgSlope.SetValue(intC2, intR2, dblDownSlope_sum / intDownSlope_length);
                    if (intDownSlope_length > 4)
                        Console.WriteLine(string.Format("FD path long >4 cells {0}", intDownSlope_length));


                    //상류마스크만들기
                    HCL.cRaster tmpHigh = new HCL.cRaster(aRasterDEM.NumCols, aRasterDEM.NumRows, aRasterDEM.XllCorner, aRasterDEM.YllCorner, aRasterDEM.CellSize, aRasterDEM.NoDataValue);
                    // Marking the focus cell first keeps updateHigh from adding it again.
                    tmpHigh.SetValue(intC2, intR2, 1);
                    updateHigh(intC2, intR2, tmpHigh, tmphclMask_shouldbeExcluded);
                    // Writes debug grids for one cell only. Row 45 and column 57 give RRR 147 and
                    // CCC 058, which is the ID "147058".
                    if (jeju_100_RRRCCC_fromHCLID(intR2, intC2) == "147058")
                    {
                        string strTmpName = $"x{intC2}_y{intR2}_rrrccc_is_{jeju_100_RRRCCC_fromHCLID(intR2, intC2)}_radius" + m_sndLimitCellDist;
                        string strCheckFile = string.Format("{0}\\{1}_CircleInside.asc", strOutFolderName, strTmpName);
                        tmphclMask_shouldbeExcluded.Save(strCheckFile, "F0");
                        System.IO.File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strCheckFile, "prj"), true);


                        string strCheckFile2 = string.Format("{0}\\{1}_Down.asc", strOutFolderName, strTmpName);
                        tmpDown.Save(strCheckFile2, "F0");
                        System.IO.File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strCheckFile2, "prj"), true);


                        string strCheckFile3 = string.Format("{0}\\{1}_High.asc", strOutFolderName, strTmpName);
                        tmpHigh.Save(strCheckFile3, "F0");
                        System.IO.File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strCheckFile3, "prj"), true);

                        string strCheckFile4 = string.Format("{0}\\{1}_FD.asc", strOutFolderName, strTmpName);
                        // This saves the whole flow-direction raster, not a clipped part.
                        aRasterFD.Save(strCheckFile4, "F0");
                        System.IO.File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strCheckFile4, "prj"), true);

                    }
                    int intCellMask = 0;
                    int intCellMask_notLC1 = 0;

                    // Neighbour IDs are taken in a fixed order: the focus cell, then clockwise
                    // from the row above (up, up-right, right, down-right, down, down-left, left,
                    // up-left). The neighbour copies LC1..LC8 below use the same order.
                    string strTmpRR0 = jeju_100_RRRCCC_fromHCLID(intR2, intC2);
                    int intR2_c1 = 0, intR2_c0 = 0;
                    string strTmpRR1 = jeju_100_RRRCCC_fromHCLID(intR2 - 1, intC2);
                    int intR2_c3 = 0, intR2_c2 = 0;
                    string strTmpRR2 = jeju_100_RRRCCC_fromHCLID(intR2 - 1, intC2 + 1);
                    int intR2_c5 = 0, intR2_c4 = 0;
                    string strTmpRR3 = jeju_100_RRRCCC_fromHCLID(intR2, intC2 + 1);
                    int intR2_c7 = 0, intR2_c6 = 0;
                    string strTmpRR4 = jeju_100_RRRCCC_fromHCLID(intR2 + 1, intC2 + 1);
                    int intR2_c9 = 0, intR2_c8 = 0;
                    string strTmpRR5 = jeju_100_RRRCCC_fromHCLID(intR2 + 1, intC2);
                    int intR2_c11 = 0, intR2_c10 = 0;
                    string strTmpRR6 = jeju_100_RRRCCC_fromHCLID(intR2 + 1, intC2 - 1);
                    int intR2_c13 = 0, intR2_c12 = 0;
                    string strTmpRR7 = jeju_100_RRRCCC_fromHCLID(intR2, intC2 - 1);
                    int intR2_c15 = 0, intR2_c14 = 0;
                    string strTmpRR8 = jeju_100_RRRCCC_fromHCLID(intR2 - 1, intC2 - 1);
                    //상류마스크개수
                    for (int intR3 = 0; intR3 < aRasterDEM.NumRows; intR3++)
                    {
                        if (intR2 - intR3 > 8 || intR3 - intR2 > 8) continue;

                        for (int intC3 = 0; intC3 < aRasterDEM.NumCols; intC3++)
                        {
                            if (intC2 - intC3 > 8 || intC3 - intC2 > 8) continue;
                            if (tmpHigh.GetValue(intC3, intR3) == 1)
                            {
                                // The land-cover value is cast to int, which drops any fractional
                                // part before it is looked up in intLC1.
                                if (intLC1.Contains((int)aRasterLC.GetValue(intC3, intR3)))
                                    intCellMask++;
                                else
                                    intCellMask_notLC1++;
                            }
                        }
                    }
                    CountTargetCell_LC1.SetValue(intC2, intR2, intCellMask);
                    CountTargetCell_LC2.SetValue(intC2, intR2, intCellMask_notLC1);
                    m_ADJ_ID_list[intC2, intR2] = string.Join("$",strTmpRR0,
                       strTmpRR1,
                        strTmpRR2,
                       strTmpRR3,
                        strTmpRR4,
                       strTmpRR5,
                       strTmpRR6,
                       strTmpRR7,
                        strTmpRR8
                        );

                    // The byte cast keeps only the low 8 bits in an unchecked context. The 17x17
                    // window can hold up to 289 marked cells, and any count above 255 wraps.
                    m_LC0_A[intC2, intR2] = (byte)intCellMask;
                    m_LC0_B[intC2, intR2] = (byte)intCellMask_notLC1;
                }
            }
            // Copies each cell's neighbour counts into LC1..LC8. For example, m_LC3_A[c, r] is
            // m_LC0_A[c+1, r], the cell to the right. The outermost rows and columns are skipped
            // and stay 0.
            for (int intR = 1; intR < aRasterDEM.NumRows-1; intR++)
            {
                for (int intC = 1; intC < aRasterDEM.NumCols-1; intC++)
                {
                    m_LC1_A[intC, intR] = m_LC0_A[intC, intR-1];
                    m_LC1_B[intC, intR] = m_LC0_B[intC, intR-1];

                    m_LC2_A[intC, intR] = m_LC0_A[intC+1, intR - 1];
                    m_LC2_B[intC, intR] = m_LC0_B[intC+1, intR - 1];

                    m_LC3_A[intC, intR] = m_LC0_A[intC+1, intR ];
                    m_LC3_B[intC, intR] = m_LC0_B[intC+1, intR ];

                    m_LC4_A[intC, intR] = m_LC0_A[intC+1, intR + 1];
                    m_LC4_B[intC, intR] = m_LC0_B[intC+1, intR + 1];

                    m_LC5_A[intC, intR] = m_LC0_A[intC, intR + 1];
                    m_LC5_B[intC, intR] = m_LC0_B[intC, intR + 1];

                    m_LC6_A[intC, intR] = m_LC0_A[intC-1, intR + 1];
                    m_LC6_B[intC, intR] = m_LC0_B[intC-1, intR + 1];

                    m_LC7_A[intC, intR] = m_LC0_A[intC-1, intR ];
                    m_LC7_B[intC, intR] = m_LC0_B[intC-1, intR ];

                    m_LC8_A[intC, intR] = m_LC0_A[intC-1, intR - 1];
                    m_LC8_B[intC, intR] = m_LC0_B[intC-1, intR - 1];

                }
            }
            // The mean downstream slope per analysed cell is written with five decimals.
            string strResultDown_AVG_SLOPE = string.Format("{0}\\DownAvgSlope.asc", strOutFolderName);
            // These files hold the upstream counts for group 1 and for all other land cover.
            string strResultLC1 = string.Format("{0}\\LC1.asc", strOutFolderName);
            string strResultLC2 = string.Format("{0}\\LC2.asc", strOutFolderName);



            downAvgSlope.Save(strResultDown_AVG_SLOPE, "F5");
            System.IO.File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strResultDown_AVG_SLOPE, "prj"), true);

            CountTargetCell_LC1.Save(strResultLC1, "F0");
            System.IO.File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strResultLC1, "prj"), true);

            CountTargetCell_LC2.Save(strResultLC2, "F0");
            System.IO.File.Copy(Path.ChangeExtension(strDEM, "prj"), Path.ChangeExtension(strResultLC2, "prj"), true);


            // The CSV is appended one cell per call and has no header, so a leftover file with the
            // same name is deleted first.
            string strDraw2 = string.Format("{0}\\jeju_100raw.csv", strOutFolderName);
            // File.Delete does not throw when the file is absent, so a first run also works.
            File.Delete(strDraw2);

            bool isFirst = false;
            Console.WriteLine(strDraw2);

            for (int intR = 0; intR < aRasterDEM.NumRows; intR++)
            {

                Console.Write(intR);
                Console.CursorLeft = 0;

                for (int intC = 0; intC < aRasterDEM.NumCols; intC++)
                {
                    bool isFirst2 = true;
                    // Each line holds the RRRCCC ID, the intLC1 count, the other count, the mean
                    // downstream slope, the neighbour IDs, and the nine A and nine B counts. Lists
                    // inside a field are joined with "$" so they do not add extra commas. A null
                    // neighbour list prints as an empty field.
                    string strOut = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}" ,
                        jeju_100_RRRCCC_fromHCLID(intR, intC),
                        CountTargetCell_LC1.GetValue(intC, intR),
                        CountTargetCell_LC2.GetValue(intC, intR),
                        downAvgSlope.GetValue(intC, intR),
                        m_ADJ_ID_list[intC, intR],
                        string.Join("$", m_LC0_A[intC, intR], m_LC1_A[intC, intR], m_LC2_A[intC, intR], m_LC3_A[intC, intR], m_LC4_A[intC, intR], m_LC5_A[intC, intR], m_LC6_A[intC, intR], m_LC7_A[intC, intR], m_LC8_A[intC, intR]),
                        string.Join("$", m_LC0_B[intC, intR], m_LC1_B[intC, intR], m_LC2_B[intC, intR], m_LC3_B[intC, intR], m_LC4_B[intC, intR], m_LC5_B[intC, intR], m_LC6_B[intC, intR], m_LC7_B[intC, intR], m_LC8_B[intC, intR]),
                        Environment.NewLine);

                    // The file is appended once per cell, so the file is opened and closed 117 x
                    // 192 = 22464 times for a full grid.
                    File.AppendAllText(strDraw2, strOut);

                }
            }
            Console.WriteLine();


            Console.WriteLine("{0} : END", DateTime.Now.ToString("HH:mm:ss"));
            Console.WriteLine("completed. press any key    ");
            Console.Title = "FloodIndex completed  ";
            // The method blocks here until a key is pressed.
            Console.ReadKey(true);
        }
        /// <summary>
        /// Returns true when the cell has the lowest m_DEM100 value in its even-aligned 2x2 block.
        /// It returns false as soon as any block cell is 1 in tmp2x2. When several cells share the
        /// minimum, each of them returns true.
        /// </summary>
        public bool isThisMinDEM(int intC, int intR, HCL.cRaster tmp2x2)
        {
            int[] intCell_ColIndex;
            int[] intCell_RowIndex;
            // Even indices pair with the next index and odd indices with the previous one. For
            // example, column 5 and row 2 give columns {4, 5} and rows {2, 3}.
            if (intC % 2 == 0)
                intCell_ColIndex = new int[] { intC, intC + 1 };
            else
                intCell_ColIndex = new int[] { intC - 1, intC };
            if (intR % 2 == 0)
                intCell_RowIndex = new int[] { intR, intR + 1 };
            else
                intCell_RowIndex = new int[] { intR - 1, intR };

            // Any elevation below this start value becomes the block minimum.
            double dblMinDEM = 99999;

            foreach (int intR2 in intCell_RowIndex)
            {
                foreach (int intC2 in intCell_ColIndex)
                {
                    if (tmp2x2.GetValue(intC2, intR2) == 1) return false;
                    if (dblMinDEM > m_DEM100[intC2, intR2])
                        dblMinDEM = m_DEM100[intC2, intR2];
                }
            }
            if (m_DEM100[intC, intR] == dblMinDEM)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The column index is shifted by one before scaling by 100. Column 0 gives 902850, and
        /// column 116 gives 914450.
        /// </summary>
        public int jeju_MapX(int intC_HCL)
        {
            return (intC_HCL + 1) * 100 + 902750;
        }
        /// <summary>
        /// Rows are counted from the bottom. Row 0 gives 1504950, and row 191 gives 1485850.
        /// </summary>
        public int jeju_MapY(int intR_HCL)
        {
            return ((c_intNumRows - intR_HCL) * 100 )+ 1485750;
        }
        /// <summary>
        /// Gives a 1-based column number: 0 becomes 1, and 116 becomes 117.
        /// </summary>
        public int jeju_100_CCC(int intC_HCL)
        {
            return intC_HCL + 1;
        }
        /// <summary>
        /// Gives a row number counted from the bottom edge: 0 becomes 192, and 191 becomes 1.
        /// </summary>
        public int jeju_100_RRR(int intR_HCL)
        {
            return c_intNumRows - intR_HCL;
        }

        /// <summary>
        /// Both parts are zero-padded to three digits. Row 191 and column 0 give "001001".
        /// </summary>
        public string jeju_100_RRRCCC_fromHCLID(int intR_HCL, int intC_HCL)
        {
            return jeju_100_RRR(intR_HCL).ToString("000") + jeju_100_CCC(intC_HCL).ToString("000");
        }

        /// <summary>
        /// Integer division truncates. For example, 903000 and 903399 both give 1, and 903400 gives
        /// 2.
        /// </summary>
        public int jeju_400_CC_fromMap(int mapX)
        {
            return ((mapX - 903000) / 400) + 1;
        }
        /// <summary>
        /// Integer division truncates here too. For example, 1486000 and 1486399 both give 1, and
        /// 1486400 gives 2.
        /// </summary>
        public int jeju_400_RR_fromMap(int mapY)
        {
            return ((mapY - 1486000) / 400) + 1;
        }
        /// <summary>
        /// Each 400 m column spans four grid columns. Columns 0..3 give 1, column 4 gives 2, and
        /// column 116 gives 30.
        /// </summary>
        public int jeju_400_CC(int intC_HCL)
        {

            return (intC_HCL / 4) + 1;
        }
        /// <summary>
        /// Each 400 m row spans four grid rows, numbered from the top down. Rows 0..3 give 48, row
        /// 4 gives 47, and row 191 gives 1.
        /// </summary>
        public int jeju_400_RR(int intR_HCL)
        {

            return 48 - intR_HCL / 4;
        }
        /// <summary>
        /// Joins the two-digit 400 m row and column. Row 0 and column 0 give "4801". A part above
        /// 99 prints with more digits, so the ID gets longer.
        /// </summary>
        public string jeju_400_RRCC_fromHCLID(int intR_HCL, int intC_HCL)
        {
            return jeju_400_RR(intR_HCL).ToString("00") + jeju_400_CC(intC_HCL).ToString("00");
        }
        /// <summary>
        /// Each value is padded to at least two digits. For example, (1, 1) gives "0101".
        /// </summary>
        public string jeju_400_RRCC(int intRR, int intCC)
        {
            return intRR.ToString("00") + intCC.ToString("00");
        }
        /// <summary>
        /// Marks, depth first, every cell in the mask that can be reached from the starting cell by
        /// steps to one of the 8 neighbours, where each step goes strictly higher than the cell
        /// before it. A neighbour with equal elevation is not added. Each cell is set to 1 before
        /// the recursive call, so it is entered at most once, and recursion depth stays within the
        /// mask's cell count. The order of the eight checks does not change the final set.
        /// </summary>
        public void updateHigh(int intC2, int intR2, HCL.cRaster tmpHigh, HCL.cRaster tmpInside)
        {

            if (jeju_100_RRRCCC_fromHCLID(intR2, intC2) == "147058")
                Console.WriteLine(string.Format("in updateHigh ,rrrccc={0}", jeju_100_RRRCCC_fromHCLID(intR2, intC2)));
            // The neighbours are checked in this order: up-left, left, down-left, up, down,
            // up-right, right, down-right.
            int tmpC = intC2 - 1, tmpR = intR2 - 1;

            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)                
                if (tmpInside.GetValue(tmpC, tmpR) == 1)
                    if (tmpHigh.GetValue(tmpC, tmpR) != 1)
                        if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                        {
                            tmpHigh.SetValue(tmpC, tmpR, 1);
                            updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                        }

            tmpC = intC2 - 1;
            tmpR = intR2;
            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)
                if (tmpInside.GetValue(tmpC, tmpR) == 1)
                        if (tmpHigh.GetValue(tmpC, tmpR) != 1)
                            if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                            {
                                tmpHigh.SetValue(tmpC, tmpR, 1);
                                updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                        }

            tmpC = intC2 - 1;
            tmpR = intR2 + 1;
            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)
                    if (tmpInside.GetValue(tmpC, tmpR) == 1)
                        if (tmpHigh.GetValue(tmpC, tmpR) != 1) 
                            if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                            {
                                tmpHigh.SetValue(tmpC, tmpR, 1);
                                updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                    }
            
            tmpC = intC2;
            tmpR = intR2 - 1;
            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)
                    if (tmpInside.GetValue(tmpC, tmpR) == 1)      
                        if (tmpHigh.GetValue(tmpC, tmpR) != 1) 
                        if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                        {
                            tmpHigh.SetValue(tmpC, tmpR, 1);
                            updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                    }

            tmpC = intC2;
            tmpR = intR2 + 1;
            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)
                if (tmpInside.GetValue(tmpC, tmpR) == 1)
                    if (tmpHigh.GetValue(tmpC, tmpR) != 1)
                        if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                        {
                            tmpHigh.SetValue(tmpC, tmpR, 1);
                            updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                        }

            tmpC = intC2 + 1;
            tmpR = intR2 - 1;
            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)
                if (tmpInside.GetValue(tmpC, tmpR) == 1)
                    if (tmpHigh.GetValue(tmpC, tmpR) != 1)
                        if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                        {
                            tmpHigh.SetValue(tmpC, tmpR, 1);
                            updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                        }

            tmpC = intC2 + 1;
            tmpR = intR2;
            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)
                if (tmpInside.GetValue(tmpC, tmpR) == 1)
                    if (tmpHigh.GetValue(tmpC, tmpR) != 1)
                        if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                        {
                            tmpHigh.SetValue(tmpC, tmpR, 1);
                            updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                        }

            tmpC = intC2 + 1;
            tmpR = intR2 + 1;
            if (tmpC >= 0 && tmpC < c_intNumCols && tmpR >= 0 && tmpR < c_intNumRows)
                if (tmpInside.GetValue(tmpC, tmpR) == 1)
                    if (tmpHigh.GetValue(tmpC, tmpR) != 1)
                        if (m_DEM100[intC2, intR2] < m_DEM100[tmpC, tmpR])
                        {
                            tmpHigh.SetValue(tmpC, tmpR, 1);
                            updateHigh(tmpC, tmpR, tmpHigh, tmpInside);
                        }
        }

        /// <summary>
        /// Follows the same flow-direction chain as updateDown_after20240801. It marks a cell only
        /// when the cell's 400 m RRCC ID equals str400mTarget. This version does not check tmpDown,
        /// so the walk ends only when the next cell is outside the grid or the mask.
        /// </summary>
        public void updateDown_upto20240801(int intC2, int intR2, HCL.cRaster tmpFD, HCL.cRaster tmpDown, HCL.cRaster tmpInside, string str400mTarget)
        {
            if (jeju_100_RRRCCC_fromHCLID(intR2, intC2) == "148057")
            {
                Console.WriteLine("detail info..");
            }

            // The index is the flow-direction code and the entry is its arrow. Code 1 is right, 2
            // up-right, 3 up, 4 up-left, 5 left, 6 down-left, 7 down and 8 down-right, matching
            // the moves below.
            char[] chrDips = new char[] { ' ', '→', '↗', '↑', '↖', '←', '↙', '↓', '↘' };

            int intTmpC = 0;
            int intTmpR = 0;

            // The code is cast to int. A code outside 1..8 leaves the target at (0, 0).
            int intMinDip = (int)tmpFD.GetValue(intC2, intR2);
            if (intMinDip == 1)
            {
                intTmpC = intC2 + 1;
                intTmpR = intR2;
            }
            if (intMinDip == 2)
            {
                intTmpC = intC2 + 1;
                intTmpR = intR2 - 1;

            }
            if (intMinDip == 3)
            {
                intTmpC = intC2;
                intTmpR = intR2 - 1;

            }
            if (intMinDip == 4)
            {
                intTmpC = intC2 - 1;
                intTmpR = intR2 - 1;

            }
            if (intMinDip == 5)
            {
                intTmpC = intC2 - 1;
                intTmpR = intR2;

            }
            if (intMinDip == 6)
            {
                intTmpC = intC2 - 1;
                intTmpR = intR2 + 1;

            }
            if (intMinDip == 7)
            {
                intTmpC = intC2;
                intTmpR = intR2 + 1;

            }
            if (intMinDip == 8)
            {
                intTmpC = intC2 + 1;
                intTmpR = intR2 + 1;

            }

            int intMaskC = tmpInside.NumCols;
            int intMaskR = tmpInside.NumRows;

            if (intTmpC >= 0 && intTmpC < intMaskC && intTmpR >= 0 && intTmpR < intMaskR && tmpInside.GetValue(intTmpC, intTmpR) == 1)
            {
                // For example, the target "4715" matches rows 4..7 and columns 56..59. In those
                // rows jeju_400_RR gives 47, and in those columns jeju_400_CC gives 15.
                if (str400mTarget == jeju_400_RRCC_fromHCLID(intTmpR, intTmpC))
                    tmpDown.SetValue(intTmpC, intTmpR, 1);

                // The walk continues past cells that do not match, so a matching cell further down
                // the path can still be marked.
                updateDown_upto20240801(intTmpC, intTmpR, tmpFD, tmpDown, tmpInside, str400mTarget);

            }
        }
        /// <summary>
        /// This follows the flow-direction chain from (intC2, intR2) while it stays inside the
        /// radius mask. A cell is set to 1 only if its current value prints as strMaskTarget. The
        /// walk stops at a cell already set to 1, so a cycle in the flow directions ends there.
        /// </summary>
        public void updateDown_after20240801(int intC2, int intR2, HCL.cRaster tmpFD, HCL.cRaster tmpDown, HCL.cRaster tmpInside, string strMaskTarget)
        {
            if (jeju_100_RRRCCC_fromHCLID(intR2, intC2) == "148057")
            {
                Console.WriteLine("detail info..");
            }

            char[] chrDips = new char[] { ' ', '→', '↗', '↑', '↖', '←', '↙', '↓', '↘' };

            int intTmpC = 0;
            int intTmpR = 0;

            // A code outside 1..8 leaves the target at (0, 0). Analysed cells are at column 34 or
            // more, so (0, 0) is outside their mask and the walk ends.
            int intMinDip = (int)tmpFD.GetValue(intC2, intR2);
            if (intMinDip == 1)
            {
                intTmpC = intC2 + 1;
                intTmpR = intR2;
            }
            if (intMinDip == 2)
            {
                intTmpC = intC2 + 1;
                intTmpR = intR2 - 1;

            }
            if (intMinDip == 3)
            {
                intTmpC = intC2;
                intTmpR = intR2 - 1;

            }
            if (intMinDip == 4)
            {
                intTmpC = intC2 - 1;
                intTmpR = intR2 - 1;

            }
            if (intMinDip == 5)
            {
                intTmpC = intC2 - 1;
                intTmpR = intR2;

            }
            if (intMinDip == 6)
            {
                intTmpC = intC2 - 1;
                intTmpR = intR2 + 1;

            }
            if (intMinDip == 7)
            {
                intTmpC = intC2;
                intTmpR = intR2 + 1;

            }
            if (intMinDip == 8)
            {
                intTmpC = intC2 + 1;
                intTmpR = intR2 + 1;

            }
            int intMaskC = tmpInside.NumCols;
            int intMaskR = tmpInside.NumRows;
            // The tmpDown check also stops the walk when the path reaches the focus cell, which
            // the caller marked 1.
            if (intTmpC >= 0 && intTmpC < intMaskC && intTmpR >= 0 && intTmpR < intMaskR && tmpInside.GetValue(intTmpC, intTmpR) == 1 && tmpDown.GetValue(intTmpC, intTmpR) != 1)
            {
                // The stored value is compared as text. A neighbour the caller set to -9999 prints
                // as "-9999", which matches the target string the caller passes.
                if (strMaskTarget == tmpDown.GetValue(intTmpC, intTmpR).ToString())
                    tmpDown.SetValue(intTmpC, intTmpR, 1);

                // The walk goes on from the next cell whether or not that cell was marked.
                updateDown_after20240801(intTmpC, intTmpR, tmpFD, tmpDown, tmpInside, strMaskTarget);
            }
        }


    }
    /// <summary>
    /// Writes the 250 m cells, and one cell per 4x4 block, as "id,x,y" lines with the 250 m grid
    /// helpers of cFDIR_Analysis.
    /// </summary>
    class c_flood_index_250_1000
    {

        /// <summary>
        /// Output goes to an "out" folder next to the input file. This method does not create that
        /// folder, so File.WriteAllText throws if the folder is missing.
        /// </summary>
        public void make250and1000CSV_20211209(string strFD)
        {
            HCL.cRaster aRasterFD = new HCL.cRaster();
            Console.WriteLine("Opening .. " + strFD);
            aRasterFD.Open(strFD);
            string strOutFolderName = Path.GetDirectoryName(strFD) + "\\out";
            
            string strSQLout = string.Format("{0}\\250point.csv", strOutFolderName);

            // Writing the header replaces any existing 250point.csv. The rows are appended
            // afterwards.
            File.WriteAllText(strSQLout, $"id,x,y{Environment.NewLine}", System.Text.Encoding.ASCII);

            cFDIR_Analysis cFDIR = new cFDIR_Analysis();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int intR2 = 0; intR2 < aRasterFD.NumRows; intR2++)
            {
                Console.Write(string.Format("SQL250 . data now {0}/{1}        ", intR2, aRasterFD.NumRows));
                Console.CursorLeft = 0;
                for (int intC2 = 0; intC2 < aRasterFD.NumCols; intC2++)
                {
                    // The rows are built in memory and written in a single append after the loop.
                    sb.Append(string.Format("{0},{1},{2}{3}", cFDIR.row_col_ID(intC2, intR2), cFDIR.idx250_to_X_temp(intC2), cFDIR.idx250_to_Y_temp(intR2), Environment.NewLine));
                }
            }
            File.AppendAllText(strSQLout, sb.ToString(), System.Text.Encoding.ASCII);

            string strSQLout2 = string.Format("{0}\\1000.csv", strOutFolderName);

            // With Encoding.UTF8, File.WriteAllText starts the file with a byte order mark, which
            // 250point.csv does not get because it is written as ASCII.
            File.WriteAllText(strSQLout2, $"id,x,y{Environment.NewLine}", System.Text.Encoding.UTF8);

            System.Text.StringBuilder sb1000 = new System.Text.StringBuilder();
            // Stepping by 4 takes the top-left cell of each 4x4 block, including blocks cut off at
            // the grid edge. For example, with 10 rows this uses rows 0, 4 and 8.
            for (int intR2 = 0; intR2 < aRasterFD.NumRows; intR2 += 4)
            {
                Console.Write(string.Format("SQL1000 . data now {0}/{1}        ", intR2, aRasterFD.NumRows));
                Console.CursorLeft = 0;
                for (int intC2 = 0; intC2 < aRasterFD.NumCols; intC2 += 4)
                {
                    sb1000.Append(string.Format("{0},{1},{2}{3}", cFDIR.row_col_ID(intC2, intR2), cFDIR.idx250_to_X_temp(intC2), cFDIR.idx250_to_Y_temp(intR2), Environment.NewLine));
                }
            }
            File.AppendAllText(strSQLout2, sb1000.ToString(), System.Text.Encoding.UTF8);

        }
    }
}
