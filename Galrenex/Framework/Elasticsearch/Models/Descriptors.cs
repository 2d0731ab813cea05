/*
 * Collects query clauses into two lists and combines them into one bool query. Subclasses apply
 * that query to a NEST search or delete-by-query descriptor. Clauses must be added before
 * BuildRequest runs, because the lists are read at that point.
 */
using System.Collections.Generic;
using Nest;

namespace Galrenex.Framework.Elasticsearch.Models
{
    /// <summary>
    /// 查询条件：must 与 filter 两组，组成一个 bool 查询
    /// </summary>
    public class BaseDescriptor<T> where T : class
    {
        protected List<QueryContainer> Musts { get; } = new List<QueryContainer>();
        protected List<QueryContainer> Filters { get; } = new List<QueryContainer>();

        public void AddQuery(QueryContainer query) => Musts.Add(query);

        public void AddFilter(QueryContainer filter) => Filters.Add(filter);

        /// <summary>
        /// Must clauses take part in scoring, while filter clauses only restrict the hits. An empty
        /// pair of lists gives a bool query with no conditions.
        /// </summary>
        protected QueryContainer Query => new BoolQuery { Must = Musts, Filter = Filters };
    }

    /// <summary>
    /// 分页查询（page 从 0 起）
    /// </summary>
    public class MergeSearchDescriptor<T> : BaseDescriptor<T> where T : class
    {
        private readonly int _page;
        private readonly int _pageSize;

        public MergeSearchDescriptor(int page, int pageSize)
        {
            _page = page;
            _pageSize = pageSize;
        }

        /// <summary>
        /// Example: page 2 with pageSize 20 skips 40 hits and returns the next 20.
        /// </summary>
        public ISearchRequest BuildRequest(SearchDescriptor<T> search) => search.From(_page * _pageSize).Size(_pageSize).Query(q => Query);
    }

    /// <summary>
    /// 按查询删除
    /// </summary>
    public class DeleteQueryDescriptor<T> : BaseDescriptor<T> where T : class
    {
        public IDeleteByQueryRequest BuildRequest(DeleteByQueryDescriptor<T> delete) => delete.Query(q => Query);
    }
}
