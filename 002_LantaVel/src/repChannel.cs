/*
 * Reads and writes Excel worksheet cells through COM automation for the rest of the program. The
 * Excel application and workbook are static, so openFile on one instance sets the workbook that
 * every instance's cell methods use. Each cell method first checks that a workbook is open and
 * then looks up the sheet by name; a missing workbook gives a false, 0, null or empty result with
 * no message. A missing sheet or bad reference is reported in a message box by most methods.
 * closeFile and deleteFile quit Excel and clear both statics for all instances, and the finalizer
 * of the last instance does the same.
 */
using System;

using Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace LantaVel
{
    /// <summary>
    /// Report channel over Excel automation. xlApp and xlWbk are static, so every instance shares
    /// one Excel application and one workbook. A constructor starts Excel only when none is open.
    /// </summary>
    public class REPchannel
    {
        private static Microsoft.Office.Interop.Excel.Application xlApp;
        private static Microsoft.Office.Interop.Excel.Workbook xlWbk;
        /// <summary>
        /// Incremented by each constructor and decremented by each finalizer; only the finalizer
        /// that takes it to zero closes and releases Excel.
        /// </summary>
        private static int instanceCount;

        public void MessageBoxShow(string s1)
        {
            Debug.WriteLine(s1);
        }

        public void MessageBoxShow(string s1, string s2)
        {
            Debug.WriteLine(s1, s2);
        }

        /// <summary>
        /// Chooses the array layout in the array poke methods: true gives a 1×N row, false an N×1
        /// column.
        /// </summary>
        public bool ArrayHorizontal = false;

        public REPchannel ()
        {
            System.Threading.Interlocked.Increment(ref instanceCount);
            MessageBoxShow("step rep0");
            try
            {
                // A failure leaves xlApp null after the message; openFile tries to start Excel
                // again.
                if (xlApp == null)
                    xlApp = new Microsoft.Office.Interop.Excel.Application();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error initializing Report Channel");
            }
            MessageBoxShow("step rep1");
        }

        ~REPchannel()
        {
            // Interlocked is used because finalizers run on the finalizer thread.
            if (System.Threading.Interlocked.Decrement(ref instanceCount) > 0)
                return;
            if (xlWbk != null)
            {
                try
                {
                    // Close with false discards unsaved changes; errors are ignored so that Excel
                    // is still released.
                    xlWbk.Close(false, Type.Missing, Type.Missing);
                }
                catch
                {
                }
                Marshal.ReleaseComObject(xlWbk);
            }
            xlWbk = null;

            if (xlApp != null)
            {
                try
                {
                    xlApp.Quit();
                    Marshal.ReleaseComObject(xlApp);
                }
                catch (System.Exception)
                {
                }
            }
            xlApp = null;
        }

        public Boolean XLsmSupport()
        {
            if (xlApp != null)
            {
                int majVers;
                // Reads the first two characters of the version string, for example "11.0" gives
                // 11 and false, "16.0" gives 16 and true.
                majVers = Convert.ToInt32(xlApp.Version.Substring(0, 2));
                return (majVers != 11);
            }
            else return false;
        }

    public void view ( bool isVisible)
    {
	    // Sets visibility through the workbook's application but minimizes the window; showXlWbk
	    // restores it to normal instead.
	    if ( xlWbk != null)
	    {
		    xlWbk.Application.Visible = isVisible;
		    xlApp.WindowState = XlWindowState.xlMinimized;
	    }
	}

    public void showXlWbk()
    {
        if (xlWbk != null)
        {
            xlWbk.Application.Visible = true;
            xlApp.WindowState = XlWindowState.xlNormal;
        }
    }
    /**
    * Returns the row number of a cell location in a sheet
    */
    public int rowNumberIs(string sheet, string loc)
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        // Excel rows are 1-based, for example "C5" gives 5; 0 means no workbook or a failed sheet
        // or cell lookup.
        if (xlWbk != null)
        {
            try
            {
                workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                return ( workSheet.Range[loc, loc].Row);
            }
            catch
            {
                MessageBox.Show ( "No cell-not-found for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        return 0;
    }

    /**
    * Returns the column number of a cell location in a sheet
    */
    public int colNumberIs(string sheet, string loc)
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        // Same lookup as rowNumberIs but returns the column, for example "C5" gives 3; 0 means
        // failure.
        if (xlWbk != null)
        {
            try
            {
                workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                return ( workSheet.Range[loc, loc].Column);
            }
            catch
            {
                MessageBox.Show ( "No cell-not-found for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        return 0;
    }

    /**
    * initialize a location
    */
    public bool poke(Object item, string sheet, string loc)
    {
        // Uses the same reference as start and end, so the range is one cell.
        return (poke ( item, sheet, loc, loc));
    }

    public bool pokeByNumbers(Object item, string sheet, int row, int col)
    {
        // Arrays return false. The inner catch handles a bad row or column, for example row 0, and
        // the outer catch a missing sheet. A null item fails at GetType and also reaches the outer
        // catch.
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        if (xlWbk != null)
        {
            try
            {
                {
                    workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
		            if ( item.GetType().IsArray)
		            {
			            return (false);
		            }
    		        else
		            {
                        try
                        {
                            workSheet.Cells[row, col] = (string)item.ToString();
                            return (true);
                        }
                        catch
                        {
                            MessageBox.Show("Invalid index for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return false;
                        }
                    }
		           
                }
            }
            catch
            {
                MessageBox.Show ( "No cell-not-found for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        return (false);
    }

    /**
    * base-level save 1-D object to specified location
    */
    public bool poke(Object item, string sheet, string rangeStart, string rangeEnd)
    {
        // The ToString text is assigned to the whole range from rangeStart to rangeEnd, so every
        // cell in it gets the same value. Arrays and failed writes return false; only a failed
        // sheet or range lookup shows a message.
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        Microsoft.Office.Interop.Excel.Range dataRange;
        if (xlWbk != null)
        {
            try
            {
                {
                    workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                    dataRange = workSheet.Range[rangeStart, rangeEnd];
                    if ( item.GetType().IsArray)
		            {
			            return (false);
		            }
		            else
		            {
                        try
                        {
                            dataRange.Value2 = item.ToString();
                            return (true);
                        }
                        catch
                        {
                        }
		            }
                }
            }
            catch
            {
                MessageBox.Show ( "No cell-not-found for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        return false;
    }

    public bool pokeStringArray(string [] item, string sheet, string loc)
    {
        // A one-cell range takes only the first element; pass an end reference to fill more cells.
        return (pokeStringArray(item, sheet, loc, loc));
    }

    public bool pokeStringArray(string [] item, string sheet, string rangeStart, string rangeEnd)
    {
        string[] arrayText;
        string[,] arrayData;
        long dataSize;
        long index;
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        Microsoft.Office.Interop.Excel.Range dataRange;

        if (xlWbk != null)
        {
            try
            {
                {
                    workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                    // Excel takes array values as a two-dimensional block, so the one-dimensional
                    // input is copied into a single row or column first.
                    dataRange = workSheet.Range[rangeStart, rangeEnd];
                    if (item.GetType().IsArray)
                    {
                        arrayText = (string[])item;
                        // GetUpperBound(0) + 1 is the element count, for example 3 for
                        // {"a","b","c"}, which with ArrayHorizontal false fills "B2" to "B4" as a
                        // 3×1 block.
                        dataSize = arrayText.GetUpperBound(0) + 1;
                        if (ArrayHorizontal == true)
                            arrayData = new string[1, dataSize];
                        else arrayData = new string[dataSize, 1];
                        for (index = 0; index < dataSize; index++)
                        {
                            if (ArrayHorizontal == true)
                                arrayData[0, index] = arrayText[index];
                            else arrayData[index, 0] = arrayText[index];
                        }
                        // The range should match the array's shape; only the cells inside the
                        // range receive values.
                        dataRange.set_Value(Type.Missing, arrayData);
                        return (true);
                    }
                    else
                    {
                        dataRange.Value2 = item.ToString();
                    }
                }
            }
            catch
            {
                MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        return (false);
    }

    public bool pokeIntArray(int [] item, string sheet, string loc)
    {
        return (pokeIntArray(item, sheet, loc, loc));
    }

    /// <summary>
    /// Same steps as pokeStringArray with int values, so Excel receives numbers rather than text.
    /// </summary>
    public bool pokeIntArray(int [] item, string sheet, string rangeStart, string rangeEnd)
    {
        int[] arrayText;
        int[,] arrayData;
        long dataSize;
        long index;
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        Microsoft.Office.Interop.Excel.Range dataRange;

        if (xlWbk != null)
        {
            try
            {
                {
                    workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                    // The range runs from rangeStart to rangeEnd.
                    dataRange = workSheet.Range[rangeStart, rangeEnd];
                    if (item.GetType().IsArray)
                    {
                        arrayText = (int[])item;
                        dataSize = arrayText.GetUpperBound(0) + 1;
                        if (ArrayHorizontal == true)
                            arrayData = new int[1, dataSize];
                        else arrayData = new int[dataSize, 1];
                        for (index = 0; index < dataSize; index++)
                        {
                            if (ArrayHorizontal == true)
                                arrayData[0, index] = arrayText[index];
                            else arrayData[index, 0] = arrayText[index];
                        }
                        dataRange.set_Value(Type.Missing, arrayData);
                        return (true);
                    }
                    else
                    {
                        dataRange.Value2 = item.ToString();
                    }
                }
            }
            catch
            {
                MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        return (false);
    }

    public string colLetter(long colNumber)
    {
        char cLetG, cLetF;
            // The first letter is 64 plus the number of full 26-column blocks, where '@' (64)
            // means there is no first letter. For example, 1 gives "A", 28 gives "AB" (27/26 = 1,
            // 27%26 = 1) and 702 gives "ZZ". Only one- and two-letter names are produced.
            cLetG = Convert.ToChar(64 + ((colNumber - 1) / 26));
            cLetF = Convert.ToChar(65 + ((colNumber - 1) % 26));
            if ( cLetG > '@')
                return(cLetG.ToString() + cLetF.ToString());
            else return(cLetF.ToString());
    }

    /// <summary>
    /// Builds A1-style references from row and col and extends the end cell by the array length
    /// minus one. For example, row 3, col 2 and 4 values give "B3" to "B6" as a column or "B3" to
    /// "E3" as a row.
    /// </summary>
    public bool pokeIntArrayByNumbers(int [] item, string sheet, int row, int col)
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        Microsoft.Office.Interop.Excel.Range dataRange;
        int[] arrayText;
        int[,] arrayData;
        long dataSize;
        long index;
        string cellText = "A1";
        string cellText2 = cellText;

        if (xlWbk != null)
        {
            try
            {
                workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                cellText = colLetter(col) + row.ToString();
                cellText2 = cellText;

                arrayText = (int[])item;
                dataSize = arrayText.GetUpperBound(0) + 1;
                if (ArrayHorizontal == true)
                {
                    cellText2 = colLetter(col + dataSize - 1) + row.ToString();
                    arrayData = new int[1, dataSize];
                }
                else
                {
                    cellText2 = colLetter(col) + (row + dataSize - 1).ToString();
                    arrayData = new int[dataSize, 1];
                }
                for (index = 0; index < dataSize; index++)
                {
                    if (ArrayHorizontal == true)
                        arrayData[0, index] = arrayText[index];
                    else arrayData[index, 0] = arrayText[index];
                }
                dataRange = workSheet.Range[cellText, cellText2];
                dataRange.set_Value(Type.Missing, arrayData);
                return (true);
            }
            catch (Exception e)
            {
                // Any failure, including a missing sheet or a null item, shows the exception
                // message and source and returns false.
                MessageBox.Show(e.Message + " " + e.Source, "Repchannel.pokeIntArrayByNumbers");
            }
        }
        return (false);
    }


    public void testPoke()
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        Microsoft.Office.Interop.Excel.Range dataRange;
        
        int[,] arrayData;

        string rangeStart = "A1";
        string rangeEnd = "A10";
        
        // Writes 1 to 10 into A1:A10 of the sheet named "Sheet1" as a 10×1 block, the same layout
        // the column-mode array pokes build.
        workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets["Sheet1"];
        dataRange = workSheet.Range[rangeStart, rangeEnd];
        arrayData = new int[10,1];
        arrayData[0,0] = 1;
        arrayData[1,0] = 2;
        arrayData[2,0] = 3;
        arrayData[3,0] = 4;
        arrayData[4,0] = 5;
        arrayData[5,0] = 6;
        arrayData[6,0] = 7;
        arrayData[7,0] = 8;
        arrayData[8,0] = 9;
        arrayData[9,0] = 10;
        dataRange.set_Value(Type.Missing, arrayData);
    }

    /// <summary>
    /// Has no try, so a missing sheet throws to the caller. Convert.ToString turns a null value,
    /// from an empty cell or no open workbook, into an empty string.
    /// </summary>
    public string peekByNumber(string sheet, int row, int col)
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        object cell = null;
        object subject = null;
        if ( xlWbk != null)
		{
						workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
						cell = workSheet.Cells[row, col];
						subject = workSheet.Range [cell, cell].Value2;
		}
        return (Convert.ToString(subject));
    }
    public bool isValidWorkSheet(string sheet)
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        if ( xlWbk != null)
        {
            try
            {
                // Sheet existence is tested by letting the name lookup throw;
                // isValidWorkSheetNoMsg does the same without the message box.
                workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                return (true);
            }
            catch
            {
                MessageBox.Show ( "No Excel automation setup worksheet found for: " + sheet, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return (false);
            }
        }
        else return (false);
    }

    public bool isValidWorkSheetNoMsg(string sheet)
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        if ( xlWbk != null)
        {
            try
            {
                workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
                return (true);
            }
            catch
            {
                return (false);
            }
        }
        else return (false);
    }

    /**
    * base-level retrieve 1-D object from an excel spreadsheet
    */
    public object peek(string sheet, string loc)
    {
        Microsoft.Office.Interop.Excel.Worksheet workSheet;
        string[] parsedLocation;
        object text = null;
        if ( xlWbk != null)
        {
            try
            {
                {
                    workSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWbk.Worksheets[sheet];
		            // A comma after the first character means "row,col" numbers, for example "3,2"
		            // reads B3. Any other text, including a leading comma, is used as an A1
		            // reference.
		            if ( loc.IndexOf(",") > 0)
		            {
						parsedLocation = loc.Split(',');
						text = ((Microsoft.Office.Interop.Excel.Range)workSheet.Cells[Convert.ToInt32(parsedLocation[0]), Convert.ToInt32(parsedLocation[1])]).Value2;
		            }
		            else
		            {
						// Value2 gives the raw cell value, numbers as double and null for an empty
						// cell; null is also returned after a failed lookup.
						text = workSheet.Range [loc, loc].Value2;
		            }
                }
            }
            catch
            {
                MessageBox.Show ( "Cell-not-found for sheet " + sheet + " location " + loc, "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        return (text);
    }

    /**
    * convert to a string or null 
    */
    public string peekString(string sheet, string loc)
    {
        // Convert.ToString turns a null from peek into an empty string, so this returns empty text
        // rather than null.
        return (Convert.ToString(peek(sheet, loc)));
    }

    /**
    * open an existing excel spreadsheet
    */
    public bool openFile(string fileName)
    {
        FileInfo fi = new FileInfo(fileName);
        // Only an existing file is opened, and Excel is started here if the constructor failed or
        // a close released it.
        if (fi.Exists)
        {
	        if (xlApp == null)
	        {
		        try
		        {
			        xlApp = new Microsoft.Office.Interop.Excel.Application();
		        }
		        catch
		        {
			        MessageBox.Show("xlApp is Null");
			        return (false);
		        }
	        }

			if (xlApp != null)
			{
				try
				{
					// Opened with ReadOnly false, and stored in the shared xlWbk, so every
					// instance's cell methods now act on this workbook.
					xlWbk = xlApp.Workbooks.Open(fi.FullName, 0, false, 5, "", "", false, XlPlatform.xlWindows, "\t", true, false, 0, true, true);
					return (true);
				}
				catch (System.Runtime.InteropServices.COMException e)
				{
				   MessageBox.Show(e.Message, "Error opening file");
				}
				catch (System.Exception e1)
				{
					MessageBox.Show(e1.Message, "Excel error: " + e1.ToString());
				
				}
			}
        }
		return (false);
    }

    public bool copyFile(string fileSource, string fileDest)
    {
        FileInfo fi = new FileInfo(fileSource);
        if (fi.Exists)
        {
            try
            {
                // File.Copy without the overwrite flag throws when fileDest exists, which returns
                // false.
                File.Copy(fileSource, fileDest);
                return (true);
            }
            catch
            {
                Debug.WriteLine ("  *** exception in copyFile ***  ");
            }
        }
        return (false);
    }

    public bool doesFileExist(string fileName)
    {
	   // Resolves fileName against the folder of the executing assembly and adds a backslash
	   // separator unless fileName already starts with one.
	   return (File.Exists(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) + (fileName.StartsWith (@"\") ? "" : @"\") + fileName));
    }
 
    public bool saveFile(string fileName)
    {
        if (xlWbk != null)
        {
            // A non-empty name saves a copy under that name through SaveAs; an empty name saves to
            // the workbook's current path.
            if (fileName.Length > 0)
            {
                try
                {
                    xlWbk.SaveAs(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing );
                    return (true);
                }
                catch
                {
                    Debug.WriteLine ("  *** exception in saveAs ***  ");
                }
                return (false);
            }
            else
            {
                try
                {
                    xlWbk.Save();
                    return (true);
                }
                catch
                {
                    Debug.WriteLine ("  *** exception in save ***  ");
                }
            }
        }
        return (false);
    }

    public bool closeFile(string notUsed)
    {
        // The string argument is ignored; changes are discarded as in closeFile().
        return (closeFile(false));
    }

    public bool closeFile()
    {
        return (closeFile(false));
    }

    public bool closeFile(bool saveChanges)
    {
       if (xlWbk != null)
        {
            try
            {
                // Also quits Excel and clears both statics, so every instance loses the workbook
                // until openFile starts Excel again. If any step throws, the remaining steps are
                // skipped and the references stay set.
                xlWbk.Close(saveChanges, Type.Missing, Type.Missing);
                xlApp.Quit();
                Marshal.ReleaseComObject(xlWbk);
                xlWbk = null;
                Marshal.ReleaseComObject(xlApp);
                xlApp = null;
                return (true);
            }
            catch
            {
                Debug.WriteLine("  *** exception in Close ***  ");
            }
        }
        return (false);
    }

    public bool deleteFile()
    {
        string fName;
        if (xlWbk != null)
        {
            try
            {
                // The path is read before Close, while the workbook object is still open. The file
                // is deleted only after the workbook is closed and Excel has quit.
                fName = xlWbk.FullName;
                xlWbk.Close(Type.Missing, Type.Missing, Type.Missing);
                xlApp.Quit();
                Marshal.ReleaseComObject(xlWbk);
                xlWbk = null;
                Marshal.ReleaseComObject(xlApp);
                xlApp = null;
                File.Delete (fName);
                return (true);
            }
            catch
            {
                Debug.WriteLine ("  *** exception in Close ***  ");
            }
        }
        return (false);
    }
    }
}
