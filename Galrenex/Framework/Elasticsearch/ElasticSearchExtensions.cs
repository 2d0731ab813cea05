/*
 * Static extension methods on BaseDescriptor<T> that turn a field expression and a value into NEST
 * query objects, pass each one to the descriptor's own AddQuery or AddFilter, and return the same
 * descriptor so calls can be chained. Most methods add one term, match, wildcard, range, geo or
 * exists clause. The keyword-search methods build a bool query of boosted should clauses with at
 * least one required match. When participle splitting is on, they also cut the keyword into
 * Chinese runs (segmented with Jieba), Latin-letter runs and other runs, and add a lower-boosted
 * clause for each piece.
 */
using Elasticsearch.Net;
using JiebaNet.Segmenter;
using Galrenex.Framework.Elasticsearch.Models;
using Nest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace Galrenex.Framework.Elasticsearch
{
	public static class ElasticSearchExtensions
	{
		public static BaseDescriptor<T> AddTerm<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, string value) where T : class
		{
			search.AddQuery(new TermQuery() { Field = field, Value = value });
			return search;
		}

		public static BaseDescriptor<T> AddTerms<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, object[] values) where T : class
		{
			search.AddQuery(new TermsQuery() { Field = field, Terms = values });
			return search;
		}

		public static BaseDescriptor<T> AddMatchPhrase<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, string value) where T : class
		{
			search.AddQuery(new MatchPhraseQuery() { Field = field, Query = value });
			return search;
		}

		public static BaseDescriptor<T> AddWildcard<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, string value) where T : class
		{
			search.AddQuery(new WildcardQuery() { Field = field, Value = value });
			return search;
		}

		/// <summary>
		/// Wraps a single QueryStringQuery in the Must list of a BoolQuery. A null operator or
		/// boost leaves that setting unset, so the server default applies. Wildcard analysis is on
		/// unless the caller passes false or null.
		/// </summary>
		public static BaseDescriptor<T> AddQueryString<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, string value, Operator? or = default, bool? analyzeWildcard = true, double? boost = default)
			where T : class
		{
			var query = new BoolQuery() {
				Must = new List<QueryContainer>() {
					new QueryStringQuery() {
						DefaultField = field,
						Query = value,
						DefaultOperator = or,
						AnalyzeWildcard = analyzeWildcard, 
						Boost=boost
					} }
			};

			search.AddQuery(query);
			return search;
		}

		/// <summary>
		/// Same as the overload above, but takes the field name as a raw string, for fields that a
		/// lambda expression cannot name.
		/// </summary>
		public static BaseDescriptor<T> AddQueryString<T>(this BaseDescriptor<T> search, string field, string value, Operator? or = default, bool? analyzeWildcard = true, double? boost = default)
			where T : class
		{
			var query = new BoolQuery()
			{
				Must = new List<QueryContainer>() {
					new QueryStringQuery() {
						DefaultField = field,
						Query = value,
						DefaultOperator = or,
						AnalyzeWildcard = analyzeWildcard,
						Boost=boost
					} }
			};

			search.AddQuery(query);
			return search;
		}


		public static BaseDescriptor<T> AddMatch<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, string value) where T : class
		{
			search.AddQuery(new MatchQuery() { Field = field, Query = value });
			return search;
		}

		/// <summary>
		/// The bound is exclusive; the inclusive versions below use LessThanOrEqualTo and
		/// GreaterThanOrEqualTo.
		/// </summary>
		public static BaseDescriptor<T> AddLessThan<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, double value) where T : class
		{
			search.AddQuery(new NumericRangeQuery() { Field = field, LessThan = value });

			return search;
		}

		public static BaseDescriptor<T> AddGreaterThan<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, double value) where T : class
		{
			search.AddQuery(new NumericRangeQuery() { Field = field, GreaterThan = value });

			return search;
		}

		public static BaseDescriptor<T> AddLessThanEqual<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, double value) where T : class
		{
			search.AddQuery(new NumericRangeQuery() { Field = field, LessThanOrEqualTo = value });

			return search;
		}

		public static BaseDescriptor<T> AddGreaterThanEqual<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, double value) where T : class
		{
			search.AddQuery(new NumericRangeQuery() { Field = field, GreaterThanOrEqualTo = value });

			return search;
		}

		/// <summary>
		/// DateMath.Anchored sends the DateTime as a fixed point with no date-math offset or
		/// rounding.
		/// </summary>
		public static BaseDescriptor<T> AddDateTimeLessThan<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, DateTime value) where T : class
		{
			search.AddQuery(new DateRangeQuery() { Field = field, LessThan = DateMath.Anchored(value) });

			return search;
		}

		public static BaseDescriptor<T> AddDateTimeGreaterThan<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, DateTime value) where T : class
		{
			search.AddQuery(new DateRangeQuery() { Field = field, GreaterThan = DateMath.Anchored(value) });

			return search;
		}

		public static BaseDescriptor<T> AddDateTimeLessThanEqual<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, DateTime value) where T : class
		{
			search.AddQuery(new DateRangeQuery() { Field = field, LessThanOrEqualTo = DateMath.Anchored(value) });

			return search;
		}

		public static BaseDescriptor<T> AddDateTimeGreaterThanEqual<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, DateTime value) where T : class
		{
			search.AddQuery(new DateRangeQuery() { Field = field, GreaterThanOrEqualTo = DateMath.Anchored(value) });

			return search;
		}

		/// <summary>
		/// Distance is always read as meters, and GeoLocation takes latitude before longitude.
		/// </summary>
		public static BaseDescriptor<T> AddLocation<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, double distance, double lat, double lng) where T : class
		{
			search.AddQuery(new GeoDistanceQuery() { Field = field, Distance = new Distance(distance, DistanceUnit.Meters), Location = new GeoLocation(lat, lng) });

			return search;
		}

		/// <summary>
		/// When isnull is true, an exists check wrapped in must_not matches documents that have no
		/// indexed value for the field. When it is false, the bare exists query keeps only
		/// documents that do have one.
		/// </summary>
		public static BaseDescriptor<T> AddQueryIsNullField<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, bool isnull = true) where T : class
		{
			if (isnull)
			{
				search.AddQuery(new BoolQuery()
				{
					MustNot = new List<QueryContainer>() {
						new ExistsQuery() { Field = field}
					}
				});
			}
			else
			{
				var query = new ExistsQuery() { Field = field };
				search.AddQuery(query);
			}
			return search;
		}

		public static BaseDescriptor<T> AddQuerySegmentAndDoubleMatch<T>(this BaseDescriptor<T> search,
			Expression<Func<T, object>> productNameCN,
			Expression<Func<T, object>> productNameEN,
			Expression<Func<T, object>> productName,
			Expression<Func<T, object>> allkeyword,
			string keyword,
			bool isParticiple = false)
			where T : class
		{
			// Checked on the untouched keyword. Only an all-digit keyword such as "12345" also
			// gets the prefix wildcard clauses below.
			var isNumber = System.Text.RegularExpressions.Regex.IsMatch(keyword, @"^\d+$");
			Expression<Func<T, object>> type = null;
			// Chooses the main field by script, with Chinese tested first. "iPhone手机" goes to
			// productNameCN because it contains a CJK character. "iPhone" goes to productNameEN.
			// "12345" or "#1" falls through to productName.
			if (System.Text.RegularExpressions.Regex.IsMatch(keyword, @"[\u4e00-\u9fff]"))
			{
				type = productNameCN;
			}
			else if (System.Text.RegularExpressions.Regex.IsMatch(keyword, @"[A-Za-z]+"))
			{
				type = productNameEN;
			}
			else
			{
				type = productName;
			}
			var shouldconditions = new List<QueryContainer>();

			// The whole keyword on the chosen field carries boost 5, so an exact-language hit
			// outweighs the unboosted match on allkeyword.
			shouldconditions.Add(new MatchQuery()
			{
				Field = type,
				Query = keyword,
				Boost = 5
			});
			shouldconditions.Add(new MatchQuery()
			{
				Field = allkeyword,
				Query = keyword
			});
			if (isNumber)
			{
				// For "12345" this adds the pattern "12345*" on the chosen field (boost 5) and on
				// allkeyword (boost 2), so longer numbers that start with the keyword still match.
				shouldconditions.Add(new WildcardQuery()
				{
					Field = type,
					Value = keyword + "*",
					Boost = 5
				});
				shouldconditions.Add(new WildcardQuery()
				{
					Field = allkeyword,
					Value = keyword + "*",
					Boost = 2
				});
			}

			if (isParticiple)
			{
				// Pieces are collected in a fixed order: Chinese pieces first, then Latin-letter
				// runs, then every other run. That order decides which pieces are reached before
				// the loop below can stop.
				var splitkeywordlist = new List<string>();

				JiebaResourceManager.EnsureInitialized();
				var jieba = new JiebaSegmenter();

				MatchCollection c1 = Regex.Matches(keyword, @"[\u4e00-\u9fff]+");
				foreach (Match m in c1)
				{
					var split = jieba.Cut(m.Value);
					foreach (var item in split)
					{
						// Single-character Jieba tokens are dropped; only words of two or more
						// characters become extra clauses.
						if (item.Length > 1)
						{
							splitkeywordlist.Add(item);
						}
					}
				}

				MatchCollection c2 = Regex.Matches(keyword, @"[A-Za-z]+");
				foreach (Match m in c2)
				{
					var word = m.Value;
					var split2 = word.Split(new[] { ' ', '　', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
					splitkeywordlist.AddRange(split2);
				}

				// Digits, punctuation and whitespace runs are added as they are. Whitespace-only
				// runs are filtered out later by the IsNullOrWhiteSpace check.
				MatchCollection c3 = Regex.Matches(keyword, @"[^\u4e00-\u9fffA-Za-z]+");
				foreach (Match m in c3)
				{
					var word = m.Value;
					splitkeywordlist.Add(word);
				}

				foreach (var splitkeyword in splitkeywordlist)
				{
					if (!string.IsNullOrWhiteSpace(splitkeyword))
					{
						// A piece equal to the whole keyword ends the loop, so pieces after it are
						// not added. For "shoes", the only piece is "shoes", so no extra clauses
						// are added beyond the full-keyword ones.
						if (splitkeyword == keyword)
						{
							break;
						}
						// Each piece gets boost 2 on the chosen field plus an unboosted match on
						// allkeyword, so a full-keyword hit at boost 5 still ranks higher.
						shouldconditions.Add(new MatchQuery()
						{
							Field = type,
							Query = splitkeyword,
							Boost = 2
						});
						shouldconditions.Add(new MatchQuery()
						{
							Field = allkeyword,
							Query = splitkeyword
						});
					}
				}
			}

			// With MinimumShouldMatch 1, a document needs at least one clause to match. Scores
			// from every clause that matches add up.
			var query = new BoolQuery()
			{
				Should = shouldconditions,
				MinimumShouldMatch=1
			};

			search.AddQuery(query);
			return search;
		}

		public static BaseDescriptor<T> AddFilter<T>(this BaseDescriptor<T> search, QueryContainer filter) where T : class
		{
			search.AddFilter(filter);
			return search;
		}

		public static BaseDescriptor<T> AddTermFilter<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, object value) where T : class
		{
			search.AddFilter(new TermQuery() { Field = field, Value = value });
			return search;
		}

		public static BaseDescriptor<T> AddPrefixMatchQuery<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, string keyword) where T : class
		{
			// MaxExpansions 10 limits the last term of the phrase to its first 10 matching index
			// terms.
			var query = new MatchPhrasePrefixQuery() {
				Field = field,
				Query = keyword,
				MaxExpansions= 10
			};
			search.AddQuery(query);
			return search;
		}

		public static BaseDescriptor<T> AddDoubleMatch<T>(this BaseDescriptor<T> search,
			Expression<Func<T, object>> allkeyword,
			string keyword,
			bool isParticiple = true) where T : class
		{
			var shouldconditions = new List<QueryContainer>();

			// The query-time analyzer named here has to exist in the index settings, or
			// Elasticsearch rejects the search. The isParticiple argument is not read.
			shouldconditions.Add(new MatchQuery()
			{
				Field = allkeyword,
				Query = keyword,
				Analyzer = "multi_lang_simple_analyzer"
			});

			var query = new BoolQuery()
			{
				Should = shouldconditions,
				MinimumShouldMatch=1
			};

			search.AddQuery(query);
			return search;
		}
		/// <summary>
		/// Builds descending-boost should clauses on one field: match at 5, prefix at 4, a
		/// contains-style wildcard at 3, and, for all-digit keywords, a trailing wildcard at 4.5.
		/// </summary>
		public static BaseDescriptor<T> AddQuerySegmentSingleField<T>(this BaseDescriptor<T> search, Expression<Func<T, object>> field, string keyword, bool isParticiple = false) where T : class
		{
			IList<QueryContainer> queryContainers = new List<QueryContainer>();
			var matchQuery = new MatchQuery
			{
				Field = field,
				Query = keyword,
				Boost = 5
			};
			queryContainers.Add(matchQuery);
			// Prefix and wildcard are term-level queries and are not analyzed, so the value is
			// lowercased here to line up with lowercased index terms.
			var prefixQuery = new PrefixQuery
			{
				Field = field,
				Value = keyword.ToLower(),
				Boost = 4
			};
			queryContainers.Add(prefixQuery);
			// A leading "*" makes the wildcard scan many terms. For "ab" the pattern is "*ab*".
			var wildcardQuery = new WildcardQuery
			{
				Field = field,
				Value = "*" + keyword.ToLower() + "*",
				Boost = 3
			};
			queryContainers.Add(wildcardQuery);
			if (System.Text.RegularExpressions.Regex.IsMatch(keyword, @"^\d+$"))
			{
				var wildcardQuery2 = new WildcardQuery
				{
					Field = field,
					Value = keyword + "*",
					Boost = 4.5
				};
				queryContainers.Add(wildcardQuery2);
			}
			if (isParticiple)
			{
				JiebaResourceManager.EnsureInitialized();
				var jieba = new JiebaSegmenter();

				var splitkeywordlist = new List<string>();
				MatchCollection c1 = Regex.Matches(keyword, @"[\u4e00-\u9fff]+");
				foreach (Match m in c1)
				{
					// Chinese runs are segmented with Jieba, and only tokens longer than one
					// character are kept.
					splitkeywordlist.AddRange(jieba.Cut(m.Value).Where(x => x.Length > 1));
				}
				MatchCollection c2 = Regex.Matches(keyword, @"[A-Za-z]+");
				foreach (Match m in c2)
				{
					var word = m.Value;
					var split2 = word.Split(new[] { ' ', '_', '-', '　' }, StringSplitOptions.RemoveEmptyEntries);
					splitkeywordlist.AddRange(split2);
				}
				MatchCollection c3 = Regex.Matches(keyword, @"[^\u4e00-\u9fffA-Za-z]+");
				foreach (Match m in c3)
				{
					var word = m.Value;
					splitkeywordlist.Add(word);
				}
				// Distinct removes repeated pieces. Pieces equal to the whole keyword are skipped
				// rather than ending the loop. For "ab12", the letter run "ab" and the digit run
				// "12" each add a match clause at boost 2 and a lowercased prefix clause at boost
				// 1.5.
				foreach (var splitkeyword in splitkeywordlist.Distinct())
				{
					if (!string.IsNullOrWhiteSpace(splitkeyword) && splitkeyword != keyword)
					{
						queryContainers.Add(new MatchQuery
						{
							Field = field,
							Query = splitkeyword,
							Boost = 2
						});
						queryContainers.Add(new PrefixQuery
						{
							Field = field,
							Value = splitkeyword.ToLower(),
							Boost = 1.5
						});
					}
				}
			}
			// At least one clause must match; the matching boosts add up to rank full, prefix and
			// contains hits above piece-only hits.
			var boolQuery = new BoolQuery()
			{
				Should = queryContainers,
				MinimumShouldMatch = 1
			};
			search.AddQuery(boolQuery);
			return search;
		}
	}
}
