/*
 * Collects integer ranges and yields them merged into non-overlapping ranges. Each AddRange stores
 * a start border and an end border in one sorted list. Enumeration first sweeps that list and
 * deletes every border that opens or closes inside an already open range. Then it pairs the
 * remaining borders into Range values. That sweep changes the stored borders, so later calls see
 * the merged set. GetWhiteSpaces reports the gaps inside a window, and HasIntersections checks for
 * overlap with the same kind of sweep.
 */
using System;

namespace SpeechMagic.InterActive.Internal
{
	/// <summary>
	/// Collection of non-overlapping, optimized ranges
	/// </summary>
	public class OptimizedRanges : System.Collections.IEnumerable
	{

		#region public Types
		/// <summary>
		/// Structure that represents one Range
		/// </summary>
		public struct Range
		{
			/// <summary>
            /// Start position of range
			/// </summary>
			public Int32 Start;
			/// <summary>
            /// End position of range
			/// </summary>
			public Int32 End;
			/// <summary>
			/// Constructor of Range
			/// </summary>
			public Range( Int32 start, Int32 end )
			{
				Start = start;
				End = end;
			}
		}
        #endregion

        #region private Types
        /// <summary>
        /// A sort key for one border: position first, then start before end at the same position,
        /// then insertion index.
        /// </summary>
        private class RangeBorder : IComparable
        {
            private int borderPosition;
            private OptimizedRanges parent;
            private int borderIndex;
            private bool isStartBorder;
            public RangeBorder(int borderPosition, bool isStartBorder, OptimizedRanges parent, int borderIndex)
            {
                this.parent = parent;
                this.borderIndex = borderIndex;
                this.isStartBorder = isStartBorder;
                this.borderPosition = borderPosition;
            }
            public bool StartBorder
            {
                get { return (isStartBorder); }
            }
            public int BorderPosition
            {
                get { return (borderPosition); }
            }
            public int CompareTo(object obj)
            {
                // A null argument casts to null and sorts after this border; an object that is not
                // a RangeBorder throws InvalidCastException here.
                RangeBorder referBorder = (RangeBorder)obj;
                if (referBorder == null)
                {
                    return (-1);
                }

                int iOrder = borderPosition.CompareTo(referBorder.borderPosition);
                if (iOrder == 0)
                {
                    // true.CompareTo(false) is positive, so negating puts start borders before end
                    // borders at the same position. For (0,5) and (5,8) the order is S0, S5, E5,
                    // E8, and the two touching ranges merge into (0,8).
                    iOrder = isStartBorder.CompareTo(referBorder.isStartBorder);
                    //Need to change the order due to false -> true for regular, true -> false for backwards
                    iOrder *= -1;
                    if (iOrder == 0)
                    {//no by other diff, so compare border index
                        // Indices are unique per border, so two distinct borders never compare
                        // equal and SortedList.Add never throws for duplicate keys.
                        iOrder = borderIndex.CompareTo(referBorder.borderIndex);
                    }
                }
                return (iOrder);
            }
        }
        #endregion

        #region private members
        /// <summary>
        /// Only the keys are used; each stored value is a dummy 0.
        /// </summary>
        System.Collections.SortedList sortedBorders = new System.Collections.SortedList();
        #endregion

        #region public methods
        int borderCount = 0;
		/// <summary>
		/// Adds a new overlapping or Non-Overlaping Range
		/// </summary>
		/// <param name="start">Get position</param>
		/// <param name="end">Get position</param>
		public void AddRange( int start, int end )
		{
            // Range n gets border indices 2n and 2n+1. If start > end, the end border sorts first,
            // and the next enumeration throws in OptimizeRanges.
            sortedBorders.Add(new RangeBorder(start, true, this, borderCount), 0);
            borderCount++;
            sortedBorders.Add(new RangeBorder(end, false, this, borderCount), 0);
            borderCount++;
		}
        #endregion

        #region internal functions
        private void OptimizeRanges()
        {
            // Depth sweep: only borders that take the count from 0 to 1 or from 1 to 0 survive.
            // For (0,4) and (2,6), S2 and E4 are dropped and (0,6) remains.
            int openCount = 0;
            System.Collections.SortedList forRemoval = new System.Collections.SortedList();
            foreach (RangeBorder border in sortedBorders.Keys)
            {
                if (border.StartBorder)
                {
                    if (openCount > 0)
                    {
                        forRemoval.Add(border, null);
                    }
                    openCount++;
                }
                else
                {
                    openCount--;
                    if (openCount > 0)
                    {
                        forRemoval.Add(border, null);
                    }
                }
                if (openCount < 0)
                {
                    // A negative count means an end border came before its start, which happens
                    // when a range was added with start > end.
                    throw new ApplicationException("openCount is below zero in DictArea.OptimizeSplitAreas");
                }
            }

            // Removal waits until after the loop, because changing a SortedList while enumerating
            // its keys throws InvalidOperationException.
            foreach (RangeBorder border in forRemoval.Keys)
            {
                sortedBorders.Remove(border);
            }
        }

        private System.Collections.ArrayList BuildRangeList()
        {
            // After optimization the borders alternate start and end, so each end is paired with
            // the start seen just before it.
            System.Collections.ArrayList opt = new System.Collections.ArrayList();
            int? rangeStart = null;
            foreach (RangeBorder border in sortedBorders.Keys)
            {
                if (border.StartBorder)
                {
                    rangeStart = border.BorderPosition;
                }
                else
                {
                    if (rangeStart == null)
                    {
                        throw new ApplicationException("Two adjacent start borders not expected DictArea.BuildSplitAreaRanges");
                    }
                    AddRange(opt, rangeStart.Value, border.BorderPosition);
                }
            }
            return (opt);
        }

        private void AddRange(System.Collections.ArrayList toCollection, int start, int end)
        {
            Range range = new Range();
            range.Start = start;
            range.End = end;
            toCollection.Add(range);
        }

        /// <summary>
        /// Returns the uncovered gaps inside fromPos..toPos. Enumerating this merges the ranges
        /// first. Example: ranges (2,4) and (6,8) in window (0,10) give (0,2), (4,6) and (8,10).
        /// </summary>
        public System.Collections.IEnumerable GetWhiteSpaces(int fromPos, int toPos)
        {
            System.Collections.ArrayList opt = new System.Collections.ArrayList();
            int rangeStart = fromPos;
            int rangeEnd = toPos;

            foreach (Range range in this)
            {
                // A single range that covers the whole window leaves no gap, so the result is
                // empty.
                if (range.Start <= fromPos && range.End >= toPos)
                {
                    return opt;
                }

                // A range that starts past toPos leaves the gap ending at toPos.
                if (range.Start >= fromPos && range.Start <= toPos)
                {
                    rangeEnd = range.Start;
                }
                if (rangeStart != rangeEnd && range.Start >= fromPos && range.End <= toPos)
                {
                    AddRange(opt, rangeStart, rangeEnd);
                }
                // A range that ends inside the window moves the next gap's start to its end; one
                // that starts before fromPos only does this, so (-2,3) in (0,10) yields (3,10).
                if (range.End <= toPos && range.End >= fromPos)
                {
                    rangeStart = range.End;
                }
            }
            // The tail gap runs to toPos unless an in-window range start already set its end after
            // the current start.
            if (rangeEnd <= rangeStart)
            {
                rangeEnd = toPos;
            }
            if (rangeStart != rangeEnd)
            {
                AddRange(opt, rangeStart, rangeEnd);
            }
            return opt;
        }

        /// <summary>
        /// Returns whether any of the ranges intersect
        /// </summary>
        public bool HasIntersections(bool inclundeTouches)
        {
            // Sweeps the borders without merging them. With includeTouches, any start border that
            // arrives while a range is open returns true, and since starts sort before ends,
            // touching ranges such as (0,5) and (5,8) count.
            int openCount = 0;
            System.Collections.ArrayList intersections = new System.Collections.ArrayList();
            foreach (RangeBorder border in sortedBorders.Keys)
            {
                if (border.StartBorder)
                {
                    if (openCount > 0)
                    {
                        intersections.Add(border);
                        if( inclundeTouches )
                            return true;
                    }
                    openCount++;
                }
                else
                {
                    openCount--;
                    if (openCount > 0)
                    {
                        if (intersections.Count > 0)
                        {
                            RangeBorder lastStartBorder = (RangeBorder)intersections[intersections.Count - 1];
                            // Without includeTouches, a start recorded at this same position is
                            // only a touch and is dropped. Example: for (0,5) and (5,8), S5 is
                            // recorded and then cleared at E5. For (0,5) and (3,8), S3 differs
                            // from E5, so the result is true.
                            if (lastStartBorder.BorderPosition == border.BorderPosition)
                            {
                                intersections.Remove(lastStartBorder);
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                if (openCount < 0)
                {
                    throw new ApplicationException("openCount is below zero in DictArea.OptimizeSplitAreas");
                }
            }

            // Before returning false, the recorded start borders of touching pairs are removed
            // from the stored borders, so this call changes the collection.
            foreach (RangeBorder border in intersections)
            {
                sortedBorders.Remove(border);
            }
            return false;
        }
        #endregion

        #region IEnumerable Interface
        /// <summary>
        /// Returns an optimized enumerator through all ranges
        /// </summary>
        /// <returns> IEnumerator</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // Every enumeration re-runs the optimization on the stored borders and returns an
            // enumerator over a freshly built list of boxed Range values.
            OptimizeRanges();
            return BuildRangeList().GetEnumerator();
        }
        #endregion
    }
}
