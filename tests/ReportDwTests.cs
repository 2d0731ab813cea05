/*
 * Checks that an smsInfo built through CreatesmsInfo keeps its content with no database involved,
 * that UserId accepts null, and that setting SmsContent to null throws
 * PropertyConstraintException.
 */
using System;
using System.Data;
using Mellatec.Data.ReportDW.SqlClient;
using Xunit;

namespace Mellatec.Tests
{
    public class ReportDwTests
    {
        [Fact]
        public void Entities_WorkDetached_AndRefuseNullInRequiredColumns()
        {
            var now = DateTime.Now;
            var info = smsInfo.CreatesmsInfo(Guid.NewGuid(), "+66800000000", now, "验证码 1234", "8966", "52001", now, now);
            Assert.Equal("验证码 1234", info.SmsContent);
            info.UserId = null;
            Assert.Throws<PropertyConstraintException>(() => info.SmsContent = null);
        }
    }
}
