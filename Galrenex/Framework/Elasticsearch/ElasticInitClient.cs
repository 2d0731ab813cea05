/*
 * Wraps a NEST ElasticClient whose default index is looked up by name in the ESearchConfig
 * settings, optionally with a month-day suffix for per-day indices. Document reads, writes and
 * deletes all go through that one client, so they target the index chosen at construction. Index
 * creation calls name their index explicitly. Templates are built by reflecting over a model's
 * mapping attributes. Search and delete descriptors are created here but become requests only when
 * passed back to Search or DeleteBySearch, which hand their BuildRequest to the client.
 */
using Galrenex.Framework.Elasticsearch.Models;
using Nest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Mellatec.Configuration.ESearch;

namespace Galrenex.Framework.Elasticsearch
{
    public class ElasticInitClient
    {
        /// <summary>
        /// Built once per instance with its default index fixed, so a different index needs a new
        /// ElasticInitClient.
        /// </summary>
        private readonly ElasticClient _elasticClient;
        public ElasticInitClient(string indexName)
        {
            var config = ESearchConfig.GetConfig();
            // The DynamicIndexNames entry whose Name matches is required; its Value, not the
            // lookup name, becomes the default index.
            var index = config.DynamicIndexNames.FirstOrDefault(p => p.Name == indexName) ?? throw new ArgumentException("未找到索引配置indexName");
            // 强制使用TLS1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // DisableDirectStreaming keeps request and response bytes buffered on each call, so
            // they can be read from the response for diagnostics.
            var settings = new ConnectionSettings(new Uri(config.Url))
                .BasicAuthentication(config.UserName, config.PassWord).DisableDirectStreaming(true)
                .DefaultIndex(index.Value);
            _elasticClient = new ElasticClient(settings);
        }


        /// <summary>
        /// Per-day variant: the configured index value gets an underscore plus the month and day of
        /// the given UTC time, falling back to the current UTC time when null.
        /// </summary>
        public ElasticInitClient(string indexName, DateTime? utcTime)
        {
            var config = ESearchConfig.GetConfig();
            var index = config.DynamicIndexNames.FirstOrDefault(p => p.Name == indexName);
            if (index == null)
            {
                throw new ArgumentException("未找到索引配置indexName");
            }
            utcTime = utcTime ?? DateTime.UtcNow;
            // Month 3, day 7 formats as "0307", so a configured value "orders" becomes
            // "orders_0307". The year is not part of the name.
            var monthDayString = utcTime.Value.ToString("MMdd");
            var newIndex = index.Value + "_" + monthDayString;
            // 强制使用TLS1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var settings = new ConnectionSettings(new Uri(config.Url))
                .BasicAuthentication(config.UserName, config.PassWord).DisableDirectStreaming(true)
                .DefaultIndex(newIndex);
            _elasticClient = new ElasticClient(settings);
        }

        /// <summary>
        /// 创建查询器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="page">页码</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <returns></returns>
        public MergeSearchDescriptor<T> CreateSearchDescriptor<T>(int page = 0, int pageSize = 10) where T : class
        {
            // Only stores paging values in the descriptor; nothing is sent until the descriptor is
            // passed to Search.
            return new MergeSearchDescriptor<T>(page, pageSize);
        }

        public DeleteQueryDescriptor<T> CreateDeleteDescriptor<T>() where T : class
        {
            return new DeleteQueryDescriptor<T>();
        }

        public ISearchResponse<T> Search<T>(MergeSearchDescriptor<T> mergeSearch) where T : class
        {
            // The descriptor's BuildRequest is used as the NEST selector, so its query, paging and
            // sorting decide the request against the default index.
            return _elasticClient.Search<T>(mergeSearch.BuildRequest);
        }

        public GetResponse<T> GetDocumentById<T>(long id) where T : class
        {
            // Fetches from the default index. A missing document still returns a response, which
            // the caller must check for Found.
            return _elasticClient.Get<T>(id);
        }

        public GetResponse<T> GetDocumentById<T>(string id) where T : class
        {
            return _elasticClient.Get<T>(id);
        }


        public GetResponse<T> GetDocumentById<T>(Guid id) where T : class
        {
            return _elasticClient.Get<T>(id);
        }

        public CreateIndexResponse CreateIndex(CreateIndexDescriptor descriptor)
        {
            return _elasticClient.Indices.Create(descriptor);
        }

        public CreateIndexResponse CreateIndex<T>(string indexName) where T : class
        {
            // AutoMap derives field mappings from T's CLR types and NEST attributes. The template
            // settings in CreateIndexTemplate are not involved.
            return _elasticClient.Indices.Create(indexName, c => c.Map<T>(m => m.AutoMap()));
        }

        public CreateIndexResponse CreateIndexByTemplate(string indexName, string newAlias = "")
        {
            var createIndexDescriptor = new CreateIndexDescriptor(indexName);
            // With an empty or null alias, the index is created bare, and any matching index
            // template on the cluster supplies its settings.
            if (!string.IsNullOrEmpty(newAlias))
            {
                createIndexDescriptor.Aliases(a => a.Alias(newAlias));
            }
            return _elasticClient.Indices.Create(createIndexDescriptor);
        }

        public PutIndexTemplateResponse CreateIndexTemplate<T>(string templateName, List<string> indexPattern, List<string> aliases) where T : class
        {
            // Registers a template under templateName that applies to any new index matching
            // indexPattern, with 1 primary shard and 1 replica.
            var request = new PutIndexTemplateRequest(templateName)
            {
                IndexPatterns = indexPattern,
                // 使用索引控制类, 指定索引分片数量与索引副本数量
                Settings = new IndexSettings {
                    NumberOfShards = 1, 
                    NumberOfReplicas = 1,

                }, 
            };
            //反射出model,检查属性特性，进行映射
            var listProperties = new Properties();
            // Only properties carrying a NEST mapping attribute, which implements IProperty, are
            // mapped. Other properties are left for dynamic mapping.
            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                foreach (var attr in propertyInfo.GetCustomAttributes(typeof(IProperty), false))
                {
                    var propertyTypeAttr = attr as IProperty;
                    if (propertyTypeAttr != null)
                    {
                        //首字母小写
                        var name = FirstLetterToLower(propertyInfo.Name);
                        IProperty property = null;
                        switch (propertyTypeAttr.Type)
                        {
                            case "keyword":
                                property = new KeywordProperty();
                                break;
                            case "text":
                                property = new TextProperty();
                                break;
                            case "date":
                                property = new DateProperty();
                                break;
                            case "float": case "double": case "integer": case "long":
                                // The type string parses case-insensitively into NumberType, so
                                // "integer" becomes NumberType.Integer.
                                property = new NumberProperty((NumberType)Enum.Parse(typeof(NumberType), propertyTypeAttr.Type, true));
                                break;
                            case "boolean":
                                property = new BooleanProperty();
                                break;
                            case "geo_point":
                                property = new GeoPointProperty();
                                break;
                            default:
                                // Any attribute type outside this switch, such as "object" or
                                // "nested", aborts the whole template rather than skipping the
                                // field.
                                throw new ArgumentException("未继承ES的IProperty的实现，或代码中遗漏的类型");
                        }
                        listProperties.Add(name, property);
                    }

                }
            }
            request.Mappings = new TypeMapping()
            {
                Properties = listProperties
            };
            var requestAliases = new Aliases();
            // Each alias is added with default settings, so every index created from the template
            // joins all these aliases. A null list throws here.
            aliases.ForEach(alias =>
            {
                requestAliases.Add(alias, new Alias());
            });
            request.Aliases = requestAliases;
            return _elasticClient.Indices.PutTemplate(request);
        }


        private static string FirstLetterToLower(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            // Null or empty input is returned unchanged; otherwise only the first character is
            // lowered, so "A" becomes "a".
            var firstLetterLower = input[0].ToString().ToLower();
            var restOfString = input.Substring(1);
            return firstLetterLower + restOfString;
        }


        #region Insert
        public IndexResponse Insert<T>(T document) where T : class
        {
            // NEST infers the target id from the document itself and writes to the default index,
            // replacing any existing document with that id.
            return _elasticClient.IndexDocument(document);
        }

        /// <summary>
        /// 插入文档异步(推荐使用异步版本,以获得更高吞吐量)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="document"></param>
        /// <returns></returns>
        public async Task<IndexResponse> InsertAsync<T>(T document) where T : class
        {
            return await _elasticClient.IndexDocumentAsync(document).ConfigureAwait(false);
        }

        public async Task<UpdateResponse<T>> UpdateAsync<T>(T document, object id) where T : class
        {
            var indexName = _elasticClient.ConnectionSettings.DefaultIndex;
            // The id is converted with ToString, so a null id throws. DocAsUpsert makes this a
            // partial update when the document exists and an insert of the whole document when it
            // does not.
            return await _elasticClient.UpdateAsync<T>(new Id(id.ToString()), u => u.Index(indexName).Doc(document).DocAsUpsert(true));
        }

        

        /// <summary>
        /// 批量插入
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="documents"></param>
        /// <returns></returns>
        public BulkResponse BlukInsert<T>(IEnumerable<T> documents) where T : class
        {
            // Sends every document as one bulk request. Individual item failures show up in the
            // response's item list, not as an exception.
            return _elasticClient.Bulk(b => b.IndexMany(documents));
        }

        /// <summary>
        /// 批量更新
        /// </summary>
        /// <typeparam name="T">文档类型</typeparam>
        /// <param name="documents">需要更新的所有文档</param>
        /// <param name="getId">用于从文档中获取唯一标识符的函数(如 a => a.ProductId)</param>
        public BulkResponse BulkUpdate<T>(IEnumerable<T> documents, Func<T, string> getId) where T : class
        {
            // Rejects null or empty input up front so an empty bulk request is never sent.
            if (documents == null || !documents.Any())
            {
                throw new ArgumentException("documents 不能为空");
            }
            // Each document is sent as a partial update keyed by getId, and an absent id is
            // inserted through DocAsUpsert.
            return _elasticClient.Bulk(b => b.UpdateMany(documents, (bulk, doc) => bulk.Id(getId(doc)).Doc(doc).DocAsUpsert(true)));
        }

        #endregion

        #region Delete
        public DeleteResponse DeleteDocument<T>(T document) where T : class
        {
            // The id to delete is inferred from the document, so only its id property matters.
            return _elasticClient.Delete<T>(document);
        }

        /// <summary>
        /// 删除文档异步(推荐使用异步版本,以便自动释放CPU线程时间片)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="document"></param>
        /// <returns></returns>
        public async Task<DeleteResponse> DeleteDocumentAsync<T>(T document) where T : class
        {
            return await _elasticClient.DeleteAsync<T>(document).ConfigureAwait(false);
        }

        public DeleteResponse DeleteDocumentById<T>(long id) where T : class
        {
            // Deletes from the default index by numeric id. A missing id comes back as a not-found
            // result in the response.
            return _elasticClient.Delete<T>(id);
        }
        /// <summary>
        /// 批量删除文档(同步版本)
        /// 适用场景：需要删除的文档已全部加载到本地集合的情况
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="documents"></param>
        /// <returns></returns>
        public BulkResponse BulkDelete<T>(IEnumerable<T> documents) where T : class
        {
            // Ids are inferred from each document and sent as one bulk request of deletes against
            // the default index.
            return _elasticClient.DeleteMany(documents);
        }


        /// <summary>
        /// 批量删除文档(异步版本)
        /// 适用场景：需要删除的文档已全部加载到本地集合，推荐使用异步版本以便自动释放CPU线程时间片
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="documents"></param>
        /// <returns></returns>
        public async Task<BulkResponse> BulkDeleteAsync<T>(IEnumerable<T> documents) where T : class
        {
            return await _elasticClient.DeleteManyAsync(documents).ConfigureAwait(false);
        }


        public DeleteByQueryResponse DeleteBySearch<T>(DeleteQueryDescriptor<T> deleteQuery) where T : class
        {
            // Runs server-side delete-by-query against the default index, using the descriptor's
            // BuildRequest as the query selector.
            return _elasticClient.DeleteByQuery<T>(deleteQuery.BuildRequest);
        }


        #endregion
    }
}
