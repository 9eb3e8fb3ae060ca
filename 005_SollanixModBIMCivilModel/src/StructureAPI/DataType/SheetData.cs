/*
 * Stores a table of strings in one flat list, row by row, and reads a cell back by computing row *
 * ColCount + column.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.DataType
{
	public class SheetData
	{
		public SheetData()
		{
			this.msgList = new List<string>();
			this.ColCount = 0;
			this.RowCount = 0;
		}
		public int ColCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.colCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.colCount = value;
			}
		}

		public int RowCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.rowCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.rowCount = value;
			}
		}

		/// <summary>
		/// Clear resets both counts to zero as well as emptying the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			this.RowCount = 0;
			this.ColCount = 0;
			this.msgList.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AddItem(string value)
		{
			this.msgList.Add(value);
			return this.msgList.Count - 1;
		}

		/// <summary>
		/// ColCount must match the order in which items were added. For example, with ColCount 3,
		/// row 2 column 1 maps to index 7. An index outside the list returns an empty string, and
		/// RowCount is not consulted.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetItemByIndex(int row, int column)
		{
			int index = row * this.ColCount + column;
			string result;
			if (index >= 0 && index < this.msgList.Count)
			{
				result = this.msgList[index];
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
		private List<string> msgList;
		private int colCount;
		private int rowCount;
	}
}
