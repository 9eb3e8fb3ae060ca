/*
 * Carries one set of parameters: the elements to split, a split line plus left and right split
 * lines, integer width and extension values, a name suffix, and one flag for each end. Every
 * property is a plain get/set with no checks, so any value, including null, is accepted. The
 * constructor supplies the defaults.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.DataType
{
	public class BuildPostCastBeltParam
	{
		/// <summary>
		/// The constructor starts this as an empty list, so it is non-null unless a caller assigns
		/// null.
		/// </summary>
		private List<Element> splittingElemList;

		public List<Element> SplittingElemList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.splittingElemList;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.splittingElemList = value;
			}
		}

		/// <summary>
		/// SplitLine, LeftSplitLine and RightSplitLine all start null; nothing in this type
		/// computes or checks them.
		/// </summary>
		private Line splitLine;
		public Line SplitLine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.splitLine;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.splitLine = value;
			}
		}

		private int splitWidth;
		public int SplitWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.splitWidth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.splitWidth = value;
			}
		}

		private string suffix;
		public string Suffix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.suffix;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.suffix = value;
			}
		}

		private int extendSize;
		public int ExtendSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.extendSize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.extendSize = value;
			}
		}

		private Line leftSplitLine;
		public Line LeftSplitLine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.leftSplitLine;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.leftSplitLine = value;
			}
		}

		private Line rightSplitLine;
		public Line RightSplitLine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.rightSplitLine;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.rightSplitLine = value;
			}
		}

		/// <summary>
		/// End0Adjusted and End1Adjusted are independent flags for end index 0 and end index 1, and
		/// both are false on construction.
		/// </summary>
		private bool end0Adjusted;
		public bool End0Adjusted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.end0Adjusted;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.end0Adjusted = value;
			}
		}

		private bool end1Adjusted;
		public bool End1Adjusted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.end1Adjusted;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.end1Adjusted = value;
			}
		}

		/// <summary>
		/// Defaults are SplitWidth and ExtendSize of 1, null lines, and the Suffix string shown.
		/// Values are assigned through the setters, so any logic later added to those setters also
		/// runs here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BuildPostCastBeltParam()
		{
			this.SplittingElemList = new List<Element>();
			this.SplitLine = null;
			this.SplitWidth = 1;
			this.Suffix = "-1调";
			this.ExtendSize = 1;
			this.LeftSplitLine = null;
			this.RightSplitLine = null;
			this.End0Adjusted = false;
			this.End1Adjusted = false;
		}
	}
}
