using System;
using TarpanGrid;
namespace LANNERIX.Framework.GUI
{
	/// <summary>
	///		This class holds the implementations of how a cell is compared.
	/// </summary>
	public class GridControlCellComparer:CellComparer
	{
		/// <summary>
		///		Compare implementation
		/// </summary>
		/// <param name="x">Cell object</param>
		/// <param name="y">Cell object</param>
		/// <returns>The result of the comparison.</returns>
		public override int Compare(object x, object y)
		{
			// Null cells sort first; cells of a type that is comparable compare directly before
			// the value comparison below.
			if(x == null && y == null) return 0;
			if(x == null) return -1;
			if(y == null) return 1;

			if(x is IComparable) return ((IComparable)x).CompareTo(y);
			if(y is IComparable) return -1*((IComparable)y).CompareTo(x);
			
			object vx = ((Cell)x).Value;
			object vy = ((Cell)y).Value;
			
			if(vx == null && vy == null) return 0;
			if(vx == null) return -1;
			if(vy == null) return 1;

			// Values are first compared as dates; text that does not parse falls back to the base
			// comparison.
			try
			{
				return System.Convert.ToDateTime(vx.ToString()).CompareTo(System.Convert.ToDateTime(vy.ToString()));
			}
			catch{}
			
			return base.Compare(x, y);
		}
	}
}
