/*
 * Opens the SQLite database named main through the Devart LINQ provider and exposes its modelitem
 * rows as a queryable, trackable table of Modelitem objects.
 */
#pragma warning disable 1591

namespace Sollanix.QUAMEVIK.Model.BusiModel.xORM
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using Sollanix.QUAMEVIK.Model.BusiModel.xORM;
	
	[ProviderAttribute(typeof(Devart.Data.SQLite.Linq.Provider.SQLiteDataProvider))]
	[DatabaseAttribute(Name = "main")]
	public class ModelitemDataContext : Devart.Data.Linq.DataContext
	{
	  public static CompiledQueryCache compiledQueryCache;
	  private static Devart.Data.Linq.Mapping.MappingSource mappingSource;

	  public ModelitemDataContext(string connection) : 
		  base(connection, mappingSource)
	  {}

	  /// <summary>
	  /// The other two constructors take a caller-supplied mapping source, and the last one takes
	  /// an existing connection object instead of a connection string.
	  /// </summary>
	  public ModelitemDataContext(string connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
		  base(connection, mappingSource)
	  {}
	  public ModelitemDataContext(System.Data.IDbConnection connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
		  base(connection, mappingSource)
	  {}
	  /// <summary>
	  /// Each read calls GetTable, which returns the context's table for Modelitem entities.
	  /// </summary>
	  public Table<Modelitem> Modelitems
	  {
		get { return GetTable<Modelitem>(); }
	  }
	  /// <summary>
	  /// Runs once per AppDomain before first use of the type; the (string) constructor maps through
	  /// the static mappingSource.
	  /// </summary>
	  static ModelitemDataContext() 
	  {
	    compiledQueryCache = CompiledQueryCache.RegisterDataContext(typeof(ModelitemDataContext));
		ModelitemDataContext.mappingSource = new AttributeMappingSource();
	  }
	}
}

#pragma warning restore 1591
