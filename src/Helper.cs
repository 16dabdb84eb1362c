/*
 * Static helpers for the library. They read install and config folders from HKLM registry values
 * and classify, test and intersect integer ranges. There are also small list helpers for minimum
 * and maximum, and one that extracts quoted text. The class cannot be instantiated. The range
 * methods are independent of each other; only GetRelativePosition reorders reversed bounds.
 */
using System;
using System.IO;

namespace SpeechMagic.InterActive.Internal
{
	/// <summary>
	/// Various helper functions for InterActive
	/// </summary>
	public sealed class Helper
	{
        /// <summary>
        /// The key paths are relative to HKEY_LOCAL_MACHINE, and the two value names are read from
        /// under them.
        /// </summary>
        static private string speechMagicRegistryBackEnd = "Software\\SpeechMagic\\BackEnd";
        static private string speechMagicRegistryInterActive = "Software\\SpeechMagic\\InterActive";
        static private string speechMagicRegKeyBackEndBinaryFolder = "SystemRootLocal";
        static private string speechMagicRegKeyInterActiveConfigFolder = "SmIaConfigFolder";


		#region private Ctrs to make functions only accessable through namespace
		private Helper()
		{}
		#endregion

        #region registry management
        static private object KeyValue(String a_key, String a_name)
        {
            // The key is opened read-only; a missing key or a missing value both give null.
            Microsoft.Win32.RegistryKey key =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(a_key);
            if (key == null)
            {
                return null;
            }

            using (key)
            {
                return key.GetValue(a_name, null);
            }
        }
        #endregion

        #region Paths
        /// <summary>
        /// Gets the folder where the SpeechMagic binaries are located
        /// </summary>
        /// <remarks>
        /// This function searches in the HKLM\Software\SpeechMagic\BackEnd, SystemRootLocal key,
        /// and appends the "\Bin" string.
        /// </remarks>
        /// <returns>null, if not found</returns>
        static public string SpeechMagicBinaryFolder
        {
            get
            {
                // Example: a SystemRootLocal value of D:\SpeechMagic gives D:\SpeechMagic\Bin.
                string sBackEndFolder = (string)KeyValue(speechMagicRegistryBackEnd, 
                                        speechMagicRegKeyBackEndBinaryFolder);

                if (sBackEndFolder == null)
                {
                    return (null);
                }
                
                return (Path.Combine(sBackEndFolder, "Bin"));
            }
        }

        /// <summary>
        /// Gets the folder where the InterActive config file is located, read from
        /// HKLM\Software\SpeechMagic\InterActive, SmIaConfigFolder key
        /// </summary>
        /// <returns>null, if not found</returns>
        static public String InterActiveConfigFolder
        {
            get
            {
                // Callers such as Logger must handle null when the value is not present.
                return (string)KeyValue(speechMagicRegistryInterActive, speechMagicRegKeyInterActiveConfigFolder);
            }
        }
        #endregion

		/// <summary>
		/// Returns the position of two ranges starting and ending with the given numeric values
		/// </summary>
		/// <param name="start1"> Start value of first range</param>
		/// <param name="end1"> End value of first range</param>
		/// <param name="start2"> Start value of second range</param>
		/// <param name="end2"> End value of second range</param>
		/// <returns> One of the values of RelativePosition enumaration</returns>
		public static RelativePosition GetRelativePosition(int start1, int end1, int start2, int end2)
		{
			//Always first have lower start
			if(start1 > end1)
			{
				int tmp = end1;
				end1 = start1;
				start1 = tmp;
			}
			if(start2 > end2)
			{
				int tmp = end2;
				end2 = start2;
				start2 = tmp;
			}

			// After the swaps each range runs low to high. Touching counts as Left: (2,5) against
			// (5,8) is Left because end1 <= start2. (2,6) against (4,9) is CrossingStart, and
			// (1,9) against (4,9) is Surrounding.
			if(start1 < start2)
			{
				if(end1 <= start2)
				{
					return RelativePosition.Left;
				}
				if(end1 < end2)
				{
					return RelativePosition.CrossingStart;
				}
				// End of range 1 is equal or greater than of range2
				return RelativePosition.Surrounding;
			}
			if(start1 == start2)
			{
				// This case is reached only when range1 is empty at range2's start, for example
				// (3,3) against (3,8). (3,3) against (3,3) also returns Start, not Equal, because
				// this test comes first.
				if(end1 == start2)
				{
					return RelativePosition.Start;
				}
				if(end1 < end2)
				{
					return RelativePosition.CrossingStart;
				}
				if(end1 == end2)
				{
					return RelativePosition.Equal;
				}
				// End of range 1 is greater than of range2
				return RelativePosition.Surrounding;
			}
			if(start1 > start2)
			{
				// Touching on the right counts as Right, for example (8,10) against (2,8).
				if(start1 >= end2)
				{
					return RelativePosition.Right;
				}
				if(end1 < end2)
				{
					return RelativePosition.Inside;
				}
				// Equal ends land here, so (4,8) against (2,8) is CrossingEnd, not Inside.
				return RelativePosition.CrossingEnd;
			}
			return RelativePosition.Unknown;
		}

		/// <summary>
		/// Returns true if Range1 is within or euqal Range2. false else 
		/// </summary>
		/// <param name="start1"> Start value of first range</param>
		/// <param name="end1"> End value of first range</param>
		/// <param name="start2"> Start value of second range</param>
		/// <param name="end2"> End value of second range</param>
		/// <returns>true is Range 1 in within or euqal Range 2, false else</returns>
		public static bool IsEmbeddedOrEqual(int start1, int end1, int start2, int end2)
		{
			// Bounds are inclusive and nothing is swapped, so (3,5) inside (2,5) is true, while a
			// reversed range1 such as (5,3) fails the end1 >= start1 test and returns false.
			if(start1 >= start2 && start1 <= end2 &&
				end1 <= end2 && end1 >= start1)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Returns the numeric value of the lenth of the intersection of the two given intervals
		/// </summary>
		/// <param name="start1"> Start value of first range</param>
		/// <param name="end1"> End value of first range</param>
		/// <param name="start2"> Start value of second range</param>
		/// <param name="end2"> End value of second range</param>
		/// <param name="intersectStart">Returns the start of the intersection</param>
		/// <param name="intersectEnd">Returns the end of the intersection</param>
		/// <returns> Norm of the intersection of the two given intervals</returns>
		public static int Intersection(int start1, int end1, int start2, int end2, out int intersectStart, out int intersectEnd)
		{
			// The later start and the earlier end bound the overlap. (2,6) and (4,9) give 4..6 and
			// return 2. Touching ranges return 0, and disjoint ones go negative: (0,5) and (7,9)
			// give 7..5 and return -2.
			intersectStart = Math.Max(start1, start2);
			intersectEnd = Math.Min(end1, end2);

			return (intersectEnd-intersectStart);
		}

		/// <summary>
		/// Returns the numeric value of the lenth of the intersection of the two given intervals
		/// </summary>
		/// <param name="start1"> Start value of first range</param>
		/// <param name="end1"> End value of first range</param>
		/// <param name="start2"> Start value of second range</param>
		/// <param name="end2"> End value of second range</param>
		/// <returns> Norm of the intersection of the two given intervals</returns>
		public static int Intersection(int start1, int end1, int start2, int end2)
		{
			int intersectStart, intersectEnd;
			// Same result as the other overload; the bounds are computed and then discarded.
			return Intersection(start1, end1, start2, end2, out intersectStart, out intersectEnd);
		}

		/// <summary>
		/// Returns the the lowest value of all in a list of integers
		/// </summary>
		/// <param name="list"> list of integers</param>
		/// <returns> lowest value of all in a list of integers</returns>
		public static int GetMin( System.Collections.ArrayList list )
		{
			// An empty list returns int.MaxValue. Each element is unboxed to int, so any other
			// element type throws InvalidCastException.
			int ret = int.MaxValue;
			foreach( int value in list )
			{
				if( value < ret )
					ret = value;
			}
			return ret;
		}

		/// <summary>
		/// Returns the the highest value of all in a list of integers
		/// </summary>
		/// <param name="list"> list of integers</param>
		/// <returns> highest value of all in a list of integers</returns>
		public static int GetMax( System.Collections.ArrayList list )
		{
			// An empty list returns int.MinValue.
			int ret = int.MinValue;
			foreach( int value in list )
			{
				if( value > ret )
					ret = value;
			}
			return ret;
		}

        public static String GetContentBetweenQuotas(String str)
        {
            // The text between the first and the last double quote is taken, so a "b" c gives b,
            // and x "a" "b" gives a" "b.
            int firstQuote = str.IndexOf("\"");
            int lastQuote = str.LastIndexOf("\"");
            // Null input throws. With no quote or a single quote the result is empty, and two
            // adjacent quotes also give an empty string because the length is 0.
            if (firstQuote == -1 || lastQuote == -1 || firstQuote == lastQuote)
            {
                return "";
            }
            else {
                 str = str.Substring(firstQuote + 1, lastQuote - firstQuote - 1);
            }
            return str;
        }

    } // class

    /// <summary>
    /// Enumaration of different positions of ranges relative to each other
    /// </summary>
	public enum RelativePosition
	{
		/// <summary>
		/// range1 is left of range2
		/// </summary>
		Left,
		/// <summary>
		/// Range1 start is start of range2 and is not equal to end of range2
		/// </summary>
		Start,
		/// <summary>
		/// Range1 crosses range2 with start
		/// </summary>
		CrossingStart,
		/// <summary>
		/// Range1 crosses range2 with end
		/// </summary>
		CrossingEnd,
		/// <summary>
		/// Range1 end is start of range2 and Range1 start != Range1 end
		/// </summary>
		End,
		/// <summary>
		/// Range1 is within range2
		/// </summary>
		Inside,
		/// <summary>
		/// Range1 is right of range2
		/// </summary>
		Right,
		/// <summary>
		/// Range1 is equal to range2
		/// </summary>
		Equal,
		/// <summary>
		/// Range1 surrounds range2
		/// </summary>
		Surrounding,
		/// <summary>
		/// Relation of ranges is not clear, e.g. because of intervals with length 0
		/// </summary>
		Unknown = 99
	}
}
