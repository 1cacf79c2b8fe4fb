/*
 * Holds a piecewise-linear function as LineSegment objects parsed from brace-delimited text. FindY
 * evaluates it, and ToString writes it back in the same brace form.
 */
using System;
using System.Collections;

namespace COMLIB.MATH_FUNCTIONS.LINE_SEGMENTS
{
	public class LineSegments
	{
		public ArrayList Segments = new ArrayList();

		public LineSegments()
		{
		}

		/// <summary>
		/// Each '}' becomes a space and the text splits on '{', so "{a}{b}" gives the pieces "a "
		/// and "b "; blank pieces are skipped.
		/// </summary>
		public LineSegments(string LineSegmentsStringDefinition)
		{
			LineSegmentsStringDefinition = LineSegmentsStringDefinition.Replace('}',' ');
			String[] Segment = LineSegmentsStringDefinition.Split('{');
			foreach(string SegmentString in Segment)
			{
				if(SegmentString.Trim() != "")
				{
					Segments.Add(new LineSegment(SegmentString));
				}
			}
		}

		/// <summary>
		/// The range test includes both ends and the last matching segment wins, so a shared end
		/// point uses the later segment. With no match, a new LineSegment() supplies M and b.
		/// </summary>
		public double FindY(double X)
		{
			LineSegment theSegment = null;
			foreach(LineSegment Segment in Segments)
			{
				if(Segment.SegmentStart <= X && Segment.SegmentEnd >= X)
				{
					theSegment = Segment;
				}
			}
			if(theSegment == null)
			{
				theSegment = new LineSegment();
			}
			return theSegment.M * X + theSegment.b;
		}
		public override string ToString()
		{
			string StreamIn = "";
			foreach(LineSegment Segment in Segments)
			{
				StreamIn += "{";
				StreamIn += Segment.ToString();
				StreamIn += "}";
			}
			return StreamIn;
		}
		/// <summary>
		/// Removes every entry whose text equals Segment's text; setting A to -1 restarts the scan
		/// at index 0 after each removal.
		/// </summary>
		public void Remove(LineSegment Segment)
		{
			int A = 0;
			while(A < Segments.Count)
			{
				LineSegment ListedSegment = Segments[A] as LineSegment;
				if(ListedSegment != null && Segment != null)
				{
					if((Segment.ToString() == ListedSegment.ToString()) && (Segment.ToString() != ""))
					{
						Segments.RemoveAt(A);
						A = -1;
					}
				}
				A ++;
			}
		}
		public bool HasSegments()
		{
			return (Segments.Count > 0);
		}
	}
}
