using System;
using System.Globalization;
using System.Text.RegularExpressions;

public static class DateUtil
{
	/// <summary>
	/// Server dates are milliseconds since 1970-01-01 UTC; the result is in local time, as the
	/// screens compare it with DateTime.Now.
	/// </summary>
	public static DateTime DateFromMiliseconds(double miliseconds)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(miliseconds).ToLocalTime();
	}

	/// <summary>
	/// The culture's short date without the year, e.g. 5 March is "3/5" in English and "5/3" in
	/// Spanish.
	/// </summary>
	public static string DayAndMonthCultureSpecific(DateTime date, CultureInfo culture)
	{
		string pattern = Regex.Replace(culture.DateTimeFormat.ShortDatePattern, "[^dM]*y+[^dM]*", "");
		return date.ToString(pattern, culture);
	}
}
