namespace LantaVel
{
	using System;
	using Excel = Microsoft.Office.Interop.Excel;
	using System.Windows.Forms;
	using System.Reflection;
	using System.IO;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Summary description for REP.
	/// </summary>
	public class REPchannel
	{
		private Excel.Application		xlApp;
		private Excel.Workbook			xlWbk;
		/// <summary>
		/// Configure output data for Excel BER spreadsheet
		/// </summary>
		public bool								ArrayHorizontal;

		// Conditional message handlers
		public void MessageBoxShow(string s1)
		{
			#if DEBUG
			System.Diagnostics.Debug.WriteLine(s1);
			#else
			MessageBox.Show(s1);
			#endif
		}	// MessageBoxShow
		public void MessageBoxShow(string s1, string s2)
		{
			#if DEBUG
			System.Diagnostics.Debug.WriteLine(s1, s2);
			#else
			MessageBox.Show(s1, s2);
			#endif
		}	// MessageBoxShow

		/// <summary>
		/// Fort the Excel interface
		/// </summary>
		public REPchannel()
		{
			System.Diagnostics.Debug.WriteLine("step rep0");
			try
			{
				xlApp	= new Excel.ApplicationClass();
			}
			catch(Exception ex)
			{	// invalid name
				MessageBox.Show(ex.Message, "Error initializing Report Channel");
			}
			System.Diagnostics.Debug.WriteLine("step rep1");
		}	// ctor

		// Destructor
		~REPchannel()
		{
			if (xlWbk != null)
			{
				try
				{
					xlWbk.Close(false, Type.Missing, Type.Missing);
					Marshal.ReleaseComObject(xlWbk);
				}
				catch
				{
				}
				xlWbk = null;
			}
			if (xlApp != null)
			{
				try 
				{
					xlApp.Quit();
					Marshal.ReleaseComObject(xlApp);
				}
				catch (Exception)
				{ 
				}
				xlApp = null;
			}
		}	// ~REPchannel

		public bool XLsmSupport() 
		{
			if (xlApp != null) 
			{
				int verNum=Convert.ToInt32(xlApp.Version.Substring(0,2));

				if (verNum == 11) 
				{
					return false;
				} 
				else 
				{
					return ((xlApp.Version.Length >=2)? true: false);
				}
			}
			else 
			{
				return false;
			}
		}

		/// <summary>
		/// Show the excel file for visual inspection
		/// </summary>
		/// <param name="isVisible"></param>
		public void view(bool isVisible)
		{
			if (xlWbk != null) 
			{
				xlWbk.Application.Visible = isVisible; 
				xlApp.WindowState = Excel.XlWindowState.xlMinimized;

			}
		}

		public void showXlWbk() {
			if (xlWbk != null) 
			{
				xlWbk.Application.Visible = true; 
				xlApp.WindowState = Excel.XlWindowState.xlNormal;

			}
		}

		public  int rowNumberIs(string sheet, string loc) {

			Excel.Worksheet xlWkSht;

			if (xlWbk != null) 
			{
				try 
				{

					xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					
					return xlWkSht.get_Range(loc, loc).Row;
				}	// spreadsheet exists
				catch
				{
					MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT",		
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return 0;
		}

		public  int colNumberIs(string sheet, string loc) {

			Excel.Worksheet xlWkSht;

			if (xlWbk != null) 
			{
				try 
				{

					xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					
					return xlWkSht.get_Range(loc, loc).Column;
				}	// spreadsheet exists
				catch
				{
					MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT",		
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return 0;
		}

		/// <summary>
		/// General purpose value stuffing
		/// </summary>
		/// <param name="item"></param>
		/// <param name="sheet"></param>
		/// <param name="loc"></param>
		/// <returns></returns>
		public bool poke(object item, string sheet, string loc)
		{
			return poke(item, sheet, loc, loc);
		}	// poke

		public bool pokeByNumbers(object item, string sheet, int row, int col) 
		{
			if (xlWbk != null) 
			{
				try 
				{
					Excel.Worksheet xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];

					if (item.GetType().IsArray)
					{	// handle arrays bias horizontal
						return false;
					}
					else
					{
						try 
						{
							xlWkSht.Cells[row, col] = item.ToString();
							return true;
						}
						catch
						{
							MessageBox.Show("Invalid index for: " + sheet, "QP-SQT", 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
							return false;
						}
					}
				}	// spreadsheet exists
				catch
				{
					MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return false;
		}	// pokeByNumbers

		/// <summary>
		/// puts object with same start/end cell
		/// </summary>
		/// <param name="item"></param>
		/// <param name="sheet"></param>
		/// <param name="rangeStart"></param>
		/// <param name="rangeEnd"></param>
		/// <returns></returns>
		public bool poke(object item, string sheet, string rangeStart, string rangeEnd)
		{
			if (xlWbk != null) 
			{
				try 
				{
					Excel.Worksheet xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					Excel.Range xlCell = xlWkSht.get_Range(rangeStart, rangeEnd);

					if (item.GetType().IsArray)
					{	// handle arrays bias horizontal
						return false;
					}
					else
					{
						try 
						{
							xlCell.Value2 = item.ToString();
							return true;
						}
						catch{}
					}
					
				}	// spreadsheet exists
				catch			
				{
					MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT",		
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return false;
		}	// poke

		/// <summary>
		/// PUBLIC: put a 1-dimensional array into spreadsheet
		/// </summary>
		/// <param name="item"></param>
		/// <param name="sheet"></param>
		/// <param name="loc"></param>
		/// <returns></returns>
		public bool pokeStringArray(string[] item, string sheet, string loc)
		{
			return pokeStringArray(item, sheet, loc, loc);
		}	// pokeStringArray

		/// <summary>
		/// Array in range
		/// </summary>
		/// <param name="item"></param>
		/// <param name="sheet"></param>
		/// <param name="rangeStart"></param>
		/// <param name="rangeEnd"></param>
		/// <returns></returns>
		public bool pokeStringArray(string [] item, string sheet, string rangeStart, string rangeEnd)
		{
			if (xlWbk != null) 
			{
				try 
				{
					Excel.Worksheet xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					Excel.Range xlCell = xlWkSht.get_Range(rangeStart, rangeEnd);

					if (item.GetType().IsArray)
					{	// handle arrays bias horizontal
						string [] inputArray = (string [])item;
						string [,] targetArray;
						long	dim0	= inputArray.GetUpperBound(0) + 1;
						if (ArrayHorizontal)
							targetArray = new string [1,dim0];		// need 2D array to fill horizontal row-put
						else
							targetArray = new string [dim0,1];		// need 2D array to fill vertical column-put
						
						for (int i = 0; i < dim0; i++)
						{
							if (ArrayHorizontal)
								targetArray[0,i] = inputArray[i];
							else
								targetArray[i,0] = inputArray[i];
						}
						xlCell.set_Value(Type.Missing, targetArray);
					}
					else
					{
						xlCell.Value2 = item.ToString();
					}
					return true;
					
				}	// spreadsheet exists
				catch			
				{
					MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT",		
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return false;
		}	// pokeStringArray

		/// <summary>
		/// PUBLIC: put a 1-dimensional array into spreadsheet
		/// </summary>
		/// <param name="item"></param>
		/// <param name="sheet"></param>
		/// <param name="loc"></param>
		/// <returns></returns>
		public bool pokeIntArray(int[] item, string sheet, string loc)
		{
			return pokeIntArray(item, sheet, loc, loc);
		}	// pokeIntArray

		/// <summary>
		/// Array in range
		/// </summary>
		/// <param name="item"></param>
		/// <param name="sheet"></param>
		/// <param name="rangeStart"></param>
		/// <param name="rangeEnd"></param>
		/// <returns></returns>
		public bool pokeIntArray(int [] item, string sheet, string rangeStart, string rangeEnd)
		{
			if (xlWbk != null) 
			{
				try 
				{
					Excel.Worksheet xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					Excel.Range xlCell = xlWkSht.get_Range(rangeStart, rangeEnd);

					if (item.GetType().IsArray)
					{	// handle arrays bias horizontal
						int[] inputArray = (int[])item;
						int [,] targetArray;
						long	dim0 = inputArray.GetUpperBound(0) + 1;
						if (ArrayHorizontal)
							targetArray = new int [1, dim0];		// need 2D array to fill horizontal column-put
						else
							targetArray = new int [dim0,1];		// need 2D array to fill vertical column-put

						for (int i = 0; i < dim0; i++)
						{
							if (ArrayHorizontal)
								targetArray[0, i] = inputArray[i];
							else
								targetArray[i, 0] = inputArray[i];
						}
						xlCell.set_Value(Type.Missing, targetArray);
					}
					else
					{
						xlCell.Value2 = item.ToString();
					}
					return true;
					
				}	// spreadsheet exists
				catch			
				{
					MessageBox.Show("No cell-not-found for: " + sheet, "QP-SQT",		
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return false;
		}	// pokeIntArray

		/// <summary>
		/// General function to return letter equivalent of a column number
		/// up to ZZ
		/// </summary>
		/// <param name="colNumber"></param>
		public string colLetter(long colNumber)
		{
			long index = colNumber > 0 ? colNumber - 1 : colNumber;
			char a = Convert.ToChar(64  + (index / 26L));
			char b = Convert.ToChar(65 + (index % 26L));

			if (a > '@')
				return a.ToString() + b.ToString();
			else
				return b.ToString();
		}	// colLetter

		/// <summary>
		/// Put a 1-dimensional integer array into a spreadsheet by number
		/// </summary>
		/// <param name="item"></param>
		/// <param name="sheet"></param>
		/// <param name="col"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool pokeIntArrayByNumbers(int[] item, string sheet, int row, int col)
		{
			if (xlWbk != null) 
			{
				try 
				{
					Excel.Worksheet xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					int[] inputArray = (int[])item;
					long dim0		= inputArray.GetUpperBound(0) + 1;
					string rangeStart = colLetter(col) + row.ToString();
					string rangeEnd = rangeStart;
					int [,] targetArray;
					if (ArrayHorizontal)
					{
						rangeEnd = colLetter(col + dim0 - 1) + row.ToString();
						targetArray = new int [1, dim0];		// need 2D array to fill horizontal column-put
					}
					else
					{
						rangeEnd = colLetter(col)  +	(row + dim0 - 1).ToString();
						targetArray = new int [dim0,1];		// need 2D array to fill vertical column-put
					}
					for (int i = 0; i < dim0; i++)
					{
						if (ArrayHorizontal)
							targetArray[0, i] = inputArray[i];
						else
							targetArray[i, 0] = inputArray[i];
					}
					Excel.Range xlCell = xlWkSht.get_Range(rangeStart, rangeEnd);
					xlCell.set_Value(Type.Missing, targetArray);
					return true;
				}	// spreadsheet but not without exception
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message + " " + ex.Source, "Repchannel.pokeIntArrayByNumbers");
				}
			}
			return false;
		}	// pokeIntArrayByNumbers

		public void testPoke() {
			Excel.Worksheet xlWkSht;
			int rows=10;
			int[,] targetArray;

			xlWkSht = (Excel.Worksheet)xlWbk.Worksheets["Sheet1"];

			targetArray = new int[rows,1];
			targetArray[0,0] = 1;
			targetArray[1,0] = 2;
			targetArray[2,0] = 3;
			targetArray[3,0] = 4;
			targetArray[4,0] = 5;
			targetArray[5,0] = 6;
			targetArray[6,0] = 7;
			targetArray[7,0] = 8;
			targetArray[8,0] = 9;
			targetArray[9,0] = 10;
			Excel.Range xlCell = xlWkSht.get_Range("A1","A10");
			xlCell.set_Value(Type.Missing, targetArray);
		}

		/// <summary>
		/// Access spreadsheet item by name
		/// </summary>
		/// <param name="sheet">Name of the target worksheet</param>
		/// <param name="row">Row location of starting range</param>
		/// <param name="col">Column</param>
		/// <returns>displayed string</returns>
		public string peekByNumber(string sheet, int row, int col)
		{
			Excel.Worksheet xlWkSht;
			object	cellIndex = null;
			object	objValue = null;

			if (xlWbk != null) 
			{
				xlWkSht	= (Excel.Worksheet)xlWbk.Worksheets[sheet];
				cellIndex = xlWkSht.Cells[row, col];
				objValue = xlWkSht.get_Range(cellIndex, cellIndex).Value2;
			}
			return Convert.ToString(objValue);
		}	// peekByNumber

		public bool isValidWorkSheet(string sheet) 
		{
			if (xlWbk != null) 
			{
				try 
				{
					Excel.Worksheet xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					return true;
				} 
				catch 
				{
					MessageBox.Show("No Excel automation setup worksheet found for: " + sheet, "QP-SQT",		
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			else 
			{
				return false;
			}

		}
		
		public bool isValidWorkSheetNoMsg(string sheet) 
		{
			if (xlWbk != null) 
			{
				try 
				{
					Excel.Worksheet xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					return true;
				} 
				catch 
				{
					return false;
				}
			}
			else 
			{
				return false;
			}
		}

		/// <summary>
		/// general spreadsheet access, supply with nonsense
		///		for fullsheet operations (file open, save)
		/// </summary>
		/// <param name="sheet"></param>
		/// <param name="loc"></param>
		/// <returns></returns>
		public object peek(string sheet, string loc) 
		{
			object objValue = null;
			Excel.Worksheet xlWkSht;
			if (xlWbk != null) 
			{
				try 
				{
					xlWkSht = (Excel.Worksheet)xlWbk.Worksheets[sheet];
					if (loc.IndexOf(",") > 0) 
					{
						String[] rng=loc.Split(',');
						objValue = Convert.ToString(((Excel.Range)xlWkSht.Cells.get_Item(Convert.ToInt32(rng[0]),Convert.ToInt32(rng[1]))).Value2);
					}
					else 
					{
						objValue = xlWkSht.get_Range(loc, loc).Value2;
					}
				}	// spreadsheet exists
				catch 
				{
					MessageBox.Show("Cell-not-found for sheet " + sheet + " location " + loc, "QP-SQT",		
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return objValue;
		}	// peek

		/// <summary>
		/// Retrieve a string value from a text cell
		/// </summary>
		/// <param name="sheet">Name of the target worksheet</param>
		/// <param name="loc">A1 type location in the worksheet</param>
		/// <returns></returns>
		public string peekString(string sheet, string loc)
		 {
			 return Convert.ToString(peek(sheet, loc));
		 }	// peekString

		/// <summary>
		/// Open a shared workbook in Excel. Shared, Readonly, Read/Write
		/// </summary>
		public bool openFile(string fileName)
		{
			FileInfo fptr = new FileInfo(fileName);

			if (fptr.Exists)
			{

				if (xlApp == null) 
				{
					try
					{
						xlApp = new Excel.ApplicationClass();
					}
					catch
					{
						System.Windows.Forms.MessageBox.Show("xlApp is Null");
					}
				}
				if (xlApp != null) 
				{
					try 
					{
						xlWbk = (Excel.Workbook)xlApp.Workbooks.Open(fptr.FullName, 0, false, 5, "", "", false, Excel.XlPlatform.xlWindows, "\t", true, false, 0, true, true, Type.Missing);

						return true;
					}
					catch(System.Runtime.InteropServices.COMException COMExp)
					{
						MessageBox.Show(COMExp.Message, "Error opening file");
					}
					catch(System.Exception exp)
					{				
						MessageBox.Show(exp.Message, "Excel error: " + exp.ToString());
					}

				}	// xlApp not null
			}	// file exists
			return false;

		}	// openFile

		public bool copyFile (string fileSource, string fileDest) 
		{
			FileInfo fptr = new FileInfo(fileSource);
			if (fptr.Exists) 
			{
				try 
				{
					File.Copy(fileSource,fileDest);
					return true;
				} 
				catch 
				{
					System.Diagnostics.Debug.WriteLine("  *** exception in copyFile ***  ");
					return false;

				}
			}
			else 
			{
				return false;
			}
		}

		public bool doesFileExist(string fileName) 
		{
			if (fileName.StartsWith("\\")) 
			{
				return File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + fileName);
			}
			else 
			{
				return File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + fileName);
			}
		}
		
		public bool saveFile(string fileName) 
		{
			if (xlWbk !=null) 
			{
				if (fileName.Length > 0) 
				{
					try 
					{
						xlWbk.SaveAs(fileName, Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Excel.XlSaveAsAccessMode.xlNoChange,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing);
						return true;
					}
					catch 
					{
						System.Diagnostics.Debug.WriteLine("  *** exception in saveAs ***  ");
						return false;
					}	
				}
				else 
				{
					try 
					{
						xlWbk.Save();
						return true;
					}
					catch 
					{
						System.Diagnostics.Debug.WriteLine("  *** exception in save ***  ");
						return false;
					}

				}
			}
			else 
			{
				return false;
			}
		}	// saveFile

		/// <summary>
		/// Closes the workbook and quits Excel, tmp files still there
		/// </summary>
		/// <param name="notUsed"></param>
		public bool closeFile(string notUsed) 
		{
			return closeFile(false);
		}

		public bool closeFile() {

			return closeFile(false);
		}

	
		/// <summary>
		/// Closes the workbook and quits Excel, tmp files still there
		/// </summary>
		/// <param name="saveChanges"></param>
		public bool closeFile(bool saveChanges)
		{

			if (xlWbk !=null) 
			{
				try 
				{

					xlWbk.Close(saveChanges, Type.Missing, Type.Missing);
					xlApp.Quit();
					Marshal.ReleaseComObject(xlWbk);
					xlWbk = null;
					Marshal.ReleaseComObject(xlApp);
					xlApp = null;
					return true;
				}
				catch 
				{
					System.Diagnostics.Debug.WriteLine("  *** exception in Close ***  ");
					return false;

				}
			}
			else 
			{
				return false;
			}
		}

		/// <summary>
		/// Closes workbook and quits Excel and deletes the file, including tmp files
		/// </summary>

		public bool deleteFile() 
		{
			if (xlWbk !=null) 
			{
				try 
				{
					String fileName=xlWbk.FullName;
					xlWbk.Close(Type.Missing, Type.Missing, Type.Missing);
					xlApp.Quit();
					File.Delete(fileName);
					Marshal.ReleaseComObject(xlWbk);
					xlWbk = null;
					Marshal.ReleaseComObject(xlApp);
					xlApp = null;
					return true;
				}
				catch 
				{
					System.Diagnostics.Debug.WriteLine("  *** exception in Close ***  ");
					return false;

				}
			}
			else 
			{
				return false;
			}
		}
	}	// REPchannel
}	// LantaVel
