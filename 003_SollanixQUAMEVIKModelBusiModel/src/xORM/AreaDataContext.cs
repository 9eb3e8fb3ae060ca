/*
 * Maps two tables of a SQLite database onto .NET classes through the Devart LINQ provider, and
 * exposes both tables through one data context. AreaDataContext's static constructor builds an
 * attribute-based mapping source and registers the type with the compiled query cache before any
 * instance exists. Each constructor then hands a connection and a mapping to the base DataContext
 * and calls the OnCreated hook. CalculatorItems and Charactoritems each return the context's table
 * for one entity class, so queries over them are translated using the Table and Column attributes
 * declared on the entity properties. Charactoritem raises change notifications from its setters,
 * while CalculatorItem's setters only store the new value.
 */
using Devart.Data.Linq.Mapping;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Devart.Data.SQLite.Linq;
using Devart.Data.Linq;
using Devart.Data.Linq.Provider;
using System.Linq.Expressions;
using System.Data;

namespace Sollanix.QUAMEVIK.Model.BusiModel.xORM
{
    [global::Devart.Data.Linq.Mapping.DatabaseAttribute(Name="main")]
	[global::Devart.Data.Linq.Mapping.ProviderAttribute(typeof(global::Devart.Data.SQLite.Linq.Provider.SQLiteDataProvider))]
	public partial class AreaDataContext : global::Devart.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Set once, in the static constructor, to the compiled-query cache that the provider
		/// registers for the AreaDataContext type.
		/// </summary>
		private static global::Devart.Data.Linq.CompiledQueryCache compiledQueryCache;

        /// <summary>
        /// Shared by every instance built through the single-string constructor. The static
        /// constructor creates it as an AttributeMappingSource, so table names, column names, keys
        /// and nullability all come from the attributes on the entity classes.
        /// </summary>
        private static Devart.Data.Linq.Mapping.MappingSource mappingSource;

        /// <summary>
        /// Partial hook that each constructor calls last. If no other part of the class supplies a
        /// body, the language removes the calls, so constructing a context does nothing beyond the
        /// base constructor.
        /// </summary>
        partial void OnCreated();

        #region Constructords

        /// <summary>
        /// Opens the context from a connection string with the shared static mapping. The explicit
        /// static constructor is guaranteed to run before this instance constructor, so
        /// mappingSource is already assigned when the base call reads it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public AreaDataContext(string connection) :
                base(connection, mappingSource)
        {
            OnCreated();
        }

        /// <summary>
        /// The mappingSource parameter hides the static field of the same name, so this overload
        /// uses the caller's mapping instead of the shared attribute mapping.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AreaDataContext(string connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Takes an already created IDbConnection instead of a connection string, together with the
		/// caller's mapping source, and runs the same OnCreated hook as the other constructors.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode()]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AreaDataContext(global::System.Data.IDbConnection connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

        /// <summary>
        /// Runs once per application domain, before the first AreaDataContext is created or any
        /// static member is touched, which is what makes both static fields ready for the instance
        /// constructors.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static AreaDataContext()
        {
            // Registers this context type with the provider's compiled query cache and keeps the
            // cache that is returned.
            compiledQueryCache = Devart.Data.Linq.CompiledQueryCache.RegisterDataContext(typeof(AreaDataContext));
            // Mapping is read from attributes. The Database attribute names the database "main",
            // and each entity's Table and Column attributes give its table, its columns, its key
            // and which columns may be null.
            mappingSource = new Devart.Data.Linq.Mapping.AttributeMappingSource();
        }

		#endregion
		/// <summary>
		/// Returns the CalculatorItem table, fetched from the base context on each access. LINQ
		/// queries composed on the result run against "main".CalculatorItem only when they are
		/// enumerated, as DataControl does by calling ToList.
		/// </summary>
		public Devart.Data.Linq.Table<CalculatorItem> CalculatorItems
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return base.GetTable<CalculatorItem>();
			}
		}
		/// <summary>
		/// Returns the Charactoritem table, mapped to "main".charactoritem and keyed by
		/// CharactorItemId. It is used the same way as CalculatorItems.
		/// </summary>
		public Devart.Data.Linq.Table<Charactoritem> Charactoritems
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return base.GetTable<Charactoritem>();
			}
		}
	}



    [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".charactoritem")]
    public partial class Charactoritem : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A single PropertyChangingEventArgs with an empty property name, created by the static
        /// constructor. The parameterless SendPropertyChanging reuses it, so the changing
        /// notifications sent by the setters carry no property name and allocate nothing.
        /// </summary>
        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;

        /// <summary>
        /// Backing delegate for PropertyChanged. The event accessors replace it by
        /// compare-and-swap, and SendPropertyChanged and OnPropertyChanged invoke it directly; null
        /// means nothing is subscribed.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Backing delegate for PropertyChanging. It is updated and invoked in the same way as the
        /// PropertyChanged delegate.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangingEventHandler PropertyChangingEvent;

        /// <summary>
        /// Custom accessors let handlers be added and removed from several threads without a lock,
        /// and a change made by one thread is not lost because of another thread's change.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                global::System.ComponentModel.PropertyChangedEventHandler oldHandler;
                global::System.ComponentModel.PropertyChangedEventHandler tempHandler = this.PropertyChangedEvent;
                // Lock-free update: combine the new handler into the snapshot and publish the
                // result only if the field still holds that snapshot. Example: this thread reads A
                // and builds A+B, but another thread stores A+C first; CompareExchange returns
                // A+C, which differs from oldHandler, so the loop runs again and stores A+C+B.
                do
                {
                    oldHandler = tempHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(oldHandler, value);
                    // Writes newHandler only when the field still equals oldHandler, and returns
                    // whatever value the field held before the call, which drives the loop test.
                    tempHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, newHandler, oldHandler);
                }
                while (tempHandler != oldHandler);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                global::System.ComponentModel.PropertyChangedEventHandler oldHandler;
                global::System.ComponentModel.PropertyChangedEventHandler tempHandler = this.PropertyChangedEvent;
                // Same retry loop as add, but using Delegate.Remove. Removing a handler that was
                // never added leaves the list unchanged, and removing the last handler stores
                // null.
                do
                {
                    oldHandler = tempHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(oldHandler, value);
                    tempHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, newHandler, oldHandler);
                }
                while (tempHandler != oldHandler);
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern as PropertyChanged, applied to the
        /// PropertyChanging delegate.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                global::System.ComponentModel.PropertyChangingEventHandler oldHandler;
                global::System.ComponentModel.PropertyChangingEventHandler tempHandler = this.PropertyChangingEvent;
                do
                {
                    oldHandler = tempHandler;
                    global::System.ComponentModel.PropertyChangingEventHandler newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(oldHandler, value);
                    tempHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEvent, newHandler, oldHandler);
                }
                while (tempHandler != oldHandler);
            }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                global::System.ComponentModel.PropertyChangingEventHandler oldHandler;
                global::System.ComponentModel.PropertyChangingEventHandler tempHandler = this.PropertyChangingEvent;
                do
                {
                    oldHandler = tempHandler;
                    global::System.ComponentModel.PropertyChangingEventHandler newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(oldHandler, value);
                    tempHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEvent, newHandler, oldHandler);
                }
                while (tempHandler != oldHandler);
            }
        }
        /// <summary>
        /// Backing field for the INT NOT NULL primary-key column. Being an int, it is 0 on a new
        /// entity until a key is assigned.
        /// </summary>
        private int _CharactorItemId;

        /// <summary>
        /// The mapping declares this column TEXT NOT NULL, but a new instance leaves the field null
        /// until something sets it.
        /// </summary>
        private string _CharactorItemName;

        /// <summary>
        /// Nullable because the mapped INT column accepts NULL.
        /// </summary>
        private global::System.Nullable<int> _ModelItemId;

        /// <summary>
        /// Nullable long for an INTEGER column. The constructor sets it to 0, so a new entity never
        /// starts out null here.
        /// </summary>
        private global::System.Nullable<long> _Enable;

        /// <summary>
        /// Another TEXT NOT NULL column that starts null on a new instance, the same as the name
        /// field.
        /// </summary>
        private string _RvtParamName;

        /// <summary>
        /// The constructor sets this to 1 on every new entity.
        /// </summary>
        private global::System.Nullable<long> _Visible;

        /// <summary>
        /// Called at the start of the instance constructor, before the Enable and Visible defaults
        /// are written.
        /// </summary>
        partial void OnCreated();

        /// <summary>
        /// Raises PropertyChanged with the given name when at least one handler is subscribed. With
        /// no subscribers the field is null and nothing happens.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChangedEvent != null)
            {
                this.PropertyChangedEvent(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanging with the shared empty-name arguments. Every setter in this class
        /// calls this form before it writes its field.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChangingEvent != null)
            {
                this.PropertyChangingEvent(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Variant that puts the property name into new event arguments instead of using the shared
        /// empty ones.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void SendPropertyChanging(string propertyName)
        {
            if ((this.PropertyChangingEvent != null))
            {
                this.PropertyChangingEvent(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Creates the shared empty-name arguments once, before any Charactoritem is built or any
        /// of its static members is used.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Charactoritem()
        {
            emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        }

        /// <summary>
        /// OnCreated runs first and the defaults are written afterwards, so these defaults
        /// overwrite any Enable or Visible value the hook assigns. The writes go straight to the
        /// fields, so no change events fire during construction.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Charactoritem()
        {
            OnCreated();
            // Convert.ToInt64(0) gives 0L, which is stored as a non-null long?. A new row
            // therefore starts with Enable 0 and Visible 1.
            this._Enable = (System.Nullable<long>)(Convert.ToInt64(0));
            this._Visible = (System.Nullable<long>)(Convert.ToInt64(1));
        }

        /// <summary>
        /// Declared as the primary key, so the provider identifies the row by this value when it
        /// updates or deletes the entity.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CharactorItemId", DbType="INT NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
        public int CharactorItemId
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._CharactorItemId;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Every setter follows the same order: skip when the value is equal, raise
                // PropertyChanging, store the value, then call OnPropertyChanged and
                // SendPropertyChanged, each of which invokes PropertyChanged with this name when a
                // handler is subscribed.
                if ((this._CharactorItemId != value))
                {
                    this.SendPropertyChanging();
                    this._CharactorItemId = value;
                    this.OnPropertyChanged("CharactorItemId");
                    this.SendPropertyChanged("CharactorItemId");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never keeps this column's original value out of the concurrency check when
        /// the row is updated. Every non-key column in both entity classes is mapped the same way.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CharactorItemName", CanBeNull=false, DbType="TEXT NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string CharactorItemName
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._CharactorItemName;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // String != compares text, so assigning an equal string from another instance
                // raises no events. Going from null to "" counts as a change.
                if ((this._CharactorItemName != value))
                {
                    this.SendPropertyChanging();
                    this._CharactorItemName = value;
                    this.OnPropertyChanged("CharactorItemName");
                    this.SendPropertyChanged("CharactorItemName");
                }
            }
        }

        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Enable", DbType="INTEGER", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public global::System.Nullable<long> Enable
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._Enable;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // object.Equals boxes both nullable values. null and null are equal and 0 and 0
                // are equal, but null and 0 are not, so setting Enable from null to 0 raises the
                // events.
                if ((object.Equals(this._Enable, value) == false))
                {
                    this.SendPropertyChanging();
                    this._Enable = value;
                    this.OnPropertyChanged("Enable");
                    this.SendPropertyChanged("Enable");
                }
            }
        }

        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModelItemId", DbType="INT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public global::System.Nullable<int> ModelItemId
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._ModelItemId;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Same object.Equals test as Enable, applied to a nullable int.
                if ((object.Equals(this._ModelItemId, value) == false))
                {
                    this.SendPropertyChanging();
                    this._ModelItemId = value;
                    this.OnPropertyChanged("ModelItemId");
                    this.SendPropertyChanged("ModelItemId");
                }
            }
        }

        /// <summary>
        /// A NOT NULL text column like CharactorItemName, and its setter compares strings in the
        /// same way.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_RvtParamName", CanBeNull=false, DbType="TEXT NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string RvtParamName
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._RvtParamName;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._RvtParamName != value))
                {
                    this.SendPropertyChanging();
                    this._RvtParamName = value;
                    this.OnPropertyChanged("RvtParamName");
                    this.SendPropertyChanged("RvtParamName");
                }
            }
        }

        /// <summary>
        /// The mapping marks this INTEGER column as not nullable, and the constructor's default of
        /// 1 keeps new entities non-null.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Visible", CanBeNull=false, DbType="INTEGER", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public global::System.Nullable<long> Visible
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._Visible;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((object.Equals(this._Visible, value) == false))
                {
                    this.SendPropertyChanging();
                    this._Visible = value;
                    this.OnPropertyChanged("Visible");
                    this.SendPropertyChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Public and virtual, unlike SendPropertyChanged, so other code and subclasses can raise
        /// PropertyChanged for any name. It creates new event arguments on each call.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void OnPropertyChanged(string propertyName)
        {
            if ((this.PropertyChangedEvent != null))
            {
                this.PropertyChangedEvent(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }


    [global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".CalculatorItem")]
    public partial class CalculatorItem
    {

        /// <summary>
        /// Backing field for the INT NOT NULL CalculatorItemId column.
        /// </summary>
        private int _CalculatorItemId;

        private string _CalculatorItemName;

        private global::System.Nullable<int> _ModelItemId;

        private string _ModelItemName;

        private string _Material;

        /// <summary>
        /// Nullable int for an INTEGER column; the constructor sets it to 0.
        /// </summary>
        private global::System.Nullable<int> _Enable;

        /// <summary>
        /// The Storage setting on the Expr property names this field, _expr, rather than the
        /// property, so renaming the field means updating that attribute to match.
        /// </summary>
        private string _expr;

        private string _GroupName;

        private string _Unit;

        /// <summary>
        /// Called at the end of the constructor, after Enable has been set.
        /// </summary>
        partial void OnCreated();

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CalculatorItem()
        {
            // Enable is set before OnCreated, the reverse of Charactoritem, so a hook body can
            // replace this 0 default.
            this._Enable = new Nullable<int>(0);

            OnCreated();
        }

        /// <summary>
        /// The setters in this class only store the value. CalculatorItem implements neither
        /// notification interface, so changes to it raise no events.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CalculatorItemId", CanBeNull=false, DbType="INT NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public int CalculatorItemId
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._CalculatorItemId;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._CalculatorItemId != value))
                {
                    this._CalculatorItemId = value;
                }
            }
        }

        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_CalculatorItemName", DbType="TEXT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string CalculatorItemName
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._CalculatorItemName;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._CalculatorItemName != value))
                {
                    this._CalculatorItemName = value;
                }
            }
        }

        /// <summary>
        /// Declared as int? here, while Charactoritem.Enable is long?, although both map INTEGER
        /// columns.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Enable", DbType="INTEGER", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public global::System.Nullable<int> Enable
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._Enable;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Lifted != on int?: null and null compare equal, while null and 0 do not, so the
                // write is skipped only when the values are identical.
                if ((this._Enable != value))
                {
                    this._Enable = value;
                }
            }
        }



        /// <summary>
        /// Storage points at _expr, so when rows are loaded the provider fills the field directly
        /// rather than going through this setter.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_expr", DbType="TEXT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string Expr
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._expr;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._expr != value))
                {
                    this._expr = value;
                }
            }
        }

        /// <summary>
        /// Optional TEXT column that new instances leave null.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Material", DbType="TEXT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string Material
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._Material;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._Material != value))
                {
                    this._Material = value;
                }
            }
        }

        /// <summary>
        /// Nullable id column declared INTEGER here, while Charactoritem maps its ModelItemId as
        /// INT.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModelItemId", DbType="INTEGER", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public global::System.Nullable<int> ModelItemId
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._ModelItemId;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._ModelItemId != value))
                {
                    this._ModelItemId = value;
                }
            }
        }

        /// <summary>
        /// A TEXT column of its own next to ModelItemId; nothing in this class keeps the two values
        /// consistent.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ModelItemName", DbType="TEXT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string ModelItemName
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._ModelItemName;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._ModelItemName != value))
                {
                    this._ModelItemName = value;
                }
            }
        }

        /// <summary>
        /// The only NOT NULL text column of CalculatorItem. It starts null on a new instance and
        /// has no default.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupName", CanBeNull=false, DbType="TEXT NOT NULL", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string GroupName
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._GroupName;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._GroupName != value))
                {
                    this._GroupName = value;
                }
            }
        }

        /// <summary>
        /// Optional TEXT column, which may be null like the other optional text columns.
        /// </summary>
        [global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Unit", DbType="TEXT", UpdateCheck=global::Devart.Data.Linq.Mapping.UpdateCheck.Never)]
        public string Unit
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._Unit;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((this._Unit != value))
                {
                    this._Unit = value;
                }
            }
        }
    }


}
