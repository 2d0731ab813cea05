using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Galrenex.Framework.Elasticsearch;
using JiebaNet.Segmenter;
using Nest;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 007 的 Elasticsearch 客户端（替身 stubs/ElasticsearchHost）与 jieba 分词
    /// </summary>
    public class ElasticsearchTests
    {
        public class ProductDocument
        {
            public long Id { get; set; }
            [Text] public string Title { get; set; }
            [Keyword] public string Category { get; set; }
            [Number] public double Price { get; set; }
            [Number(NumberType.Long)] public long Stock { get; set; }
            [Date] public DateTime ListedOn { get; set; }
            [GeoPoint] public GeoLocation Warehouse { get; set; }
        }

        public class Note
        {
            public Guid Id { get; set; }
            public string Text { get; set; }
        }

        public class Tag
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }

        public ElasticsearchTests()
        {
            StubHosts.Start();
        }

        private static ProductDocument Product(long id, string title, string category, double price) =>
            new ProductDocument { Id = id, Title = title, Category = category, Price = price, ListedOn = new DateTime(2026, 12, 1).AddDays(id), Warehouse = new GeoLocation(13.75, 100.5) };

        [Fact]
        public void Documents_InsertGetUpsertDelete_Bulk_AndTheDailyIndex()
        {
            var client = new ElasticInitClient("documents");
            Assert.Equal("created", client.Insert(Product(1, "红色连衣裙", "dress", 99)).Result.ToString().ToLower());
            Assert.Equal("红色连衣裙", client.GetDocumentById<ProductDocument>(1L).Source.Title);
            var note = new Note { Id = Guid.NewGuid(), Text = "包装破损" };
            client.Insert(note);
            Assert.Equal("包装破损", client.GetDocumentById<Note>(note.Id).Source.Text);
            client.Insert(new Tag { Id = "summer", Name = "夏季" });
            Assert.Equal("夏季", client.GetDocumentById<Tag>("summer").Source.Name);

            Assert.Equal(Result.Updated, client.UpdateAsync(new { price = 89.0 }, 1L).Result.Result);
            Assert.Equal((89.0, "红色连衣裙"), (client.GetDocumentById<ProductDocument>(1L).Source.Price, client.GetDocumentById<ProductDocument>(1L).Source.Title));
            Assert.Equal(Result.Created, client.UpdateAsync(Product(2, "蓝色衬衫", "shirt", 59), 2L).Result.Result);
            Assert.True(client.DeleteDocument(Product(2, "", "", 0)).IsValid);
            Assert.False(client.GetDocumentById<ProductDocument>(2L).Found);
            Assert.False(client.DeleteDocumentById<ProductDocument>(2L).IsValid);

            var batch = new[] { Product(10, "牛仔裤", "pants", 129), Product(11, "运动鞋", "shoes", 259), Product(12, "羽绒服", "coat", 599) };
            Assert.False(client.BlukInsert(batch).Errors);
            batch[1].Price = 239;
            Assert.False(client.BulkUpdate(batch, p => p.Id.ToString()).Errors);
            Assert.Equal(239, client.GetDocumentById<ProductDocument>(11L).Source.Price);
            Assert.False(client.BulkDelete(batch).Errors);
            Assert.DoesNotContain(batch, p => client.GetDocumentById<ProductDocument>(p.Id).Found);
            Assert.Equal("未找到索引配置indexName", Assert.Throws<ArgumentException>(() => new ElasticInitClient("nothing")).Message);

            Assert.Equal("mellatec_notes_1211", new ElasticInitClient("notes", new DateTime(2026, 12, 11)).Insert(note).Index);
        }

        [Fact]
        public void Search_JiebaWordsTermRangeAndFilter_PageByPage_ThenDeleteByQuery()
        {
            var client = new ElasticInitClient("products");
            client.CreateIndex<ProductDocument>("mellatec_products");
            client.BlukInsert(new[]
            {
                Product(1, "红色连衣裙 夏季", "dress", 129), Product(2, "碎花连衣裙", "dress", 89), Product(3, "红色长裙 雪纺", "dress", 159),
                Product(4, "红色T恤", "tee", 49), Product(5, "黑色连衣裙", "dress", 39), Product(6, "男士运动鞋", "shoes", 299)
            });
            ISearchResponse<ProductDocument> Page(int page) => client.Search(client.CreateSearchDescriptor<ProductDocument>(page, 2)
                .AddQuerySegmentAndDoubleMatch(p => p.Title, p => p.Title, p => p.Title, p => p.Title, "红色连衣裙", true)
                .AddGreaterThanEqual(p => p.Price, 50)
                .AddTermFilter(p => p.Category, "dress") as Galrenex.Framework.Elasticsearch.Models.MergeSearchDescriptor<ProductDocument>);
            var first = Page(0);
            var second = Page(1);
            Assert.Equal((3L, 2, 1), (first.Total, first.Documents.Count, second.Documents.Count));
            Assert.Equal(new long[] { 1, 2, 3 }, first.Documents.Concat(second.Documents).Select(d => d.Id).OrderBy(i => i));
            Assert.Empty(Page(2).Documents);

            var deleted = client.DeleteBySearch(client.CreateDeleteDescriptor<ProductDocument>().AddTerm(p => p.Category, "dress").AddLessThan(p => p.Price, 100) as Galrenex.Framework.Elasticsearch.Models.DeleteQueryDescriptor<ProductDocument>);
            Assert.Equal(2, deleted.Deleted);
            Assert.Equal(new[] { false, false }, new[] { 2L, 5L }.Select(id => client.GetDocumentById<ProductDocument>(id).Found));
            Assert.True(client.GetDocumentById<ProductDocument>(4L).Found);
        }

        [Fact]
        public void IndexAndTemplate_FromTheDocumentAttributes()
        {
            var client = new ElasticInitClient("products");
            Assert.True(client.CreateIndexTemplate<ProductDocument>("archive_template", new List<string> { "archive_*" }, new List<string> { "archive" }).IsValid);
            Assert.True(client.CreateIndexByTemplate("archive_2026", "archive_latest").IsValid);
            Assert.False(client.CreateIndexByTemplate("archive_2026").IsValid);
            var stub = new Uri(System.Configuration.ConfigurationManager.AppSettings["ESearchUrl"]);
            var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("elastic:mellatec-es")));
            var archive = JObject.Parse(http.GetStringAsync(new Uri(stub, "archive_2026")).Result)["archive_2026"];
            Assert.Equal(("text", "keyword", "float", "long", "date", "geo_point"), ((string)archive["mappings"]["properties"]["title"]["type"], (string)archive["mappings"]["properties"]["category"]["type"],
                (string)archive["mappings"]["properties"]["price"]["type"], (string)archive["mappings"]["properties"]["stock"]["type"], (string)archive["mappings"]["properties"]["listedOn"]["type"], (string)archive["mappings"]["properties"]["warehouse"]["type"]));
            Assert.Equal(new[] { "archive", "archive_latest" }, ((JObject)archive["aliases"]).Properties().Select(p => p.Name));
            Assert.True(client.CreateIndex<ProductDocument>("products_v2").IsValid);
            var automapped = JObject.Parse(http.GetStringAsync(new Uri(stub, "products_v2")).Result)["products_v2"]["mappings"]["properties"];
            Assert.Equal(("keyword", "geo_point"), ((string)automapped["category"]["type"], (string)automapped["warehouse"]["type"]));

            var daily = new ElasticInitClient("notes", new DateTime(2026, 12, 10));
            Assert.True(daily.CreateIndexTemplate<ProductDocument>("notes_template", new List<string> { "mellatec_notes_*" }, new List<string>()).IsValid);
            daily.Insert(Product(7, "格子衬衫", "Summer Dress", 79));
            Assert.Equal(1, daily.Search(daily.CreateSearchDescriptor<ProductDocument>().AddTermFilter(p => p.Category, "Summer Dress") as Galrenex.Framework.Elasticsearch.Models.MergeSearchDescriptor<ProductDocument>).Total);
        }

        [Fact]
        public void WordSplit_OfAChinesePhrase()
        {
            JiebaResourceManager.EnsureInitialized();
            Assert.Equal(new[] { "红色", "连衣裙" }, new JiebaSegmenter().Cut("红色连衣裙"));
        }
    }
}
