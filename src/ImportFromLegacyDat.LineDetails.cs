using System.Text.RegularExpressions;

namespace ElvaTro.DesktopCalendar
{
    public partial class ImportFromLegacyDat
    {
        /// <summary>
        /// Splits a record of the legacy .dat file, such as "//  03/05/1980,0{^Bob", into its date,
        /// its type marker and its text.
        /// </summary>
        /// <param name="line">The record: a control line with any continuation lines joined on with "~"</param>
        /// <param name="day">Day of the month</param>
        /// <param name="month">Month of the year</param>
        /// <param name="year">Year, 9999 for every year</param>
        /// <param name="typeText">The leading run of '&amp;' or '^' after "{", empty where there is none</param>
        /// <param name="text">The rest of the record</param>
        private void GetLineDetails(string line, out int day, out int month, out int year, out string typeText, out string text)
        {
            // A record that does not start with a control line leaves the groups empty, so the
            // parses throw and the import reports the record.
            Match match = Regex.Match(line, @"^//( *)(\d{2})/(\d{2})/(\d{4}),(\d){(&+|\^+)?(.*)$", RegexOptions.Singleline);
            day = int.Parse(match.Groups[2].Value);
            month = int.Parse(match.Groups[3].Value);
            year = int.Parse(match.Groups[4].Value);
            typeText = match.Groups[6].Value;
            text = match.Groups[7].Value;
        }
    }
}
