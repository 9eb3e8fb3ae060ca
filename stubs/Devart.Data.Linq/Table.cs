// Stand-in for Devart LinqConnect's Table<T>: a queryable table; each query reads the rows anew and runs as LINQ to objects over them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Devart.Data.Linq
{
    public sealed class Table<TEntity> : IOrderedQueryable<TEntity> where TEntity : class
    {
        private readonly DataContext context;
        private readonly IQueryable<TEntity> query;

        internal Table(DataContext context)
        {
            this.context = context;
            query = Rows().AsQueryable();
        }

        public Type ElementType => typeof(TEntity);

        public Expression Expression => query.Expression;

        public IQueryProvider Provider => query.Provider;

        public IEnumerator<TEntity> GetEnumerator()
        {
            return Rows().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<TEntity> Rows()
        {
            foreach (TEntity row in context.ReadRows<TEntity>())
            {
                yield return row;
            }
        }
    }
}
