/*
 * Maps rows of the "main".modelitem table to objects for the Devart LINQ provider and reports
 * property changes. Every setter follows the same sequence: compare with the stored value and
 * return if equal, otherwise send the changing notification, store the value, then raise the
 * changed notifications by name. ModelItemId is the primary key and the only non-nullable column;
 * the others are text plus a nullable integer flag.
 */
#pragma warning disable 1591

namespace Sollanix.QUAMEVIK.Model.BusiModel.xORM
{
	using Devart.Data.Linq.Mapping;
	using System;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using Sollanix.QUAMEVIK.Model.BusiModel.Data;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".modelitem")]
	public class Modelitem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared argument object with an empty property name is passed for every changing
		/// notification, so a set allocates nothing for that event.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ModelItemId;

		private string _ModelItemName;

		private string _ModelSubClass;

		private string _ModelCategory;

		private System.Nullable<long> _Enable;

		private string _ExtendNameExpr;

		public Modelitem()
		{
			// Enable starts at 0 rather than null for new objects.
			this._Enable = 0L;
		}

		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModelItemId", CanBeNull=false, DbType="INT NOT NULL", IsPrimaryKey=true)]
		public int ModelItemId
		{
			get
			{
				return this._ModelItemId;
			}
			set
			{
				// The changing notification goes out before the field is overwritten, so a
				// listener that reads the object at that moment still sees the old key.
				if ((this._ModelItemId != value))
				{
					this.SendPropertyChanging();
					this._ModelItemId = value;
					this.OnPropertyChanged("ModelItemId");
					this.SendPropertyChanged("ModelItemId");
				}
			}
		}
		

		/// <summary>
		/// UpdateCheck.Never keeps this column out of the optimistic concurrency check made when a
		/// changed row is written back.
		/// </summary>
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModelItemName", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string ModelItemName
		{
			get
			{
				return this._ModelItemName;
			}
			set
			{
				if ((this._ModelItemName != value))
				{
					this.SendPropertyChanging();
					this._ModelItemName = value;
					this.OnPropertyChanged("ModelItemName");
					this.SendPropertyChanged("ModelItemName");
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModelSubClass", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string ModelSubClass
		{
			get
			{
				return this._ModelSubClass;
			}
			set
			{
				if ((this._ModelSubClass != value))
				{
					this.SendPropertyChanging();
					this._ModelSubClass = value;
					this.OnPropertyChanged("ModelSubClass");
					this.SendPropertyChanged("ModelSubClass");
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModelCategory", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string ModelCategory
		{
			get
			{
				return this._ModelCategory;
			}
			set
			{
				if ((this._ModelCategory != value))
				{
					this.SendPropertyChanging();
					this._ModelCategory = value;
					this.OnPropertyChanged("ModelCategory");
					this.SendPropertyChanged("ModelCategory");
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Enable", DbType="INTEGER", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<long> Enable
		{
			get
			{
				return this._Enable;
			}
			set
			{
				// Comparison of nullables is lifted: null and 0 are different, so moving between
				// them raises notifications.
				if ((this._Enable != value))
				{
					this.SendPropertyChanging();
					this._Enable = value;
					this.OnPropertyChanged("Enable");
					this.SendPropertyChanged("Enable");
				}
			}
		}
		
		[Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ExtendNameExpr", DbType="TEXT", UpdateCheck=UpdateCheck.Never)]
		public string ExtendNameExpr
		{
			get
			{
				return this._ExtendNameExpr;
			}
			set
			{
				if ((this._ExtendNameExpr != value))
				{
					this.SendPropertyChanging();
					this._ExtendNameExpr = value;
					this.OnPropertyChanged("ExtendNameExpr");
					this.SendPropertyChanged("ExtendNameExpr");
				}
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Sends the changing event with the shared empty-name arguments; the overload below names
		/// the property instead.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		#region INotifyPropertyChanged Members
 
		/// <summary>
		/// Copies the handler to a local before the null test, so a subscriber removed between the
		/// test and the call does not leave a null delegate to invoke.
		/// </summary>
		public virtual void OnPropertyChanged (string propertyName)
		{
			PropertyChangedEventHandler eh = PropertyChanged;
			if (eh != null) eh (this, new PropertyChangedEventArgs (propertyName));
		}
 
		#endregion
	}
}

#pragma warning restore 1591
