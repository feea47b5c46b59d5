using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace ListViewSorter
{
	/// <summary>
	/// Orders ListViewItems by the text of one column: whole numbers as numbers, other text without
	/// regard to case. Descending reverses the order and None leaves the items as they are.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private int _sortColumn;
		private SortOrder _order;

		public int SortColumn
		{
			get { return _sortColumn; }
			set { _sortColumn = value; }
		}

		public SortOrder Order
		{
			get { return _order; }
			set { _order = value; }
		}

		public int Compare(object x, object y)
		{
			if(_order == SortOrder.None)
			{
				return 0;
			}
			string textX = ((ListViewItem)x).SubItems[_sortColumn].Text;
			string textY = ((ListViewItem)y).SubItems[_sortColumn].Text;
			double numberX;
			double numberY;
			int result;
			if(Double.TryParse(textX, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out numberX) && Double.TryParse(textY, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out numberY))
			{
				result = numberX.CompareTo(numberY);
			}
			else
			{
				result = String.Compare(textX, textY, true);
			}
			if(_order == SortOrder.Descending)
			{
				result = -result;
			}
			return result;
		}
	}
}
