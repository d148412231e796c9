/*
 * Analyses an eight-direction flow-code raster on a grid of 250-unit cells, using a CSV that
 * assigns an ID and a sub-basin ID to cell-centre coordinates. FD__Analysis fills the shared
 * arrays m_ArrayFD, m_ArrayID and m_ArraySBID, which updateDown and updateHighland then walk, so
 * it must run before either of them. It prints downstream chains between fixed ID pairs, writes
 * each qualifying cell's upstream cells to flow_full_list.csv and waits for a key. It then
 * computes each cell's downstream target, upstream neighbours and flags and writes flow_out.csv.
 * The idx250 helpers convert between projected coordinates and column or row indexes.
 */
using HCL;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Radar_to_ASC
{
    class cFDIR_Analysis
    {
        /// <summary>
        /// rowID numbers the rows from c_intNumRows. The bounds checks use the raster's own
        /// NumCols and NumRows.
        /// </summary>
        const int c_intNumCols = 2640;
        const int c_intNumRows = 2800;

        /// <summary>
        /// All three start as 1×1 placeholders; FD__Analysis replaces them with NumCols×NumRows
        /// arrays indexed [column, row]. Cells not listed in the CSV keep a null ID and SBID.
        /// </summary>
        string[,] m_ArrayID = new string[1, 1];
        int[,] m_ArrayFD = new int[1, 1];
        string[,] m_ArraySBID = new string[1, 1];

        public cFDIR_Analysis()
        {
            
        }

        /// <summary>
        /// Runs four stages in order: load the codes and CSV attributes, trace the fixed downstream
        /// chains, write the upstream lists, then compute the flags and write flow_out.csv. Outputs
        /// go to an out folder beside strFD, which is created if missing. Nothing here catches
        /// exceptions, so a bad CSV line or a missing input ends the run.
        /// </summary>
        public void FD__Analysis(string strFD, string strFAC)
        {
            cRaster rasFD = new cRaster();
            Console.WriteLine("Opening .. " + strFD);
            rasFD.Open(strFD);

            string strOut = System.IO.Path.GetDirectoryName(strFD) + "\\out";
            if (!System.IO.Directory.Exists(strOut))
            {
                System.IO.Directory.CreateDirectory(strOut);
            }

            cRaster rasOut = new cRaster(
                    rasFD.NumCols,
                    rasFD.NumRows,
                    rasFD.XllCorner,
                    rasFD.YllCorner,
                    rasFD.CellSize,
                    rasFD.NoDataValue
                );

            m_ArrayID = new string[rasFD.NumCols, rasFD.NumRows];
            string[,] ArrTarget = new string[rasFD.NumCols, rasFD.NumRows];
            string[,] ArrSource = new string[rasFD.NumCols, rasFD.NumRows];
            int[,] ArrMul = new int[rasFD.NumCols, rasFD.NumRows];
            int[,] ArrExTop = new int[rasFD.NumCols, rasFD.NumRows];
            int[,] ArrOnly = new int[rasFD.NumCols, rasFD.NumRows];
            int[,] ArrCross = new int[rasFD.NumCols, rasFD.NumRows];
            int[,] ArrLackDown = new int[rasFD.NumCols, rasFD.NumRows];
            int[,] ArrLackDraw = new int[rasFD.NumCols, rasFD.NumRows];
            string[,] ArrFlowDir = new string[rasFD.NumCols, rasFD.NumRows];
            m_ArrayFD = new int[rasFD.NumCols, rasFD.NumRows];
            int[,] ArrInside = new int[rasFD.NumCols, rasFD.NumRows];
            m_ArraySBID = new string[rasFD.NumCols, rasFD.NumRows];

            // Each line is X,Y,ID,SBID with integer coordinates; a header line or a non-integer
            // coordinate makes int.Parse throw. A coordinate outside the grid throws
            // IndexOutOfRangeException, and a repeated coordinate overwrites the earlier ID and
            // SBID.
            string[] allLines =
                System.IO.File.ReadAllLines(@"E:\tmp\floodindex2021\korea_5179_fd_20211013\inside1km_v20211022.csv");
            foreach (string item in allLines)
            {
                string[] SplitLine = item.Split(',');
                // Example: X 730375 and Y 2149625 give column 1, row 1.
                int intR = Y_to_idx250_temp(int.Parse(SplitLine[1]));
                int intC = X_to_idx250_temp(int.Parse(SplitLine[0]));
                ArrInside[intC, intR] = 1;
                m_ArrayID[intC, intR] = SplitLine[2];
                m_ArraySBID[intC, intR] = SplitLine[3];

            }


            for (int r = 0; r < rasFD.NumRows; r++)
            {
                Console.Write(string.Format("making ID, data now {0}/{1}", r, rasFD.NumRows));
                Console.CursorLeft = 0;

                for (int c = 0; c < rasFD.NumCols; c++)
                {
                    // The cast truncates toward zero. A NoData value, or any code outside 1 to 8,
                    // matches no direction in the later stages.
                    m_ArrayFD[c, r] = (int)rasFD.GetValue(c, r);
                }

            }
            Console.WriteLine(string.Format(""));
            Console.WriteLine(string.Format("making downstream full list                        ."));
            // Scans every cell for each fixed start ID and prints the chain of IDs from it down to
            // the paired end ID; a start ID found on several cells is traced from each of them.
            for(int r=0;r< rasFD.NumRows;r++)
            {
                for(int c=0;c< rasFD.NumCols; c++)
                {
                    if (m_ArrayID[c,r] == "28144310")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "27944113");
                    }
                    if (m_ArrayID[c, r] == "27943011")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "28043103");
                    }
                    if (m_ArrayID[c, r] == "28243312")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "28143415");
                    }
                    if (m_ArrayID[c, r] == "28244110")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "28144004");
                    }
                    if (m_ArrayID[c, r] == "27743708")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "27744004");
                    }
                    if (m_ArrayID[c, r] == "28143116")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "27844115");
                    }
                    if (m_ArrayID[c, r] == "28443915")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "28043907");
                    }

                    if (m_ArrayID[c, r] == "28344201")
                    {
                        Console.WriteLine(string.Format(""));
                        Console.Write(m_ArrayID[c, r] + "=");
                        updateDown(c, r, "28144010");
                    }

                }
            }
            StringBuilder sb = new StringBuilder();
            for (int r = 0; r < rasFD.NumRows; r++)
            {

                for (int c = 0; c < rasFD.NumCols; c++)
                {
                    Console.Write(string.Format("making upstream full list, data now  {0}/{1} , {2}/{3}                  .", r, rasFD.NumRows, c, rasFD.NumCols));
                    Console.CursorLeft = 0;

                    bool bChk = false;
                    // The null test comes first because cells outside the CSV have no SBID, and
                    // Length would throw on them. A qualifying SBID has exactly six characters and
                    // starts with 2201: 220106 passes, while 2201 does not.
                    if (m_ArraySBID[c, r] != null)
                    {
                        //220106 일단 100개 대하유역
                        if (m_ArraySBID[c, r].Length == 6 && m_ArraySBID[c, r].Substring(0, 4) == "2201")
                        {
                            bChk = true;
                        }
                    }
                    if (bChk == true)
                    {
                        // Each qualifying cell gets a fresh full-size mask, and the whole grid is
                        // then scanned to collect the marked IDs in row-major order, so the work
                        // grows with the number of qualifying cells times the grid size.
                        int[,] ArrHighland = new int[rasFD.NumCols, rasFD.NumRows];
                        updateHighland(c, r, ArrHighland, m_ArraySBID[c, r]);

                        string strHighland = "";
                        for (int r2 = 0; r2 < rasFD.NumRows; r2++)
                        {
                            for (int c2 = 0; c2 < rasFD.NumCols; c2++)
                            {
                                if (ArrHighland[c2, r2] == 1)
                                {
                                    strHighland += m_ArrayID[c2, r2] + ",";
                                }
                            }
                        }
                        // Drops the trailing comma; a cell with no upstream cells produces a line
                        // of just its ID and a colon.
                        if (strHighland.EndsWith(","))
                        {
                            strHighland = strHighland.TrimEnd(',');
                        }

                        sb.Append(string.Format("{0}:{1}{2}", m_ArrayID[c, r], strHighland, Environment.NewLine));
                    }
                }
            }
            string strTxt1 = string.Format(strOut + "\\flow_full_list.csv");

            File.WriteAllText(strTxt1, sb.ToString(), System.Text.Encoding.UTF8);
            
            Console.WriteLine(string.Format("checking .. flow_full_list. if u want to run more , then enter "));
            // Blocks until a key is pressed, so the flag stage starts only after
            // flow_full_list.csv has been written.
            Console.ReadKey();

            for (int r = 0; r < rasFD.NumRows; r++)
            {
                Console.Write(string.Format("Flow analysis . data now {0}/{1}", r, rasFD.NumRows));
                Console.CursorLeft = 0;

                for (int c = 0; c < rasFD.NumCols; c++)
                {
                    // An unknown code keeps -99 as the target ID; the target cell stays at (0,0).
                    string strTargetID = "-99";
                    int intTargetC = 0;
                    int intTargetR = 0;

                    // Codes follow the diagram in updateHighland: 1 is east, counting
                    // counter-clockwise to 8 for south-east, with row − 1 as up. Example: code 2
                    // at (10, 5) targets (11, 4).
                    switch (m_ArrayFD[c, r])
                    {
                        case 1:
                            ArrFlowDir[c, r] = "→";
                            intTargetC = c + 1;
                            intTargetR = r;
                            break;
                        case 2:
                            ArrFlowDir[c, r] = "↗";
                            intTargetC = c + 1;
                            intTargetR = r - 1;
                            break;
                        case 3:
                            ArrFlowDir[c, r] = "↑";
                            intTargetC = c;
                            intTargetR = r - 1;
                            break;
                        case 4:
                            ArrFlowDir[c, r] = "↖";
                            intTargetC = c - 1;
                            intTargetR = r - 1;
                            break;
                        case 5:
                            ArrFlowDir[c, r] = "←";
                            intTargetC = c - 1;
                            intTargetR = r;
                            break;
                        case 6:
                            ArrFlowDir[c, r] = "↙";
                            intTargetC = c - 1;
                            intTargetR = r + 1;
                            break;
                        case 7:
                            ArrFlowDir[c, r] = "↓";
                            intTargetC = c;
                            intTargetR = r + 1;
                            break;
                        case 8:
                            ArrFlowDir[c, r] = "↘";
                            intTargetC = c + 1;
                            intTargetR = r + 1;
                            break;
                        default:
                            strTargetID = "-99";
                            break;
                    }
                    // A direction that points off the grid also keeps -99.
                    if (m_ArrayFD[c, r] >= 1 && m_ArrayFD[c, r] <= 8 && intTargetC >= 0 && intTargetC < rasFD.NumCols && intTargetR >= 0 && intTargetR < rasFD.NumRows)
                        strTargetID = m_ArrayID[intTargetC, intTargetR];
                    // A target inside the grid but absent from the CSV stores null rather than
                    // -99.
                    ArrTarget[c, r] = strTargetID;

                    string str_up_id = "";
                    int cnt_up_id = 0;
                    int tmpC;
                    int tmpR;

                    // Neighbours are checked in the order W, SW, S, SE, E, NE, N, NW, so upstream
                    // IDs are listed in that order.
                    tmpC = c - 1;
                    tmpR = r;
                    // A neighbour counts as upstream when its code points back at this cell.
                    // Example: the west neighbour counts only if its code is 1 (east). A
                    // neighbour off the grid is skipped.
                    if (tmpC >= 0 && m_ArrayFD[tmpC, tmpR] == 1)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    tmpC = c - 1;
                    tmpR = r + 1;
                    if (tmpC >= 0 && tmpR < rasFD.NumRows && m_ArrayFD[tmpC, tmpR] == 2)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    tmpC = c;
                    tmpR = r + 1;
                    if (tmpR < rasFD.NumRows && m_ArrayFD[tmpC, tmpR] == 3)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    tmpC = c + 1;
                    tmpR = r + 1;
                    if (tmpC < rasFD.NumCols && tmpR < rasFD.NumRows && m_ArrayFD[tmpC, tmpR] == 4)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    tmpC = c + 1;
                    tmpR = r;
                    if (tmpC < rasFD.NumCols && m_ArrayFD[tmpC, tmpR] == 5)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    tmpC = c + 1;
                    tmpR = r - 1;
                    if (tmpC < rasFD.NumCols && tmpR >= 0 && m_ArrayFD[tmpC, tmpR] == 6)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    tmpC = c;
                    tmpR = r - 1;
                    if (tmpR >= 0 && m_ArrayFD[tmpC, tmpR] == 7)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    tmpC = c - 1;
                    tmpR = r - 1;
                    if (tmpC >= 0 && tmpR >= 0 && m_ArrayFD[tmpC, tmpR] == 8)
                    {
                        cnt_up_id += 1;
                        str_up_id = str_up_id + "#" + m_ArrayID[tmpC, tmpR];
                    }

                    // IDs are joined with # rather than commas, which keeps the list in one field
                    // of flow_out.csv. Example: upstream IDs A and B build #A#B, which is trimmed
                    // to A#B with a count of 2.
                    if (str_up_id.StartsWith("#"))
                    {
                        str_up_id = str_up_id.TrimStart('#');
                    }

                    // ArrSource and ArrMul are filled for every cell; the flags below are set only
                    // for cells listed in the CSV, and the rest keep 0.
                    ArrSource[c, r] = str_up_id;
                    ArrMul[c, r] = cnt_up_id;

                    //exception area flag update
                    if (ArrInside[c, r] == 1)
                    {
                        if (cnt_up_id == 0)
                        {
                            ArrExTop[c, r] = 1;//지류상류 || 상류에서 출발하는 물이 없는 것
                        }
                        // The -99 test must come first. For an off-grid target, intTargetC or
                        // intTargetR can be -1 or equal to the grid size, and short-circuiting
                        // keeps ArrInside from being indexed there. An unknown code also gives
                        // -99, so its (0, 0) target is never looked up.
                        if (ArrTarget[c,r] == "-99" || ArrInside[intTargetC,intTargetR] == 0)
                        {
                            ArrLackDown[c, r] = 1;
                        }
                        // ArrOnly marks a cell with no upstream inflow that also lacks a downstream
                        // cell inside the set.
                        if(cnt_up_id == 0 && (ArrTarget[c,r] == "-99" || ArrInside[intTargetC, intTargetR] == 0))
                        {
                            ArrOnly[c, r] = 1;
                        }
                        if (cnt_up_id > 1)
                        {
                            ArrCross[c, r] = 1;
                        }
                    }
                }
            }

            string strTxt2 = string.Format(strOut + "\\flow_out.csv");

            // WriteAllText replaces any earlier file with just the header, and the rows are
            // appended after the loop. Columns: S_flag is ArrLackDown, E_flag ArrExTop, O_flag
            // ArrOnly, C_flag ArrCross, U_dir the upstream IDs, D_dir the target, FDir the raw
            // code and inp_Flow the upstream count.
            File.WriteAllText(strTxt2, "wkt,Row,Col,ID,S_flag,E_flag,O_flag,C_flag,U_dir,D_dir,Arrow,FDir,inp_Flow" + Environment.NewLine, System.Text.Encoding.UTF8);

            StringBuilder sb2 = new StringBuilder();
            for (int r = 0; r < rasFD.NumRows; r++)
            {
                Console.Write(string.Format("CSV . data now {0}/{1}        ", r, rasFD.NumRows));
                Console.CursorLeft = 0;
                for (int c = 0; c < rasFD.NumCols; c++)
                {
                    bool bChk2 = false;
                    // Only cells whose SBID equals 220106 exactly are written, a narrower set than
                    // the 2201 prefix used for flow_full_list.csv.
                    if (m_ArraySBID[c, r] == "220106")
                    {
                        bChk2 = true;
                    }
                    if (bChk2 == false)
                        continue;

                        // The point is the cell centre: column 0, row 0 gives point(730125
                        // 2149875).
                        string wkt = string.Format("point({0} {1})", idx250_to_X_temp(c), idx250_to_Y_temp(r));

                    // Example: the cell at row 0, column 0 is written with Row 2800 and Col 0001.
                    string record = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}{13}",
                        wkt,
                        rowID(r),//row
                        colID(c),//col
                        m_ArrayID[c, r],//222
                        ArrLackDown[c, r],//s_flag
                        ArrExTop[c, r],//E
                        ArrOnly[c, r],//O
                        ArrCross[c, r],//C
                        ArrSource[c, r],//U
                        ArrTarget[c, r],//D
                        ArrFlowDir[c, r],//ARROW DIR
                        m_ArrayFD[c, r],
                        ArrMul[c, r],
                        Environment.NewLine);
                    sb2.Append(record);

                }

            }

            // Appending keeps the header written above, and UTF-8 preserves the arrow characters.
            System.IO.File.AppendAllText(strTxt2, sb2.ToString(), System.Text.Encoding.UTF8);


        }


        /// <summary>
        /// Recursively marks every cell that drains into (intC2,intR2) and shares targetSBID. The
        /// start cell itself is marked only when it lies on a flow cycle; a marked cell is not
        /// entered again. A long flow path can overflow the stack.
        /// </summary>
        public void updateHighland(int intC2, int intR2, int[,] myArrayHigh, string targetSBID)
        {
            /*
              4 3 2
              5 , 1
              6 7 8
                    */
            int intTempC;
            int intTempR;
            // Each block tests one neighbour against the code that would make it drain into this
            // cell: west needs 1, south-west 2, south 3, south-east 4, east 5, north-east 6, north
            // 7 and north-west 8.
            intTempC = intC2 - 1;
            intTempR = intR2;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 &&
                m_ArrayFD[intTempC, intTempR] == 1)
            {
                // Marking before the recursive call is what stops revisits: the != 1 test skips
                // any cell already marked, including a cell on a cycle.
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }
            intTempC = intC2 - 1;
            intTempR = intR2 + 1;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 && 
                m_ArrayFD[intTempC, intTempR] == 2)
            {
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }
            intTempC = intC2;
            intTempR = intR2 + 1;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 &&
                m_ArrayFD[intTempC, intTempR] == 3)
            {
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }

            intTempC = intC2 + 1;
            intTempR = intR2 + 1;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 &&
                m_ArrayFD[intTempC, intTempR] == 4)
            {
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }
            intTempC = intC2 + 1;
            intTempR = intR2;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 &&
                m_ArrayFD[intTempC, intTempR] == 5)
            {
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }
            intTempC = intC2 + 1;
            intTempR = intR2 - 1;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 &&
                m_ArrayFD[intTempC, intTempR] == 6)
            {
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }
            intTempC = intC2;
            intTempR = intR2 - 1;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 &&
                m_ArrayFD[intTempC, intTempR] == 7)
            {
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }
            intTempC = intC2 - 1;
            intTempR = intR2 - 1;
            if (0 <= intTempC && intTempC < m_ArrayFD.GetLength(0) &&
                0 <= intTempR && intTempR < m_ArrayFD.GetLength(1) &&
                m_ArraySBID[intTempC, intTempR] == targetSBID && myArrayHigh[intTempC, intTempR] != 1 &&
                m_ArrayFD[intTempC, intTempR] == 8)
            {
                myArrayHigh[intTempC, intTempR] = 1;
                updateHighland(intTempC, intTempR, myArrayHigh, targetSBID);
            }
        }
        /// <summary>
        /// Follows flow codes from (intC2, intR2), printing each cell's ID after a comma, and stops
        /// only at the cell whose ID equals strEndID, which is printed as well. A step off the grid
        /// throws IndexOutOfRangeException, and the recursion depth equals the chain length.
        /// </summary>
        public void updateDown(int intC2, int intR2, string strEndID)
        {
            // The target starts at (0, 0), and the independent ifs set it for codes 1 to 8 with
            // the same offsets as the flow stage of FD__Analysis; any other code sends the next
            // step to cell (0, 0).
            int intC2_target = 0;
            int intR2_target = 0;
            /*
              4 3 2
              5 , 1
              6 7 8
             */
            if (m_ArrayFD[intC2, intR2] == 1)
            {
                intC2_target = intC2 + 1;
                intR2_target = intR2;
            }
            if (m_ArrayFD[intC2, intR2] == 2)
            {
                intC2_target = intC2 + 1;
                intR2_target = intR2 - 1;
            }
            if (m_ArrayFD[intC2, intR2] == 3)
            {
                intC2_target = intC2;
                intR2_target = intR2 - 1;
            }
            if (m_ArrayFD[intC2, intR2] == 4)
            {
                intC2_target = intC2 - 1;
                intR2_target = intR2 - 1;
            }
            if (m_ArrayFD[intC2, intR2] == 5)
            {
                intC2_target = intC2 - 1;
                intR2_target = intR2;
            }
            if (m_ArrayFD[intC2, intR2] == 6)
            {
                intC2_target = intC2 - 1;
                intR2_target = intR2 + 1;
            }
            if (m_ArrayFD[intC2, intR2] == 7)
            {
                intC2_target = intC2;
                intR2_target = intR2 + 1;
            }
            if (m_ArrayFD[intC2, intR2] == 8)
            {
                intC2_target = intC2 + 1;
                intR2_target = intR2 + 1;
            }



            // The start cell is printed too, so the console shows its ID twice, as in A=,A,B.
            Console.Write("," + m_ArrayID[intC2, intR2]);
            if (m_ArrayID[intC2, intR2] != strEndID)
            {
                updateDown(intC2_target, intR2_target, strEndID);
            }



        }




        /// <summary>
        /// Returns the cell-centre X: column 4 gives 731125.
        /// </summary>
        public float idx250_to_X_temp(int intC)
        {
            return 730125 + intC * 250;
        }
        /// <summary>
        /// Rows count downward from the top, so row 2 gives 2149375.
        /// </summary>
        public float idx250_to_Y_temp(int intR)
        {
            //x = 730000 + 125 + 250 * c
            //y = 2150000 + 125 - 250 * r

            return 2149875 - intR * 250;
        }
        /// <summary>
        /// Integer division truncates toward zero, so X 730374 gives 0, and X 730000 also gives 0
        /// rather than −1.
        /// </summary>
        public int X_to_idx250_temp(int X)
        {
            return (X - 125 - 730000) / 250;
        }
        /// <summary>
        /// Negating before dividing reverses the row direction: Y 2149625 gives 1, while Y 2150200
        /// gives −1, an index outside the grid.
        /// </summary>
        public int Y_to_idx250_temp(int Y)
        {
            return -(Y + 125 - 2150000) / 250;
        }
        /// <summary>
        /// Joins two four-digit parts; column 0, row 0 gives 28000001.
        /// </summary>
        public string row_col_ID(int intC, int intR)
        {
            return rowID(intR) + colID(intC);
        }
        /// <summary>
        /// Counts down from c_intNumRows, so row 0 is 2800 and row 2799 is 0001; the constant, not
        /// the raster's row count, sets the base.
        /// </summary>
        public string rowID(int intR)
        {
            return (c_intNumRows - intR).ToString("0000");
        }
        /// <summary>
        /// One-based: column 0 becomes 0001, and values past 9999 print with more than four digits.
        /// </summary>
        public string colID(int intC)
        {
            return (intC + 1).ToString("0000");
        }
    }







}
