/*
 * Opens the SQLite database named main through the Devart LINQ provider and exposes its
 * RevitShareParam rows as ShareParamItem objects. It registers its own compiled-query cache and
 * mapping, separate from ModelitemDataContext.
 */
#pragma warning disable 1591

namespace Sollanix.QUAMEVIK.Model.BusiModel.xORM
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using Sollanix.QUAMEVIK.Model.BusiModel.xORM;
	
	[ProviderAttribute(typeof(Devart.Data.SQLite.Linq.Provider.SQLiteDataProvider))]
	[DatabaseAttribute(Name = "main")]
	public class SysDataDataContext : Devart.Data.Linq.DataContext
	{
	  public static CompiledQueryCache compiledQueryCache;
	  private static Devart.Data.Linq.Mapping.MappingSource mappingSource;

	  public SysDataDataContext(string connection) : 
		  base(connection, mappingSource)
	  {}

	  /// <summary>
	  /// Takes a caller-supplied mapping source; the next overload also takes an existing
	  /// connection object instead of a connection string.
	  /// </summary>
	  public SysDataDataContext(string connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
		  base(connection, mappingSource)
	  {}
	  public SysDataDataContext(System.Data.IDbConnection connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
		  base(connection, mappingSource)
	  {}
	  /// <summary>
	  /// Each read calls GetTable for ShareParamItem, which returns the context's table for that
	  /// entity type.
	  /// </summary>
	  public Table<ShareParamItem> ShareParamItems
	  {
		get { return GetTable<ShareParamItem>(); }
	  }
	  /// <summary>
	  /// Runs once per AppDomain; the (string) constructor maps through this static mapping source,
	  /// the others through the caller's.
	  /// </summary>
	  static SysDataDataContext() 
	  {
	    compiledQueryCache = CompiledQueryCache.RegisterDataContext(typeof(SysDataDataContext));
		SysDataDataContext.mappingSource = new AttributeMappingSource();
	  }
	}
}

#pragma warning restore 1591
