/*
 * Talks to one instrument over a message-based VISA session held in mbSession. OpenResource must
 * succeed before writes or reads do real work, and CloseResource disposes the session. Commands go
 * out through Write, Setup, Exec, ExecBytes or Meas, each followed by a fixed 500 ms pause, and
 * replies come back as a string or as bytes, capped at MaxAcqByteArray. Execpoke and
 * ExecpokeByNumbers pass a byte reply to a REPchannel as ints. Errors show message boxes and debug
 * output instead of being thrown, so callers get false, null, zero or a placeholder string.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using NationalInstruments.VisaNS;

namespace LantaVel
{
	/// <summary>
	/// Wraps a message-based VISA session to an instrument: opening and closing
	/// the session, writing commands and reading string or binary replies.
	/// </summary>
	public class VisaChannel
	{
		private const byte boardNumber = 0;
		/// <summary>
		/// Null until OpenResource succeeds; every I/O method reads it, and isAssigned tests it.
		/// </summary>
		public MessageBasedSession mbSession;
		private string resourceName;
		private bool visaDebug = false;
		/// <summary>
		/// Upper limit passed to each ReadString or ReadByteArray call; 80000 unless changed
		/// through MaxAcqByteArray.
		/// </summary>
		private int m_maxAcqSize = 80000;

		//constructor   
		public VisaChannel()
		{
		}
		//destructor
		~VisaChannel()
		{
			mbSession = null;
		}
		public bool VirtualDevice
		{
			set
			{				
				visaDebug = value;
			}
		}
		public bool isAssigned
		{
			get
			{
				return mbSession != null;
			}
		}
		public int MaxAcqByteArray
		{
         set
         {
             m_maxAcqSize = value;
         }
			get
			{			
			   return m_maxAcqSize;
			}
		}

		/// <summary>
		/// Opens the name through the local VISA resource manager and casts the result to a
		/// message-based session; a resource of another kind throws InvalidCastException and gets
		/// its own message. mbSession is assigned only after the cast succeeds, so on failure it
		/// keeps its previous value and false is returned.
		/// </summary>
		public bool OpenResource(string rsrcName)
		{
			resourceName = rsrcName;
			
         try
			{				
				// Retrieve the resource manager.
				// -Open a message-based session to communicate with the device.
				mbSession = (MessageBasedSession)ResourceManager.GetLocalManager().Open(resourceName);
				
				return true;   //session successfully opened
			}
			catch(InvalidCastException)
			{
				//
				// Type of casting exception because the resource selected is not
				//	a message-based session.
				//
				MessageBox.Show("Target resource selected invalid. Message-based session cannot be opened.");
			}
			catch (Exception)
			{
				if(rsrcName != null && rsrcName != "")
					// A general I/O exception.
					MessageBox.Show("Unable to communicate using specified target name: " + rsrcName);
				else
					MessageBox.Show("Unable to communicate. No target device name specified.");
			}
			finally
			{
				// Restore the mouse pointer cursor to normal.
				Cursor.Current = Cursors.Default;
			}
			return false;	//session openning failed!
		}
      public void CloseResource()
      {
        // Disposes the session but keeps the reference, so isAssigned still reports true
        // afterwards.
        if (isAssigned)
         mbSession.Dispose();
      }
		/// <summary>
		/// Compares the first two comma-separated fields of the *IDN? reply with supportedModel,
		/// after removing a leading "*IDN " echo: "VENDOR,MODEL,SN,FW" becomes "VENDOR,MODEL". A
		/// reply with no comma, or a null one from Exec, throws inside the try and yields false.
		/// </summary>
		public bool Supported(string supportedModel)
		{
			string idQueryResponse;
			try
			{
				idQueryResponse = Exec("*IDN?");
				if(idQueryResponse.StartsWith("*IDN "))
				{
					idQueryResponse = idQueryResponse.Remove(0,5);
				}
				idQueryResponse = (string)idQueryResponse.Split(',')[0] + "," + idQueryResponse.Split(',')[1];
				return (supportedModel == idQueryResponse);								
			}
			catch (Exception)
			{
				MessageBox.Show("*IDN? message error from resource: " + supportedModel);
			}
			return false;
		}
		/// <summary>
		/// Assigning the timeout with no open session throws, which is caught and turned into
		/// false; SessionTimeOut does the same without a result.
		/// </summary>
		public bool Timeout(int niTimeoutVal)
		{		
			try
			{ 					
     			mbSession.Timeout = niTimeoutVal;
         		return true;
			}
			catch (Exception ex)
			{				
				MessageBox.Show(ex.Message);
				Debug.WriteLine("  *** exception in Resource.Timeout ***  ");
			}
			return false;
		}     		
      public void SessionTimeOut(int niTimeoutVal)
      {
			try
			{ 					
				mbSession.Timeout = niTimeoutVal;
			}
			catch (Exception ex)
			{				
				MessageBox.Show(ex.Message);
				Debug.WriteLine("  *** exception in mbSession.Timeout ***  ");
			}
      }     		

		/// <summary>
		/// Appends a line feed as terminator and then waits 500 ms before the next command. With no
		/// session the write is skipped, but true is still returned.
		/// </summary>
		public bool Write(string command)
		{
			try
			{
				//indicate a binary end of statement
                Debug.WriteLine("Resource.Write cmd:  " + command + Convert.ToChar(10));
				if(mbSession != null)
					mbSession.Write(command + Convert.ToChar(10));		
				Thread.Sleep(500);
				return true;
			}
			catch (Exception)
			{
				MessageBox.Show("Resource.Write cmd:  " + command + " exception");
				Debug.WriteLine("  *** exception in Session.Write ***  ");
			}
			return false;
		}
		/// <summary>
		/// With nLen 1, Right keeps Len - 1 + 1 characters, so for "RUN" all 3 are kept and the
		/// command goes out unchanged with a line feed. Null or empty commands send nothing.
		/// </summary>
		public void Setup(string command)
        {
            int nLen;
            string strText;
			string SCPIcommand = command;

			if(SCPIcommand != null)
			{
				try
				{ 					
					if(Len(SCPIcommand) > 0)
					{
                        nLen = 1;						
                        strText = Right(SCPIcommand, Len(SCPIcommand) - nLen + 1);
    					Debug.WriteLine("Session.Write cmd:  " + strText + Convert.ToChar(10));
						mbSession.Write(strText + Chr(10));		
						
						Thread.Sleep(500);	
					}
				}
                catch (Exception)
				{
                    MessageBox.Show("Resource.Write cmd:  " + command + " exception");
				}
			}
        }
		private char Chr(int code)
		{
			return Convert.ToChar(code);
		}
		/// <summary>
		/// Takes a 1-based start position and returns the 0-based index from IndexOf, or -1 when
		/// not found.
		/// </summary>
		private int InStr(int startPos, string haystack, string needle)
		{
			return haystack.IndexOf(needle, (startPos - 1));
		}
		private int InStr(string haystack, string needle)
		{
			return InStr(1, haystack, needle);
		}
        private string Mid(string strInput, int start, int length)
        {
            return strInput.Substring((start-1), (length));
        }
        private string UCase(string strInput)
        {
            return strInput.ToUpper();
        }
        private string Left(string strInput, int length)
        {
            return strInput.Substring(0, length);
        }
        private string Right(string strInput, int length)
		{
			if (strInput != null)
			{
				int stringLength = strInput.Length;
				if (stringLength > 0)
				{
					return strInput.Substring(stringLength - length);
				}
			}
			return "";
		}
        private int Len(string strInput)
		{
			return strInput.Length;
		}

		public byte[] ReadNum()
		{
			return readSessionBytes();
		}

		public string Read()
		{ 
			return readSessionString();
		}
		/// <summary>
		/// Removes the first "TECHNOLOGIES" from the reply and turns a null reply into "1". Any
		/// exception, including a missing session, shows an error and returns "No Result returned".
		/// </summary>
		private string readSessionString()
		{
			string strRslt = "No Result returned";
			string tmpResult;
			int WT9002REMOVELEN = -1;

			try
			{				
				Debug.WriteLine("Session: mbSession.ReadString()");
				tmpResult = mbSession.ReadString(m_maxAcqSize);
				if(tmpResult == null)
				{
                    tmpResult = "1";
				}
				WT9002REMOVELEN = tmpResult.IndexOf("TECHNOLOGIES");
				if(WT9002REMOVELEN != -1)
				{
					tmpResult = tmpResult.Remove(WT9002REMOVELEN, "TECHNOLOGIES".Length);
				}
				return(mbSession != null) ? tmpResult : strRslt;			
			}
			catch (Exception)
			{				
				Debug.WriteLine("  *** exception in mbSession.ReadString ***  ");
				MessageBox.Show("Exception in ReadString from instrument", "QP-SQT", 
				MessageBoxButtons.OK, MessageBoxIcon.Error);
 			}
			return strRslt;
		}
		/// <summary>
		/// A VisaException is swallowed silently and gives null; other exceptions show an error
		/// first.
		/// </summary>
		private byte[] readSessionBytes()
		{
			try
			{				
				Debug.WriteLine("mbSession.ReadByteArray()");
				return (mbSession != null) ? mbSession.ReadByteArray(m_maxAcqSize) : null;
			}
      catch (VisaException)
      {
			}
			catch (Exception)
			{
				MessageBox.Show("Exception in ReadByteArray from instrument",
					"QP-SQT",	MessageBoxButtons.OK, MessageBoxIcon.Error);
        Debug.WriteLine("  *** exception in mbSession.ReadByteArray ***  ");
			}
            return null;
        }
        /// <summary>
        /// Unlike Write, no line feed is appended. Null comes back only when the write throws,
        /// because readSessionString handles its own errors.
        /// </summary>
        public string Exec(string command)
        {
            try
            {
                Debug.WriteLine("Session resource Exec Scope CMD: " + command);                
				if(mbSession != null)
					mbSession.Write(command);	
                Thread.Sleep(500);	
                return readSessionString();
			}
            catch (Exception ex)
            {
				MessageBox.Show("Message " + command + " err: " + ex.Message);
                Debug.WriteLine(ex.Message);
            }
            return null;
        }
        public byte[] ExecBytes(string command)
        {
            try
            {
              Debug.WriteLine("Session ExecBytes Scope CMD: " + command);                
				if(mbSession != null)
					mbSession.Write(command);	
                Thread.Sleep(500);	
                return readSessionBytes();
			}
            catch (Exception ex)
            {
				MessageBox.Show("Message " + command + " err: " + ex.Message);
                Debug.WriteLine(ex.Message);
            }
            return null;
        }
		/// <summary>
		/// Widens each reply byte to an int and pokes the array at sheet and loc. Returns the upper
		/// bound, one less than the length: a 100-byte reply returns 99. A null reply or an
		/// exception returns 0.
		/// </summary>
		public int Execpoke(string command, REPchannel repChannel, 
							string sheet, string loc)
		{
			byte[] byteArray = null;		//pointer
			int    len = 0;				//number of elements
			int[]  intArray = null;
			
			try
			{
				byteArray = ExecBytes(command);
				if(byteArray == null) 
					return 0;
				
				len = byteArray.GetUpperBound(0)+1;
				intArray = new int[len];	// cast to int for the Excel interface
				for(int i=0; i<len; i++) 
				{      
					intArray[i] = byteArray[i];       
				}
				repChannel.pokeIntArray(intArray, sheet, loc);
				return byteArray.GetUpperBound(0);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				Debug.WriteLine(ex.Message);
			}		
			return 0;
		}		
		public int ExecpokeByNumbers(string command, REPchannel repChannel,
										string sheet, int row, int col)
		{
			byte[] cleanedByteArray;
			byte[] rawByteArray = ExecBytes(command);
			if(rawByteArray == null) 
				return 0;

			// A trailing line feed is dropped before poking: a 101-byte reply ending in 0x0A pokes
			// 100 values, yet the raw upper bound, 100, is returned.
			if(Convert.ToByte(rawByteArray.GetValue(rawByteArray.GetUpperBound(0))) == 0x0A)
			{
				cleanedByteArray = RemoveNLValue(rawByteArray);
			}
			else cleanedByteArray = rawByteArray;

			int len = cleanedByteArray.GetUpperBound(0)+1;
			int[] intArray = new int[len];	
			for(int i=0; i<len; i++) 
			{      
				intArray[i] = cleanedByteArray[i];       
			}
			if(repChannel.pokeIntArrayByNumbers(intArray, sheet, row, col))
				return rawByteArray.GetUpperBound(0);
			return 0;
		}
		/// <summary>
		/// Copies all but the last element into an array one shorter.
		/// </summary>
		private byte[] RemoveNLValue(Array myArr)
		{
			byte[] newArr = new byte[myArr.GetUpperBound(0)];
			Array.Copy(myArr, newArr, myArr.GetUpperBound(0));
			return newArr;
		}
		private static void PrintValues( byte[] myArr )
		{
			Debug.WriteLine("Print out array: ");
			foreach ( byte i in myArr )
			{
				Debug.WriteLine(String.Format("\t{0}", i));
			}
		}
		/// <summary>
		/// vv "1" sends "MEASurement:meas1:value?". A VisaException gives null silently, and other
		/// errors show a message and also give null.
		/// </summary>
		public string Meas(string vv)
		{
			try
			{
				Debug.WriteLine("Meas Scope CMD: MEASurement:meas" + vv + ":value?");                
				if(mbSession != null)
					mbSession.Write("MEASurement:meas" + vv + ":value?");	
				Thread.Sleep(500);	
				return readSessionString();
			}
			catch (VisaException)
			{}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				Debug.WriteLine(ex.Message);
			}
			return null;
		}
	}
}
