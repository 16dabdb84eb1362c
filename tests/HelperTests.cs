/*
 * Checks the static Helper routines against fixed inputs: folder lookups read from HKLM registry
 * values, the classification and overlap arithmetic of two integer ranges, min and max over an
 * ArrayList, extraction of quoted text, and the message format of IaException. The registry case
 * saves the prior values first and restores them in a finally block, so it changes machine state
 * only while it runs.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using SpeechMagic.InterActive.Internal;
using Xunit;

// The registry and Logger cases share machine and process state, so nothing runs in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpeechMagic.InterActive.Internal.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Creates the key if it is missing and writes the value, or deletes the value when given
        /// null; passing false to DeleteValue means a value that is already absent raises no error,
        /// which lets the restore step put back values that did not exist before.
        /// </summary>
        static void SetValue(string a_sKey, string a_sName, string a_sValue)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(a_sKey))
            {
                if (a_sValue == null)
                    key.DeleteValue(a_sName, false);
                else
                    key.SetValue(a_sName, a_sValue);
            }
        }

        [Fact]
        public void RegistryFoldersComeFromTheHklmValues()
        {
            string sBackEnd = @"Software\SpeechMagic\BackEnd";
            string sInterActive = @"Software\SpeechMagic\InterActive";
            // CreateSubKey is used so that a missing key still yields an open key whose GetValue
            // returns null, and null is then what the finally block restores.
            string sOldRoot = (string)Registry.LocalMachine.CreateSubKey(sBackEnd).GetValue("SystemRootLocal");
            string sOldConfig = (string)Registry.LocalMachine.CreateSubKey(sInterActive).GetValue("SmIaConfigFolder");
            try
            {
                SetValue(sBackEnd, "SystemRootLocal", "/opt/sm");
                SetValue(sInterActive, "SmIaConfigFolder", "/opt/sm/Config");
                // The binary folder is expected to be SystemRootLocal with "/Bin" appended
                // ("/opt/sm" gives "/opt/sm/Bin"), while the config folder comes back unchanged.
                Assert.Equal("/opt/sm/Bin", Helper.SpeechMagicBinaryFolder);
                Assert.Equal("/opt/sm/Config", Helper.InterActiveConfigFolder);

                // With both values deleted, both properties are expected to return null rather
                // than some default path.
                SetValue(sBackEnd, "SystemRootLocal", null);
                SetValue(sInterActive, "SmIaConfigFolder", null);
                Assert.Null(Helper.SpeechMagicBinaryFolder);
                Assert.Null(Helper.InterActiveConfigFolder);
            }
            finally
            {
                SetValue(sBackEnd, "SystemRootLocal", sOldRoot);
                SetValue(sInterActive, "SmIaConfigFolder", sOldConfig);
            }
        }

        /// <summary>
        /// Each row gives the first range, the second range and where the first lies relative to
        /// the second. Touching counts as Left or Right (2..5 against 5..8 is Left). Reversed
        /// bounds are ordered first (5..2 is treated as 2..5). An empty range at the other range's
        /// start gives Start, even against an equal empty range (3..3 against 3..3).
        /// </summary>
        [Theory]
        [InlineData(2, 5, 5, 8, RelativePosition.Left)]
        [InlineData(5, 2, 5, 8, RelativePosition.Left)]
        [InlineData(2, 6, 4, 9, RelativePosition.CrossingStart)]
        [InlineData(3, 6, 3, 9, RelativePosition.CrossingStart)]
        [InlineData(1, 9, 4, 9, RelativePosition.Surrounding)]
        [InlineData(3, 9, 3, 6, RelativePosition.Surrounding)]
        [InlineData(3, 3, 3, 8, RelativePosition.Start)]
        [InlineData(3, 3, 3, 3, RelativePosition.Start)]
        [InlineData(2, 8, 2, 8, RelativePosition.Equal)]
        [InlineData(8, 10, 2, 8, RelativePosition.Right)]
        [InlineData(3, 5, 2, 8, RelativePosition.Inside)]
        [InlineData(4, 8, 2, 8, RelativePosition.CrossingEnd)]
        public void GetRelativePositionClassifiesRanges(int start1, int end1, int start2, int end2, RelativePosition expected)
        {
            Assert.Equal(expected, Helper.GetRelativePosition(start1, end1, start2, end2));
        }

        [Fact]
        public void IsEmbeddedOrEqualTakesInclusiveUnswappedBounds()
        {
            // Bounds are inclusive, so 2..5 counts as inside 2..5. A reversed first range such as
            // 5..3 is not swapped and gives false.
            Assert.True(Helper.IsEmbeddedOrEqual(3, 5, 2, 5));
            Assert.True(Helper.IsEmbeddedOrEqual(2, 5, 2, 5));
            Assert.False(Helper.IsEmbeddedOrEqual(1, 5, 2, 5));
            Assert.False(Helper.IsEmbeddedOrEqual(5, 3, 2, 5));
        }

        [Fact]
        public void IntersectionGivesOverlapTouchAndGap()
        {
            int iStart, iEnd;
            // The result is the overlap length: 2..6 and 4..9 share 4..6, giving 2 with those
            // bounds in the out parameters. Touching at 5 gives 0, and the gap from 5 to 7 gives
            // -2.
            Assert.Equal(2, Helper.Intersection(2, 6, 4, 9, out iStart, out iEnd));
            Assert.Equal(4, iStart);
            Assert.Equal(6, iEnd);
            Assert.Equal(0, Helper.Intersection(0, 5, 5, 9));
            Assert.Equal(-2, Helper.Intersection(0, 5, 7, 9));
        }

        [Fact]
        public void MinMaxAndQuotedContent()
        {
            ArrayList list = new ArrayList(new int[] { 3, -1, 7 });
            Assert.Equal(-1, Helper.GetMin(list));
            Assert.Equal(7, Helper.GetMax(list));
            // An empty list returns the seed values int.MaxValue and int.MinValue. A string
            // element throws InvalidCastException, so each element must be a boxed int.
            Assert.Equal(int.MaxValue, Helper.GetMin(new ArrayList()));
            Assert.Equal(int.MinValue, Helper.GetMax(new ArrayList()));
            Assert.Throws<InvalidCastException>(() => Helper.GetMin(new ArrayList { "1" }));

            // The text runs from the first double quote to the last one, so inner quotes are kept
            // ("x \"a\" \"b\"" gives a" "b). Fewer than two quotes give an empty string.
            Assert.Equal("b", Helper.GetContentBetweenQuotas("a \"b\" c"));
            Assert.Equal("a\" \"b", Helper.GetContentBetweenQuotas("x \"a\" \"b\""));
            Assert.Equal("", Helper.GetContentBetweenQuotas("no quote"));
            Assert.Equal("", Helper.GetContentBetweenQuotas("one \" quote"));
        }

        [Fact]
        public void IaExceptionMessageCarriesHResult()
        {
            // The code-only constructor writes the HResult as eight uppercase hex digits in the
            // message and sets the HResult property. The string constructor appends "(HResult:
            // unknown)", and Source is the type's full name.
            IaException ex = new IaException(unchecked((int)0x80004005));
            Assert.Equal("No message provided (HResult: 80004005)", ex.Message);
            Assert.Equal(unchecked((int)0x80004005), ex.HResult);
            Assert.Equal("failed (HResult: unknown)", new IaException("failed").Message);
            Assert.Equal(typeof(IaException).ToString(), new IaException().Source);
        }
    }
}
