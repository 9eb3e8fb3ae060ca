using System.Windows.Media;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	/// <summary>
	/// Holds a grid position and the color to paint it. Row and column are indexes and are not
	/// range-checked here.
	/// </summary>
	public class HighlightedGridCell
	{
		Color _Color;
		int _Column;
		int _Row;

		/// <summary>
		/// This method create new object for highlighted cell
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="color"></param>
		public HighlightedGridCell(int row, int column, Color color)
		{
			_Color = color;
			_Row = row;
			_Column = column;
		}

		public Color Color
		{
			get { return _Color; }
			set { _Color = value; }
		}

		public int Column
		{
			get { return _Column; }
			set { _Column = value; }
		}
		public int Row
		{
			get { return _Row; }
			set { _Row = value; }
		}
	}
}
