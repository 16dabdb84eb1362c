/*
 * Defines the library's base exception, which carries an HRESULT code. Every constructor goes
 * through the two-argument one, where -1 stands for an unknown code and null for a missing
 * message, and both appear in the exception message.
 */
using System;
using System.Runtime.InteropServices;

namespace SpeechMagic.InterActive.Internal
{
	#region Exceptions
	/// <summary>
	/// Base Exception class for InterActive Services
	/// </summary>
    [ComVisible(false)]
	public class IaException : Exception
	{

		#region Constructors

		/// <summary>
		/// Exception default constructor
		/// </summary>
		public IaException() : this(-1, null)
		{
		}

		/// <summary>
		/// Exception constructor
		/// </summary>
		/// <param name="hresult">the HRESULT code</param>
		public IaException(int hresult) : this(hresult, null)
		{
		}

		/// <summary>
		/// Exception constructor
		/// </summary>
		/// <param name="message">the message text</param>
		public IaException(string message) : this(-1, message)
		{
		}

		/// <summary>
		/// Exception constructor
		/// </summary>
		/// <param name="hresult">the HRESULT code</param>
		/// <param name="message">the message text</param>
        public IaException(int hresult, string message)
            : base(GetExceptionMessage(hresult, message))
        {
            // Source is set to the full type name, so derived exceptions report their own type.
            this.Source = GetType().ToString();
            this.HResult = hresult;
        }
		#endregion

        #region Exception Message
        static private string GetExceptionMessage(int hresult, string message)
        {
            // Example: hresult 0x80004005 with a null message gives "No message provided (HResult:
            // 80004005)"; -1 gives "(HResult: unknown)".
            return ( string.Format("{0} (HResult: {1})", ( message == null ? "No message provided" : message ), ( hresult == -1 ? "unknown" : hresult.ToString("X") ) ) );
        }
        #endregion 
	} // class
	#endregion
}
