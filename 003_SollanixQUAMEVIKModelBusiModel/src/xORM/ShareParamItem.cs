/*
 * Maps rows of the "main".RevitShareParam table, which describe shared parameters by id, name,
 * groups, type, categories and a modifiable flag, to plain objects for the Devart LINQ provider.
 * Unlike Modelitem, it raises no change notifications, and no column is marked as primary key.
 * Every column is declared with UpdateCheck.Never, so none takes part in optimistic concurrency
 * checks.
 */
#pragma warning disable 1591

namespace Sollanix.QUAMEVIK.Model.BusiModel.xORM
{
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".RevitShareParam")]
	public class ShareParamItem
	{
		private int _ParamId;

		private string _ParamName;

		private string _SharedParamGroup;

		private string _ParamGroup;

		private string _ParamType;

		private string _Categories;

		private int _UserModifiable;

		public ShareParamItem()
		{
		}

		/// <summary>
		/// The property is named ParamID while its storage field is _ParamId; LINQ queries refer to
		/// the property name.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ParamId", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ParamID
		{
			get
			{
				return this._ParamId;
			}
			set
			{
				// The comparison only skips assigning an equal value; nothing else happens on set,
				// here or in any other setter.
				if ((this._ParamId != value))
				{
					this._ParamId = value;
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ParamName", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string ParamName
		{
			get
			{
				return this._ParamName;
			}
			set
			{
				if ((this._ParamName != value))
				{
					this._ParamName = value;
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SharedParamGroup", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string SharedParamGroup
		{
			get
			{
				return this._SharedParamGroup;
			}
			set
			{
				if ((this._SharedParamGroup != value))
				{
					this._SharedParamGroup = value;
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ParamGroup", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string ParamGroup
		{
			get
			{
				return this._ParamGroup;
			}
			set
			{
				if ((this._ParamGroup != value))
				{
					this._ParamGroup = value;
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ParamType", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string ParamType
		{
			get
			{
				return this._ParamType;
			}
			set
			{
				if ((this._ParamType != value))
				{
					this._ParamType = value;
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Categories", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string Categories
		{
			get
			{
				return this._Categories;
			}
			set
			{
				if ((this._Categories != value))
				{
					this._Categories = value;
				}
			}
		}
		
		/// <summary>
		/// Mapped to a non-nullable int, unlike Modelitem's nullable Enable flag, so a newly
		/// created object holds 0.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_UserModifiable", DbType="INTEGER", UpdateCheck=UpdateCheck.Never)]
		public int UserModifiable
		{
			get
			{
				return this._UserModifiable;
			}
			set
			{
				if ((this._UserModifiable != value))
				{
					this._UserModifiable = value;
				}
			}
		}
		
	}
}

#pragma warning restore 1591
