/*
 * Parses required date fields after StringExtension.IsDateFormat accepts the text; RequireDate
 * drops any time part (code 7 on rejection) while RequireDateTime keeps it (code 8).
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;
using System;

namespace Mellatec.Api.Core
{
    public class DateTimeFilter
    {
        public static DateTime RequireDate(string date, string fieldName)
        {
            return RequireDate(date, fieldName, "EN");
        }

        public static DateTime RequireDate(string date, string fieldName, string language)
        {
            if (!StringExtension.IsDateFormat(date))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 7, language, fieldName);
            // .Date truncates to midnight, so text carrying a time of day yields the same value as
            // the bare date.
            return DateTime.Parse(date).Date;
        }

        public static DateTime RequireDateTime(string date, string fieldName)
        {
            return RequireDateTime(date, fieldName, "EN");
        }

        public static DateTime RequireDateTime(string date, string fieldName, string language)
        {
            if (!StringExtension.IsDateFormat(date))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 8, language, fieldName);
            // DateTime.Parse reads the text under the current culture.
            return DateTime.Parse(date);
        }
    }
}
