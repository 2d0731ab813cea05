/*
 * Fills in the empty translated columns of attribute value rows from their source text ValueStr.
 * Run loads at most 30 rows of Hishop_AttributeValues whose ValueStr is non-empty and that have at
 * least one of the five target columns empty. It calls a TranslationService for each empty column,
 * writes the results onto the tracked entities and saves them with one SaveChanges call. Progress
 * goes through the BackgroundWorker passed to Run, which is kept in _bw and exposed by the
 * BackgroundWorker property.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Mellatec.Data.Items.SqlClient;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Translation.Services
{
    /// <summary>
    /// 属性值自动翻译
    /// </summary>
    public class AutoTranslateAttributeValue : IAsyncWorker
    {
        /// <summary>
        /// Set only by Run, so the BackgroundWorker property returns null before the first run.
        /// </summary>
        private BackgroundWorker _bw;

        #region IAsyncWorker 成员

        /// <summary>
        /// 工作说明
        /// </summary>
        public string Description
        {
            get { return null; }
        }

        /// <summary>
        /// 工作结束时间
        /// </summary>
        public TimeSpan EndTime
        {
            get { return new TimeSpan(8, 0, 0); }
        }

        /// <summary>
        /// 加载开始时间
        /// </summary>
        public TimeSpan FromTime
        {
            // TimeSpan(24, 0, 0) is a full day, 1.00:00:00, not an hour within the day the way
            // EndTime's 08:00:00 is.
            get { return new TimeSpan(24, 00, 0); }
        }

        /// <summary>
        /// 工作分组
        /// </summary>
        public string GroupName
        {
            get { return null; }
        }

        /// <summary>
        /// 工作执行数据
        /// </summary>
        public int IntevalSecondes
        {
            get { return 3; }
        }

        /// <summary>
        /// 工作名称
        /// </summary>
        public string Name
        {
            get { return "自动翻译属性值"; }
        }

        /// <summary>
        /// 后台进程
        /// </summary>
        public BackgroundWorker BackgroundWorker
        {
            get { return _bw; }
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="bw"></param>
        public void Run(BackgroundWorker bw)
        {
            // The worker must have WorkerReportsProgress enabled, because
            // BackgroundWorker.ReportProgress throws InvalidOperationException otherwise.
            _bw = bw;
            using (var db = new ItemsEntities())
            {
                // No ordering comes before Take(30), so the database decides which 30 matching
                // rows are loaded. A row stays in this filter until all five target columns are
                // non-empty, so a row whose translations come back null or empty is selected again
                // on a later run.
                var allAttributeValues =
                    db.Hishop_AttributeValues.Where(
                        m =>
                            !string.IsNullOrEmpty(m.ValueStr) &&
                            (string.IsNullOrEmpty(m.ValueKHStr) || string.IsNullOrEmpty(m.ValueENStr) ||
                             string.IsNullOrEmpty(m.ValueTHStr) || string.IsNullOrEmpty(m.ValueVNStr) ||
                             string.IsNullOrEmpty(m.ValueIDStr)))
                        .Take(30).ToList();

                int allCount = allAttributeValues.Count();
                _bw.ReportProgress(5, string.Format("开始翻译属性值,当前待同步数量{0}", allCount));

                if (allCount > 0)
                {
                    // k counts rows from 1, so the progress value k * 3 runs from 3 for the first
                    // row to 90 for the thirtieth.
                    int k = 1;
                    var translateService = new TranslationService();
                    foreach (var item in allAttributeValues)
                    {
                        _bw.ReportProgress(k * 3, string.Format("开始添加翻译后属性值 -- {0}", item.ValueStr));
                        //KH
                        if (string.IsNullOrEmpty(item.ValueKHStr))
                        {
                            // Each target column is filled only when it is empty, so existing
                            // translations are kept. The KH column is requested with the code "KM"
                            // and the VN column with "VI".
                            var khName = translateService.Fetch(item.ValueStr, "KM");
                            item.ValueKHStr = khName;
                        }

                        //EN
                        if (string.IsNullOrEmpty(item.ValueENStr))
                        {
                            var enName = translateService.Fetch(item.ValueStr, "EN");
                            item.ValueENStr = enName;
                        }

                        //TH
                        if (string.IsNullOrEmpty(item.ValueTHStr))
                        {
                            var thName = translateService.Fetch(item.ValueStr, "TH");
                            item.ValueTHStr = thName;
                        }

                        //VN
                        if (string.IsNullOrEmpty(item.ValueVNStr))
                        {
                            var vnName = translateService.Fetch(item.ValueStr, "VI");
                            item.ValueVNStr = vnName;
                        }

                        //ID
                        if (string.IsNullOrEmpty(item.ValueIDStr))
                        {
                            var idName = translateService.Fetch(item.ValueStr, "ID");
                            item.ValueIDStr = idName;
                        }

                        k++;
                    }

                    // All edits from the loop are written in this one call, so if Fetch throws
                    // partway through, none of this batch is saved. A result of zero reports the
                    // failure message.
                    if (db.SaveChanges() > 0)
                    {
                        _bw.ReportProgress(100, "翻译前30条属性值完成");
                    }
                    else
                    {
                        _bw.ReportProgress(100, "翻译前30条属性值失败");
                    }
                }
            }
        }

        #endregion
    }
}
