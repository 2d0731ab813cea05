// Elasticsearch 7 的替身（/es/...）：答 NEST 对 ElasticInitClient 各功能发出的 REST 调用——产品检查（GET /，带 X-elastic-product 头）、
// 索引的创建/是否存在/读取（显式创建或写入时自动创建，都按匹配的模板套用映射与别名）、索引模板、_doc 读写删、_update（upsert）、_bulk、_search 与 _delete_by_query。
// 文档存在内存中；查询按 bool（must/filter/should/must_not）、match、match_phrase(_prefix)、multi 词的 term/terms、range、wildcard、prefix、exists、
// query_string、geo_distance 在文档上求值：text 字段按标准分词（拉丁字母词小写，汉字逐字），keyword 字段整值比较；from/size 分页。
// 未知的索引或文档给 Elasticsearch 的 not found 应答。开启了安全功能：只认 data/elasticsearch.json 的用户与密码（Basic），否则 401 security_exception。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class ElasticsearchHost
    {
        private class Index
        {
            public JObject Mappings = new JObject();
            public JObject Aliases = new JObject();
            public Dictionary<string, JObject> Documents = new Dictionary<string, JObject>();
            public Dictionary<string, int> Versions = new Dictionary<string, int>();
        }

        private readonly Dictionary<string, Index> _indices = new Dictionary<string, Index>();
        private readonly Dictionary<string, JObject> _templates = new Dictionary<string, JObject>();
        private readonly string _authorization;

        public ElasticsearchHost(string dataPath)
        {
            var user = JObject.Parse(File.ReadAllText(dataPath));
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user["user"] + ":" + user["password"]));
        }

        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var parts = request.Url.AbsolutePath.Substring("/es".Length).Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            Tuple<int, JToken> answer;
            if (request.Headers["Authorization"] != _authorization)
            {
                var reason = $"unable to authenticate user for REST request [{request.Url.AbsolutePath.Substring("/es".Length)}]";
                answer = Tuple.Create(401, (JToken)new JObject { ["error"] = new JObject { ["root_cause"] = new JArray(new JObject { ["type"] = "security_exception", ["reason"] = reason }), ["type"] = "security_exception", ["reason"] = reason }, ["status"] = 401 });
            }
            else
                lock (_indices)
                    answer = Route(request.HttpMethod, parts, body);
            context.Response.StatusCode = answer.Item1;
            context.Response.AddHeader("X-elastic-product", "Elasticsearch");
            context.Response.ContentType = "application/json; charset=UTF-8";
            if (request.HttpMethod != "HEAD")
            {
                var bytes = Encoding.UTF8.GetBytes(answer.Item2.ToString(Formatting.None));
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
            return null;
        }

        private Tuple<int, JToken> Route(string method, string[] parts, string body)
        {
            if (parts.Length == 0)
                return Ok(new JObject { ["name"] = "mellatec-stub", ["cluster_name"] = "mellatec", ["version"] = new JObject { ["number"] = "7.17.5", ["build_flavor"] = "default", ["lucene_version"] = "8.11.1" }, ["tagline"] = "You Know, for Search" });
            if (parts[0] == "_bulk")
                return Bulk(null, body);
            if (parts[0] == "_template")
            {
                _templates[parts[1]] = Parse(body);
                return Ok(new JObject { ["acknowledged"] = true });
            }
            var name = parts[0];
            if (parts.Length == 1)
            {
                if (method == "PUT")
                    return CreateIndex(name, body == "" ? new JObject() : Parse(body));
                // A name that is not an index resolves to the first index holding it as an alias,
                // whereas Elasticsearch reads every index the alias points to.
                var found = Resolve(name);
                if (found == null)
                    return NotFound("index_not_found_exception", $"no such index [{name}]");
                // Only aliases and mappings are returned, while the Elasticsearch get-index
                // response also carries the index settings.
                return Ok(new JObject { [name] = new JObject { ["aliases"] = found.Aliases, ["mappings"] = found.Mappings } });
            }
            var index = Resolve(name);
            if (parts[1] == "_bulk")
                return Bulk(name, body);
            if (index == null && !(method == "PUT" || method == "POST") || index == null && parts[1] != "_doc" && parts[1] != "_update")
                return NotFound("index_not_found_exception", $"no such index [{name}]");
            index = index ?? NewIndex(name);
            switch (parts[1])
            {
                case "_doc":
                    var id = parts.Length > 2 ? parts[2] : Guid.NewGuid().ToString("N");
                    // _seq_no is fixed at 0 in this stub, whereas Elasticsearch reports the
                    // document's actual sequence number.
                    if (method == "GET")
                        return index.Documents.TryGetValue(id, out var source)
                            ? Ok(new JObject { ["_index"] = name, ["_type"] = "_doc", ["_id"] = id, ["_version"] = index.Versions[id], ["_seq_no"] = 0, ["_primary_term"] = 1, ["found"] = true, ["_source"] = source })
                            : Tuple.Create(404, (JToken)new JObject { ["_index"] = name, ["_type"] = "_doc", ["_id"] = id, ["found"] = false });
                    if (method == "DELETE")
                        return Write(name, index, id, null, false);
                    return Write(name, index, id, Parse(body), false);
                case "_update":
                    var update = Parse(body);
                    if (!index.Documents.ContainsKey(parts[2]) && update["doc_as_upsert"]?.Value<bool>() != true)
                        return NotFound("document_missing_exception", $"[_doc][{parts[2]}]: document missing");
                    return Write(name, index, parts[2], (JObject)update["doc"], true);
                case "_search":
                    var search = body == "" ? new JObject() : Parse(body);
                    // Scores here are a count of matched terms times boost, not the BM25 relevance
                    // of Elasticsearch, so hit order and _score differ. took is fixed at 1 rather
                    // than measured.
                    var hits = Matches(index, search["query"]).ToList();
                    var page = hits.Skip((int?)search["from"] ?? 0).Take((int?)search["size"] ?? 10);
                    // _index echoes the requested name even when it is an alias, where
                    // Elasticsearch names the concrete index. max_score is 0 when nothing matches,
                    // where Elasticsearch gives null.
                    return Ok(new JObject
                    {
                        ["took"] = 1, ["timed_out"] = false, ["_shards"] = new JObject { ["total"] = 1, ["successful"] = 1, ["skipped"] = 0, ["failed"] = 0 },
                        ["hits"] = new JObject { ["total"] = new JObject { ["value"] = hits.Count, ["relation"] = "eq" }, ["max_score"] = hits.Select(h => h.Value).DefaultIfEmpty(0).Max(),
                            ["hits"] = new JArray(page.Select(h => new JObject { ["_index"] = name, ["_type"] = "_doc", ["_id"] = h.Key, ["_score"] = h.Value, ["_source"] = index.Documents[h.Key] })) }
                    });
                case "_delete_by_query":
                    var doomed = Matches(index, Parse(body)["query"]).Select(h => h.Key).ToList();
                    doomed.ForEach(d => index.Documents.Remove(d));
                    return Ok(new JObject { ["took"] = 1, ["timed_out"] = false, ["total"] = doomed.Count, ["deleted"] = doomed.Count, ["batches"] = 1, ["version_conflicts"] = 0, ["noops"] = 0, ["failures"] = new JArray() });
            }
            return Tuple.Create(400, (JToken)new JObject { ["error"] = new JObject { ["type"] = "illegal_argument_exception", ["reason"] = $"unknown api [{parts[1]}]" }, ["status"] = 400 });
        }

        private Tuple<int, JToken> CreateIndex(string name, JObject settings)
        {
            if (_indices.ContainsKey(name))
                return Tuple.Create(400, (JToken)new JObject { ["error"] = new JObject { ["type"] = "resource_already_exists_exception", ["reason"] = $"index [{name}/stub] already exists", ["index"] = name }, ["status"] = 400 });
            var index = NewIndex(name);
            index.Mappings.Merge(settings["mappings"]);
            index.Aliases.Merge(settings["aliases"]);
            return Ok(new JObject { ["acknowledged"] = true, ["shards_acknowledged"] = true, ["index"] = name });
        }

        /// <summary>
        /// 新索引（显式创建或写入时自动创建）：套用名称相符的模板的映射与别名
        /// </summary>
        private Index NewIndex(string name)
        {
            var index = _indices[name] = new Index();
            foreach (var template in _templates.Values.Where(t => t["index_patterns"].Values<string>().Any(p => Regex.IsMatch(name, "^" + Regex.Escape(p).Replace("\\*", ".*") + "$"))))
            {
                index.Mappings.Merge(template["mappings"]);
                index.Aliases.Merge(template["aliases"]);
            }
            return index;
        }

        /// <summary>
        /// 索引名或别名对应的索引
        /// </summary>
        private Index Resolve(string name) => _indices.TryGetValue(name, out var index) ? index : _indices.Values.FirstOrDefault(i => i.Aliases[name] != null);

        private Tuple<int, JToken> Write(string name, Index index, string id, JObject source, bool merge)
        {
            var exists = index.Documents.TryGetValue(id, out var old);
            if (source == null && !exists)
                return Tuple.Create(404, Result(name, id, 1, "not_found"));
            if (source == null)
                index.Documents.Remove(id);
            else if (merge && exists)
                old.Merge(source);
            else
                index.Documents[id] = source;
            index.Versions[id] = exists ? index.Versions[id] + 1 : 1;
            return Tuple.Create(exists || source == null ? 200 : 201, Result(name, id, index.Versions[id], source == null ? "deleted" : exists ? "updated" : "created"));
        }

        /// <summary>
        /// _seq_no is derived per document as version minus one, whereas Elasticsearch keeps one
        /// sequence per shard across all its documents.
        /// </summary>
        private static JToken Result(string name, string id, int version, string result) => new JObject
        {
            ["_index"] = name, ["_type"] = "_doc", ["_id"] = id, ["_version"] = version, ["result"] = result,
            ["_shards"] = new JObject { ["total"] = 1, ["successful"] = 1, ["failed"] = 0 }, ["_seq_no"] = version - 1, ["_primary_term"] = 1
        };

        private Tuple<int, JToken> Bulk(string defaultIndex, string body)
        {
            var lines = body.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(Parse).ToList();
            var items = new JArray();
            for (var i = 0; i < lines.Count; i++)
            {
                var action = lines[i].Properties().First();
                var name = (string)action.Value["_index"] ?? defaultIndex;
                var id = (string)action.Value["_id"] ?? Guid.NewGuid().ToString("N");
                var index = Resolve(name) ?? NewIndex(name);
                Tuple<int, JToken> result;
                if (action.Name == "delete")
                    result = Write(name, index, id, null, false);
                else if (action.Name == "update")
                    result = !index.Documents.ContainsKey(id) && lines[i + 1]["doc_as_upsert"]?.Value<bool>() != true ? NotFound("document_missing_exception", "document missing") : Write(name, index, id, (JObject)lines[++i]["doc"], true);
                else
                    result = Write(name, index, id, lines[++i], false);
                var item = (JObject)result.Item2;
                item["status"] = result.Item1;
                items.Add(new JObject { [action.Name] = item });
            }
            return Ok(new JObject { ["took"] = 1, ["errors"] = items.Any(x => (int)x.First.First["status"] >= 300 && (string)x.First.First["result"] != "not_found"), ["items"] = items });
        }

        /// <summary>
        /// 与查询相符的文档及其得分，得分高的在前
        /// </summary>
        private static IEnumerable<KeyValuePair<string, double>> Matches(Index index, JToken query) =>
            index.Documents.Select(d => new KeyValuePair<string, double>(d.Key, Score(index, d.Value, (JObject)query ?? new JObject { ["match_all"] = new JObject() })))
                .Where(h => h.Value >= 0).OrderByDescending(h => h.Value).ToList();

        /// <summary>
        /// 文档与查询的得分；不相符时为 -1
        /// </summary>
        private static double Score(Index index, JObject doc, JObject query)
        {
            var clause = query.Properties().First();
            var body = clause.Value as JObject;
            if (clause.Name == "match_all")
                return 1;
            if (clause.Name == "bool")
            {
                IEnumerable<JObject> List(string key) => body[key] is JArray a ? a.Cast<JObject>() : body[key] is JObject o ? new[] { o } : new JObject[0];
                var must = List("must").Select(q => Score(index, doc, q)).ToList();
                var filter = List("filter").Select(q => Score(index, doc, q)).ToList();
                var should = List("should").Select(q => Score(index, doc, q)).ToList();
                var minimum = (int?)body["minimum_should_match"] ?? (must.Any() || filter.Any() ? 0 : should.Any() ? 1 : 0);
                if (must.Any(s => s < 0) || filter.Any(s => s < 0) || List("must_not").Any(q => Score(index, doc, q) >= 0) || should.Count(s => s >= 0) < minimum)
                    return -1;
                return must.Sum() + should.Where(s => s >= 0).Sum() + (must.Any() || should.Any(s => s >= 0) ? 0 : 1);
            }
            if (clause.Name == "geo_distance")
            {
                var field = body.Properties().First(p => p.Name != "distance" && p.Name != "distance_type" && p.Name != "validation_method" && p.Name != "boost");
                var location = Value(doc, field.Name);
                if (location == null)
                    return -1;
                // Only bare, m and km distances and lat/lon object points are read here, while
                // Elasticsearch also accepts other units and string, array or geohash points.
                var distance = Regex.Match((string)body["distance"], @"^([\d.]+)\s*(km|m)?$");
                var meters = double.Parse(distance.Groups[1].Value) * (distance.Groups[2].Value == "km" ? 1000 : 1);
                return Distance((double)location["lat"], (double)location["lon"], (double)field.Value["lat"], (double)field.Value["lon"]) <= meters ? 1 : -1;
            }
            if (clause.Name == "exists")
                return Value(doc, (string)body["field"]) is JToken v && v.Type != JTokenType.Null ? 1 : -1;
            // The query text is matched as plain words, without the Lucene syntax (AND, OR,
            // field:value, quotes) that Elasticsearch's query_string parses.
            if (clause.Name == "query_string")
                return Score(index, doc, new JObject { ["match"] = new JObject { [(string)body["default_field"] ?? "_all"] = new JObject { ["query"] = body["query"], ["operator"] = body["default_operator"] } } });
            var target = body.Properties().First(p => p.Name != "boost" && p.Name != "_name");
            var parameters = target.Value as JObject;
            var boost = (double?)(parameters?["boost"] ?? body["boost"]) ?? 1;
            var keyword = IsKeyword(index, target.Name);
            var values = Values(doc, target.Name).ToList();
            bool any(Func<string, bool> test) => values.Any(test);
            switch (clause.Name)
            {
                case "term":
                    var term = (string)(parameters?["value"] ?? target.Value);
                    return any(v => keyword ? v == term : Analyze(v).Contains(term)) ? boost : -1;
                case "terms":
                    var terms = ((JArray)target.Value).Values<string>().ToList();
                    return any(v => keyword ? terms.Contains(v) : Analyze(v).Intersect(terms).Any()) ? boost : -1;
                case "match":
                case "match_phrase":
                case "match_phrase_prefix":
                    var text = (string)(parameters?["query"] ?? target.Value);
                    if (keyword)
                        return any(v => v == text) ? boost : -1;
                    var tokens = Analyze(text);
                    if (clause.Name == "match")
                    {
                        var and = ((string)parameters?["operator"])?.ToLower() == "and";
                        var found = tokens.Count(t => values.Any(v => Analyze(v).Contains(t)));
                        return found > 0 && (!and || found == tokens.Count) ? boost * found : -1;
                    }
                    var prefix = clause.Name.EndsWith("prefix");
                    return any(v => Phrase(Analyze(v), tokens, prefix)) ? boost * tokens.Count : -1;
                case "wildcard":
                case "prefix":
                    var pattern = (string)(parameters?["value"] ?? target.Value);
                    // IgnoreCase makes wildcard and prefix case-insensitive on keyword fields
                    // here. Elasticsearch compares them case-sensitively unless case_insensitive
                    // is set.
                    var regex = new Regex("^" + (clause.Name == "prefix" ? Regex.Escape(pattern) + ".*" : Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".")) + "$", RegexOptions.IgnoreCase);
                    return any(v => keyword ? regex.IsMatch(v) : Analyze(v).Any(regex.IsMatch)) ? boost : -1;
                case "range":
                    bool Compare(string op, int sign) => parameters[op] == null || any(v => Math.Sign(CompareValues(v, (string)parameters[op])) is var c && (sign > 0 ? c > 0 || (op.EndsWith("e") && c == 0) : c < 0 || (op.EndsWith("e") && c == 0)));
                    return values.Any() && Compare("gt", 1) && Compare("gte", 1) && Compare("lt", -1) && Compare("lte", -1) ? boost : -1;
            }
            // An unsupported query type throws here instead of getting the 400 error response that
            // Elasticsearch sends.
            throw new NotSupportedException($"query [{clause.Name}] is not supported by the stand-in");
        }

        /// <summary>
        /// Date math after || is dropped and expressions such as now are not evaluated, unlike
        /// Elasticsearch date ranges.
        /// </summary>
        private static int CompareValues(string value, string bound) =>
            double.TryParse(value, out var a) && double.TryParse(bound, out var b) ? a.CompareTo(b) : DateTime.Parse(value).CompareTo(DateTime.Parse(bound.Split('|')[0]));

        private static bool Phrase(List<string> tokens, List<string> phrase, bool prefix) =>
            Enumerable.Range(0, Math.Max(tokens.Count - phrase.Count + 1, 0)).Any(i => phrase.Select((t, j) => prefix && j == phrase.Count - 1 ? tokens[i + j].StartsWith(t) : tokens[i + j] == t).All(x => x));

        /// <summary>
        /// 标准分词：拉丁字母与数字的词（小写），汉字逐字
        /// </summary>
        private static List<string> Analyze(string text) => Regex.Matches(text.ToLower(), @"[\p{L}\d]+").Cast<Match>()
            .SelectMany(m => Regex.Matches(m.Value, @"[\u4e00-\u9fff]|[^\u4e00-\u9fff]+").Cast<Match>().Select(x => x.Value)).ToList();

        private static bool IsKeyword(Index index, string field) =>
            field.EndsWith(".keyword") || (string)index.Mappings.SelectToken("properties." + field.Replace(".", ".properties.") + ".type") is string type && type != "text";

        private static JToken Value(JObject doc, string field) => doc.SelectToken(field.EndsWith(".keyword") ? field.Substring(0, field.Length - 8) : field);

        private static IEnumerable<string> Values(JObject doc, string field) =>
            Value(doc, field) is JArray array ? array.Select(v => (string)v) : Value(doc, field) is JValue value && value.Type != JTokenType.Null ? new[] { (string)value } : new string[0];

        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double Radians(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(lat2 - lat1) / 2), 2) + Math.Cos(Radians(lat1)) * Math.Cos(Radians(lat2)) * Math.Pow(Math.Sin(Radians(lon2 - lon1) / 2), 2);
            return 6371008.8 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static JObject Parse(string json) => JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        private static Tuple<int, JToken> Ok(JToken body) => Tuple.Create(200, body);

        private static Tuple<int, JToken> NotFound(string type, string reason) =>
            Tuple.Create(404, (JToken)new JObject { ["error"] = new JObject { ["root_cause"] = new JArray(new JObject { ["type"] = type, ["reason"] = reason }), ["type"] = type, ["reason"] = reason }, ["status"] = 404 });
    }
}
