/*
 * Wraps one VISA message-based session for talking to an instrument. OpenResource opens the
 * session through the local resource manager and stores it in mbSession, which every later write,
 * read and query uses. Commands go out with a trailing line feed (Write, Setup) or as given (Exec,
 * ExecBytes, Meas), then a 500 ms sleep, then a read capped at MaxAcqByteArray bytes. Failures are
 * reported by message box and debug output and turned into false, null, 0 or a default string
 * instead of being thrown. The Execpoke methods hand reply bytes, widened to ints, to a REPchannel
 * at a sheet location.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using NationalInstruments.VisaNS;

namespace LantaVel
{
	/// <summary>
	/// Handle Visa resource name.
	/// </summary>
    public class VisaChannel
    {
		private const byte boardNumber = 0;
		/// <summary>
		/// Stays null until OpenResource succeeds; isAssigned and the null checks in Write, Exec,
		/// ExecBytes and Meas test it.
		/// </summary>
		public MessageBasedSession mbSession = null;	// For message-based VISA hardware.
		private string resourceName;
		private bool visaDebug = false;
        /// <summary>
        /// Passed as the count limit to every ReadString and ReadByteArray call, so replies longer
        /// than this are cut off.
        /// </summary>
        private int m_maxAcqSize = 80000;

		public VisaChannel()
		{

		}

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
				return (mbSession != null);
			}
		}

        /// <summary>
        /// Maximum number of bytes returned from an acquisition
        /// </summary>
        public int MaxAcqByteArray
        {
            get 
            { 
                return m_maxAcqSize;
            }
            set 
            { 
                m_maxAcqSize = value;
            }
        }

		/// <summary>
		/// The cast throws InvalidCastException when the opened resource is not message-based; any
		/// other failure gets a message that says whether a name was given. The finally block
		/// resets the cursor on success and on failure alike.
		/// </summary>
		public bool OpenResource(string rsrcName)
		{
			resourceName = rsrcName;
			try
			{
				mbSession = (MessageBasedSession)ResourceManager.GetLocalManager().Open(resourceName);
				return true;
			}
			catch(InvalidCastException)
			{
				MessageBox.Show("Target resource selected invalid. Message-based session cannot be opened.");
			}
			catch(Exception)
			{
				if((rsrcName == null) || (rsrcName == ""))
					MessageBox.Show("Unable to communicate. No target device name specified.");
				else
					MessageBox.Show("Unable to communicate using specified target name: " + rsrcName);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			return false;
		}

		public void CloseResource()
		{
			if(isAssigned)
				mbSession.Dispose();
		}

		/// <summary>
		/// The reply is reduced to its first two comma fields, so "MAKER,MODEL,SERIAL,FW" becomes
		/// "MAKER,MODEL" and must equal supportedModel exactly. A reply with fewer than two fields,
		/// or a null reply, throws inside the try and yields a message and false.
		/// </summary>
		public bool Supported(string supportedModel)
		{
			string instIDString;
			try
			{
				instIDString = Exec("*IDN?");
				if (instIDString.StartsWith("*IDN "))
				{
					instIDString =  instIDString.Remove(0, 5);	// Remove the *IDN token from the returned result.
				}

				// Adjust the ID String to get rid of any potential third-party version identification.
				instIDString = instIDString.Split(',')[0] + "," + instIDString.Split(',')[1];

				return (supportedModel == instIDString) ? true : false;
			}
			catch(Exception)
			{
				MessageBox.Show("*IDN? message error from resource: " + supportedModel);
			}
			return false;
		}

		/// <summary>
		/// Same assignment as SessionTimeOut, but it reports success to the caller as a bool.
		/// </summary>
		public bool Timeout(int niTimeoutVal)
		{
			try
			{
				mbSession.Timeout = niTimeoutVal;
				return true;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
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
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
				Debug.WriteLine("  *** exception in mbSession.Timeout ***  ");
			}
		}

		/// <summary>
		/// A line feed (char 10) ends the command. With no session nothing is sent, yet the method
		/// still sleeps and returns true.
		/// </summary>
		public bool Write(string command)
		{
			try
			{
				Debug.WriteLine("Resource.Write cmd:  " + command + Convert.ToChar(10));
				if(mbSession != null)
					mbSession.Write(command + Convert.ToChar(10));

                // Wait so that the instrument settings can subside
                Thread.Sleep(500);
				return true;
			}
			catch(Exception)
			{
				MessageBox.Show("Resource.Write cmd:  " + command + " exception");
				Debug.WriteLine("  *** exception in Session.Write ***  ");
				return false;
			}
		}

		/// <summary>
		/// Does nothing for a null or empty command.
		/// </summary>
		public void  Setup(string command)
		{
			int p;
			string blat;
			if(command != null)
			{
				try
				{
					if(Len(command) > 0)
					{
						// With p = 1, Right takes Len - 1 + 1 characters, which is the whole
						// command, so the full string is sent with a line feed.
						p = 1;
						blat = Right(command, Len(command) - p + 1);

						Debug.WriteLine("Session.Write cmd:  " + blat + Convert.ToChar(10));
						mbSession.Write(blat + Chr(10));

                        // Wait so that the instrument settings can subside
                        Thread.Sleep(500);
					}
				}
				catch(Exception)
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
		/// startPos is 1-based, but the result is IndexOf's 0-based index, or -1 when the needle is
		/// absent.
		/// </summary>
		private int InStr(int startPos, string haystack, string needle)
		{
			return haystack.IndexOf(needle, startPos-1);
		}

		private int InStr(string haystack, string needle)
		{
			return InStr(1, haystack, needle);
		}

		private string Mid(string strInput, int start, int length)
		{
			return strInput.Substring(start-1, length);
		}

		private string UCase(string strInput)
		{
			return strInput.ToUpper();
		}

		private string Left(string strInput, int length)
		{
			return strInput.Substring(0, length);
		}

		/// <summary>
		/// Returns the last length characters, or "" for null or empty input.
		/// </summary>
		private string Right(string strInput, int length)
		{
			int len;
			if(strInput != null)
			{
				len = strInput.Length;
				if (len > 0)
				{
					return strInput.Substring(len-length);
				}
			}
			return "";
		}

		private int Len(string strInput)
		{
			return strInput.Length;
		}

		/******************Pokes are below *********************/
		public byte[] ReadNum()
		{
            return readSessionBytes();
		}

		public string Read()
		{
            return readSessionString();
		}
/// <summary>
/// Read String
/// </summary>
/// <returns></returns>
		private string readSessionString()
		{
			string defaultMessage = "No Result returned";
			string readStr;
			int pos = -1;
			try
			{
				Debug.WriteLine("Session: mbSession.ReadString()");
				// Reads at most m_maxAcqSize bytes as a string.
				readStr = mbSession.ReadString(m_maxAcqSize);

				// A null reply is replaced by "1" so the IndexOf below has a string to work on.
				if (readStr == null)
					readStr = "1";

				// Only the first occurrence of "TECHNOLOGIES" is removed.
				pos = readStr.IndexOf("TECHNOLOGIES");
				if (pos != -1)
				{
					readStr = readStr.Remove(pos, "TECHNOLOGIES".Length);
				}

				return (mbSession != null) ? readStr : defaultMessage;
			}
			catch(Exception)
			{
				Debug.WriteLine("  *** exception in mbSession.ReadString ***  ");
				MessageBox.Show(
					"Exception in ReadString from instrument", "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return defaultMessage;
			}
		}

/// <summary>
/// Read Byte array.
/// </summary>
/// <returns>byte[]</returns>
		private byte[] readSessionBytes()
		{
			try
			{
				Debug.WriteLine("mbSession.ReadByteArray()");
                // A VisaException, such as a read timeout, returns null with no message box; other
                // exceptions show one before returning null.
                return (mbSession != null) ? mbSession.ReadByteArray(m_maxAcqSize) : null;
			}
			catch(VisaException)
			{
				return null;
			}
			catch(Exception)
			{
				MessageBox.Show(
					"Exception in ReadByteArray from instrument", "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				Debug.WriteLine("  *** exception in mbSession.ReadByteArray ***  ");
				return null;
			}
		}

		/// <summary>
		/// Unlike Write, the command is sent without a line feed. Because readSessionString handles
		/// its own errors, null comes back mainly when the write throws.
		/// </summary>
		public string Exec(string command)
		{
            try
			{
				Debug.WriteLine("Session resource Exec Scope CMD: " + command);
				if(mbSession != null)
					mbSession.Write(command);

                // Wait so that the instrument settings can subside
                Thread.Sleep(500);
				return readSessionString();
			}
			catch(Exception ex)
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

                // Wait so that the instrument settings can subside
                Thread.Sleep(500);
				return readSessionBytes();
			}
			catch(Exception ex)
			{
				MessageBox.Show("Message " + command + " err: " + ex.Message);
				Debug.WriteLine(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Returns the reply's upper bound, which is its length minus one, so a 5-byte reply
		/// returns 4. No reply also returns 0, as does a 1-byte reply.
		/// </summary>
		public int Execpoke(string command, REPchannel repChannel,  string sheet, string loc)
		{
			byte[] tmp = null;
			int bytearraylen = 0;
			int[] tmpIntArray = null;
			int j;

			try
			{
				tmp = ExecBytes(command);
				if(tmp != null)
				{
					bytearraylen = tmp.GetUpperBound(0) + 1;
					tmpIntArray = new int[bytearraylen];
					for(j = 0; j < bytearraylen; j++)
					{
						tmpIntArray[j] = tmp[j];
					}
					repChannel.pokeIntArray( tmpIntArray, sheet, loc);
					return tmp.GetUpperBound(0);
				}
				else
					return 0;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				Debug.WriteLine(ex.Message);
			}
			return 0;
		}

		public int ExecpokeByNumbers(string command, REPchannel repChannel,  string sheet, int row, int col)
		{
			byte[] tmp = null;
			byte[] newTmp;
			int bytearraylen = 0;
			int[] tmpIntArray = null;
			int j;

			tmp = ExecBytes(command);
			if(tmp != null)
			{
				// When the last reply byte is a line feed, it is dropped before poking. The return
				// value is still taken from the untrimmed array: a 5-byte reply ending in 10 pokes
				// 4 values and returns 4.
				if(Convert.ToByte(tmp.GetValue(tmp.GetUpperBound(0))) == 10 )
				{
					newTmp = RemoveNLValue(tmp);
				}
				else
					newTmp = tmp;

				bytearraylen = newTmp.GetUpperBound(0) + 1;
				tmpIntArray = new int[bytearraylen];
				for(j = 0; j < bytearraylen; j++)
				{
					tmpIntArray[j] = newTmp[j];
				}
				// Returns 0 when the REPchannel reports that the poke failed.
				if(repChannel.pokeIntArrayByNumbers( tmpIntArray, sheet, row, col))
					return tmp.GetUpperBound(0);
				else
					return 0;
			}
			else
				return 0;
		}
		
		/// <summary>
		/// Copies all but the last element, so an array of n bytes becomes n - 1.
		/// </summary>
		private byte[] RemoveNLValue(Array myArr)
		{
			byte[] toReturn = new byte[myArr.GetUpperBound(0)];
			Array.Copy(myArr, toReturn, myArr.GetUpperBound(0));
			return toReturn;
		}
		/// <summary>
		/// Writes each byte on its own tab-indented debug line.
		/// </summary>
		private static void PrintValues(byte[] myArr)
		{
			Debug.WriteLine("Print out array: ");
			foreach ( Byte i in myArr )
			{
				Debug.WriteLine(String.Format("\t{0}", i));
			}
		}
		/// <summary>
		/// Return a string while querying the scope's measurement system.  This method assumes a 
		/// valid resource has been constructed.
		/// </summary>
		/// <param name="vv"> identifies which measurement to query, primary measure vv = 1</param>
		/// <returns> string  </returns>
		public string Meas(string vv)
		{
			try
			{
				Debug.WriteLine("Meas Scope CMD: MEASurement:meas" + vv + ":value?");
                // With vv = "1", the query sent is "MEASurement:meas1:value?", with no line feed.
                if (mbSession != null)
                    mbSession.Write("MEASurement:meas" + vv + ":value?");

                // Wait so that the instrument settings can subside
                Thread.Sleep(500);
                return readSessionString();
			}
			catch(VisaException)
			{
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				Debug.WriteLine( ex.Message );
			}
			return null;
		}
	}
}
