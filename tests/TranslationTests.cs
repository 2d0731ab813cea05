/*
 * Tests the translate service and the background translate jobs against the stub translator and
 * the ERP item tables. The constructor starts the stub server, registers services and truncates
 * the item tables, so each test inserts only its own rows. RunJob hands a job to
 * JobScheduler.RunWorker and collects Trace output through a temporary listener until an expected
 * message or an error line appears. Each job test then reads the translated columns back with SQL.
 * The last test checks JobScheduler.IsInWindow with plain times, including windows that cross
 * midnight.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Mellatec.Server;
using Mellatec.Server.Services.Contracts;
using Mellatec.Translation.Services;
using Xunit;

namespace Mellatec.Tests
{
    public class TranslationTests
    {
        /// <summary>
        /// Keeps only WriteLine messages; the ConcurrentQueue lets the worker add lines while the
        /// test thread polls them.
        /// </summary>
        private class CapturedLog : TraceListener
        {
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) => Lines.Enqueue(message);
        }

        public TranslationTests()
        {
            StubHosts.Start();
            Program.RegisterServices();
            // CASCADE also empties any table that references these, so the inserts below start
            // from an empty set.
            TestDb.Execute("TRUNCATE items.Hishop_AttributeValues, items.Hishop_Attributes, items.Hishop_Categories, items.Hishop_Products CASCADE");
        }

        /// <summary>
        /// 像启动程序那样在后台进程中执行一次工作，返回记录的进度，直到出现 lastMessage
        /// </summary>
        private static string[] RunJob(IAsyncWorker job, string lastMessage)
        {
            var log = new CapturedLog();
            System.Diagnostics.Trace.Listeners.Add(log);
            try
            {
                JobScheduler.RunWorker(job);
                var deadline = DateTime.Now.AddSeconds(60);
                // Stops early on the expected message or on any line containing 执行出错, the job's
                // error marker. Otherwise it stops after 60 seconds; a timeout does not throw, so
                // the assertions that follow are what fail.
                while (!log.Lines.Any(l => l.Contains(lastMessage) || l.Contains("执行出错")) && DateTime.Now < deadline)
                    Thread.Sleep(50);
                // The extra 100 ms lets lines written just after the match reach the queue before
                // it is copied.
                Thread.Sleep(100);
                return log.Lines.ToArray();
            }
            finally
            {
                // Removing the listener keeps later tests from writing into a queue that nobody
                // reads.
                System.Diagnostics.Trace.Listeners.Remove(log);
            }
        }

        /// <summary>
        /// A SQL NULL comes back as DBNull, which as string turns into null, so Assert.Null can
        /// check an untranslated column.
        /// </summary>
        private static string Column(string sql) => TestDb.Scalar<object>(sql) as string;

        [Fact]
        public void Fetch_TranslatesKnownPhrases_UnknownGivesNoText()
        {
            var service = Kernel.GetService<ITranslateService>();
            Assert.Equal("Red", service.Fetch("红色", "EN"));
            Assert.Equal("สีแดง", service.Fetch("红色", "TH"));
            // An unknown phrase is expected to give null, not an empty string or the input.
            Assert.Null(service.Fetch("未知短语", "EN"));
        }

        [Fact]
        public void AttributeValueJob_FillsMissingNames()
        {
            TestDb.Execute("INSERT INTO items.Hishop_AttributeValues (ValueId, ValueStr, ValueENStr) VALUES (1, '红色', NULL), (2, '蓝色', 'Navy'), (3, '未知短语', NULL)");
            var log = RunJob(new AutoTranslateAttributeValue(), "翻译前30条属性值完成");
            // All three rows count as pending, including row 2, which has EN but lacks the other
            // languages.
            Assert.Contains(log, l => l.Contains("当前待同步数量3"));
            Assert.Equal("Red|ក្រហម|สีแดง|Màu đỏ|Merah", Column("SELECT concat_ws('|', ValueENStr, ValueKHStr, ValueTHStr, ValueVNStr, ValueIDStr) FROM items.Hishop_AttributeValues WHERE ValueId = 1"));
            // Row 2 keeps its existing Navy while its missing KH name is filled.
            Assert.Equal("Navy|ខៀវ", Column("SELECT concat_ws('|', ValueENStr, ValueKHStr) FROM items.Hishop_AttributeValues WHERE ValueId = 2"));
            // An untranslatable value leaves EN as NULL rather than writing empty text.
            Assert.Null(Column("SELECT ValueENStr FROM items.Hishop_AttributeValues WHERE ValueId = 3"));
        }

        [Fact]
        public void AttributeJob_FillsMissingNames()
        {
            TestDb.Execute("INSERT INTO items.Hishop_Attributes (ID, AttributeName, AttributeENName, AttributeKHName, AttributeTHName, AttributeVNName, AttributeIDName) VALUES " +
                "(1, '颜色', NULL, NULL, NULL, NULL, NULL), (2, '尺码', 'Size', 'ទំហំ', 'ขนาด', 'Kích cỡ', 'Ukuran')");
            var log = RunJob(new AutoTranslateAttributes(), "100%");
            // Only row 1 is pending, since row 2 already has all five names.
            Assert.Contains(log, l => l.Contains("当前待同步数量1"));
            Assert.Equal("Color|ពណ៌|สี|Màu sắc|Warna", Column("SELECT concat_ws('|', AttributeENName, AttributeKHName, AttributeTHName, AttributeVNName, AttributeIDName) FROM items.Hishop_Attributes WHERE ID = 1"));
        }

        [Fact]
        public void CategoryJob_FillsOneMissingLanguagePerRun()
        {
            TestDb.Execute("INSERT INTO items.Hishop_Categories (CategoryId, Name, KHName) VALUES (1, '连衣裙', NULL), (2, '女装', 'សម្លៀកបំពាក់នារី')");
            RunJob(new AutoTranslateCategory(), "翻译类目完成");
            // Row 1 gains KH only, while ENName stays NULL and coalesce renders it as the empty
            // tail. Row 2, which already had KH, gains EN only. This fits KH being filled before
            // EN, one language per run.
            Assert.Equal("រ៉ូប|", Column("SELECT concat_ws('|', KHName, coalesce(ENName, '')) FROM items.Hishop_Categories WHERE CategoryId = 1"));
            Assert.Equal("Women's clothing|", Column("SELECT concat_ws('|', ENName, coalesce(THName, '')) FROM items.Hishop_Categories WHERE CategoryId = 2"));
        }

        [Fact]
        public void ProductJob_AddsMissingLocalizations()
        {
            // Product 3 is marked with DeletionStateCode 1, and product 2 already has an EN
            // localization; this insert fills the localization columns by position.
            TestDb.Execute("INSERT INTO items.Hishop_Products (ProductId, ProductName, DeletionStateCode) VALUES (1, '夏季碎花连衣裙', 0), (2, '纯棉短袖T恤', 0), (3, '红色', 1);" +
                "INSERT INTO items.Hishop_ProductsLocalizations VALUES (gen_random_uuid(), 2, 'Cotton tee', 'EN', 0, 1, 'editor', now(), 1, 'editor', now())");
            var log = RunJob(new AutoTranslateProducts(), "添加翻译后商品 --2 成功");
            Assert.Contains(log, l => l.Contains("添加翻译后商品 --1 成功"));
            Assert.Equal("EN:Summer floral dress|ID:Gaun bunga musim panas|KH:រ៉ូបផ្ការដូវក្តៅ|TH:ชุดเดรสลายดอกฤดูร้อน|VN:Váy hoa mùa hè",
                Column("SELECT string_agg(Language || ':' || ProductName, '|' ORDER BY Language) FROM items.Hishop_ProductsLocalizations WHERE ProductId = 1"));
            Assert.Equal("EN:Cotton tee|ID:Kaos katun lengan pendek|KH:អាវយឺតដៃខ្លីកប្បាស|TH:เสื้อยืดแขนสั้นผ้าฝ้าย|VN:Áo thun cotton ngắn tay",
                Column("SELECT string_agg(Language || ':' || ProductName, '|' ORDER BY Language) FROM items.Hishop_ProductsLocalizations WHERE ProductId = 2"));
            // Product 3 gets no localizations even though its name, 红色, is a phrase the stub
            // translates, because its DeletionStateCode is 1.
            Assert.Equal(0L, TestDb.Scalar<long>("SELECT count(*) FROM items.Hishop_ProductsLocalizations WHERE ProductId = 3"));
        }

        [Fact]
        public void Scheduler_WindowRule()
        {
            TimeSpan At(int hour, int minute = 0) => new TimeSpan(hour, minute, 0);
            // The start is inclusive and the end exclusive: 6:59 falls before a 7:00 start and is
            // out, and 23:30 equals the end and is out.
            Assert.True(JobScheduler.IsInWindow(At(12), At(7), At(23, 30)));
            Assert.False(JobScheduler.IsInWindow(At(6, 59), At(7), At(23, 30)));
            Assert.False(JobScheduler.IsInWindow(At(23, 30), At(7), At(23, 30)));
            // A start of 24:00 acts like midnight: 3:00 lies inside 24:00–8:00, and 9:00 lies
            // outside 24:00–8:30.
            Assert.True(JobScheduler.IsInWindow(At(3), new TimeSpan(24, 0, 0), At(8)));
            Assert.False(JobScheduler.IsInWindow(At(9), new TimeSpan(24, 0, 0), At(8, 30)));
            // When the start is later than the end, the window wraps past midnight: 23:00 and 1:00
            // fall in 22:00–6:00, while 12:00 does not.
            Assert.True(JobScheduler.IsInWindow(At(23), At(22), At(6)));
            Assert.True(JobScheduler.IsInWindow(At(1), At(22), At(6)));
            Assert.False(JobScheduler.IsInWindow(At(12), At(22), At(6)));
            // A window from 0:00 to 24:00 covers the whole day.
            Assert.True(JobScheduler.IsInWindow(At(12), At(0), new TimeSpan(24, 0, 0)));
        }
    }
}
