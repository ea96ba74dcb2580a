using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's texts and the formatting of numbers, money, times and dates.
/// The texts of a language are read from Resources/Locale/&lt;language&gt;.txt, one "key=value" a line
/// ("#" starts a comment line, "\n" in a value is a line break). A placeholder in a text is written
/// [name] and getLiteral(key, "name", value) puts the value in its place. A key the file lacks comes
/// back as the key. The language is the player preference "LANGUAGE" (English by default).
/// Game time is counted in days since the start (a float: the fraction is the hour of the day);
/// day 0 is 1 January 2000.
/// </summary>
public static class LocaleManager
{
    public const string DefaultLanguage = "English";
    public const string LanguagePref = "LANGUAGE";

    /// <summary>The first day of the game: day 0.</summary>
    public static readonly DateTime startDate = new DateTime(2000, 1, 1);

    /// <summary>Language file name to the name shown in the options.</summary>
    public static Dictionary<string, string> available_languages = new Dictionary<string, string>
    {
        { "English", "English" },
        { "Spanish", "Español" }
    };

    /// <summary>Languages offered in the options but not finished yet (none).</summary>
    public static Dictionary<string, string> temp_languages = new Dictionary<string, string>();

    /// <summary>The literal keys of the month names, January first.</summary>
    public static string[] months =
    {
        "_month_1", "_month_2", "_month_3", "_month_4", "_month_5", "_month_6",
        "_month_7", "_month_8", "_month_9", "_month_10", "_month_11", "_month_12"
    };

    public static bool localLanguageLoaded = false;

    private static string language = DefaultLanguage;
    private static Dictionary<string, string> literals = new Dictionary<string, string>();
    private static NumberFormatInfo numberFormat = MakeNumberFormat(",", ".");

    public static string currentLanguage
    {
        get
        {
            EnsureLoaded();
            return language;
        }
    }

    #region Texts

    /// <summary>Reads the texts of the language kept in the player preferences.</summary>
    public static void loadCurrentLocale()
    {
        string lang = PlayerPrefs.GetString(LanguagePref, DefaultLanguage);
        if (string.IsNullOrEmpty(lang) || (!available_languages.ContainsKey(lang) && !temp_languages.ContainsKey(lang)))
        {
            lang = DefaultLanguage;
        }
        TextAsset file = Resources.Load<TextAsset>("Locale/" + lang);
        if (file == null && lang != DefaultLanguage)
        {
            lang = DefaultLanguage;
            file = Resources.Load<TextAsset>("Locale/" + lang);
        }
        literals = file != null ? Parse(file.text) : new Dictionary<string, string>();
        language = lang;
        numberFormat = lang == "Spanish" ? MakeNumberFormat(".", ",") : MakeNumberFormat(",", ".");
        localLanguageLoaded = true;
    }

    private static void EnsureLoaded()
    {
        if (!localLanguageLoaded)
        {
            loadCurrentLocale();
        }
    }

    private static Dictionary<string, string> Parse(string text)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        using (StringReader reader = new StringReader(text))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq).Trim();
                result[key] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
        }
        return result;
    }

    /// <summary>The text of a key in the current language, or the key itself if the language lacks it.</summary>
    public static string getLiteral(string key)
    {
        if (key == null)
        {
            return string.Empty;
        }
        EnsureLoaded();
        string value;
        return literals.TryGetValue(key, out value) ? value : key;
    }

    /// <summary>The text of a key with its placeholders filled: pairs of placeholder name and value.</summary>
    public static string getLiteral(string key, params string[] pairs)
    {
        string text = getLiteral(key);
        if (pairs == null)
        {
            return text;
        }
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            text = Fill(text, pairs[i], pairs[i + 1]);
        }
        return text;
    }

    /// <summary>The text of a key with its placeholders filled from placeholder name to value.</summary>
    public static string getLiteral(string key, Dictionary<string, string> values)
    {
        string text = getLiteral(key);
        if (values == null)
        {
            return text;
        }
        foreach (KeyValuePair<string, string> pair in values)
        {
            text = Fill(text, pair.Key, pair.Value);
        }
        return text;
    }

    private static string Fill(string text, string name, string value)
    {
        if (string.IsNullOrEmpty(name))
        {
            return text;
        }
        return text.Replace("[" + name + "]", value ?? string.Empty);
    }

    /// <summary>The text cut to at most maxLength characters, the suffix ending a cut text.</summary>
    public static string Truncate(string text, int maxLength, string suffix)
    {
        if (text == null)
        {
            return string.Empty;
        }
        if (text.Length <= maxLength)
        {
            return text;
        }
        suffix = suffix ?? string.Empty;
        int keep = Math.Max(0, maxLength - suffix.Length);
        return text.Substring(0, keep) + suffix;
    }

    /// <summary>A file name for a savegame from the player's name, the channel's name and a time stamp,
    /// holding only letters, digits, '-' and '_'.</summary>
    public static string getValidFilenameSecure(string name, string channel, string stamp)
    {
        List<string> parts = new List<string>();
        foreach (string part in new[] { name, channel, stamp })
        {
            string clean = CleanFilename(part);
            if (clean.Length > 0)
            {
                parts.Add(clean);
            }
        }
        return parts.Count > 0 ? string.Join("_", parts.ToArray()) : "savegame";
    }

    private static string CleanFilename(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        foreach (char c in text.Normalize(NormalizationForm.FormD))
        {
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_')
            {
                sb.Append(c);
            }
            else if (c == ' ' || c == '.')
            {
                sb.Append('_');
            }
        }
        return sb.ToString().Trim('_');
    }

    #endregion

    #region Numbers and money

    private static NumberFormatInfo MakeNumberFormat(string group, string dec)
    {
        NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        nfi.NumberGroupSeparator = group;
        nfi.NumberDecimalSeparator = dec;
        return nfi;
    }

    private static NumberFormatInfo Format
    {
        get
        {
            EnsureLoaded();
            return numberFormat;
        }
    }

    // "#,0" followed by up to `decimals` optional decimals: 1234.5 -> "1,234.5", 1234 -> "1,234".
    private static string Pattern(int decimals)
    {
        return decimals > 0 ? "#,0." + new string('#', decimals) : "#,0";
    }

    /// <summary>The number with thousands separators and up to `decimals` decimals.</summary>
    public static string formatNumber(double value, int decimals = 0)
    {
        return Math.Round(value, Math.Max(0, decimals), MidpointRounding.AwayFromZero).ToString(Pattern(decimals), Format);
    }

    /// <summary>A number written as text, formatted as formatNumber does; other text comes back as it is.</summary>
    public static string formatNumber(string value)
    {
        double number;
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ||
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return formatNumber(number, 0);
        }
        return value ?? string.Empty;
    }

    private static readonly string[] suffixes = { "", "K", "M", "B", "T" };

    private static string Short(double value, int decimals, bool floor)
    {
        decimals = Math.Max(0, decimals);
        double abs = Math.Abs(value);
        int power = 0;
        while (abs >= 1000 && power < suffixes.Length - 1)
        {
            abs /= 1000;
            power++;
        }
        double scale = Math.Pow(10, decimals);
        abs = floor ? Math.Floor(abs * scale) / scale : Math.Round(abs, decimals, MidpointRounding.AwayFromZero);
        if (abs >= 1000 && power < suffixes.Length - 1)
        {
            abs /= 1000;
            power++;
        }
        string sign = value < 0 && abs > 0 ? "-" : string.Empty;
        return sign + abs.ToString(Pattern(decimals), Format) + suffixes[power];
    }

    /// <summary>The number shortened with a suffix: 1.2K, 3.4M, 5B.</summary>
    public static string formatNumberShort(double value, int decimals = 1)
    {
        return Short(value, decimals, false);
    }

    /// <summary>As formatNumberShort, rounding down: 1999 -> 1.9K.</summary>
    public static string formatNumberShort_Floor(double value, int decimals = 1)
    {
        return Short(value, decimals, true);
    }

    /// <summary>The whole number while it has at most `digits` digits, shortened (1.2K) beyond that.</summary>
    public static string formatNumberShortDigits(double value, int decimals = 0, int digits = 4)
    {
        if (Math.Abs(value) < Math.Pow(10, Math.Max(1, digits)))
        {
            return formatNumber(value, decimals);
        }
        return formatNumberShort(value, decimals);
    }

    private static string Money(string number)
    {
        return number.StartsWith("-") ? "-$" + number.Substring(1) : "$" + number;
    }

    /// <summary>An amount of money: $1,234 or, with cents, $1,234.50.</summary>
    public static string formatMoney(double value, int decimals = 2)
    {
        decimals = Math.Max(0, decimals);
        double rounded = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        if (decimals == 0 || rounded == Math.Floor(rounded))
        {
            return Money(rounded.ToString("#,0", Format));
        }
        return Money(rounded.ToString("#,0." + new string('0', decimals), Format));
    }

    /// <summary>An amount of money shortened: $1.2K.</summary>
    public static string formatMoneyShort(double value, int decimals = 1)
    {
        return Money(formatNumberShort(value, decimals));
    }

    /// <summary>An amount of money, whole while it has at most `digits` digits, shortened beyond that.</summary>
    public static string formatMoneyShortDigits(double value, int decimals = 0, int digits = 4)
    {
        return Money(formatNumberShortDigits(value, decimals, digits));
    }

    #endregion

    #region Times and dates

    /// <summary>The time left until something, given in days: "3 days", "1 day", "5 hours", "1 hour".</summary>
    public static string formatTimeLeft(double days)
    {
        if (days >= 1)
        {
            int d = (int)Math.Floor(days);
            return d == 1 ? getLiteral("_time_day", "n", "1") : getLiteral("_time_days", "n", formatNumber(d));
        }
        int hours = (int)Math.Ceiling(Math.Max(0, days) * 24 - 0.0001);
        return hours == 1 ? getLiteral("_time_hour", "n", "1") : getLiteral("_time_hours", "n", formatNumber(hours));
    }

    private static string Duration(double days, int decimals)
    {
        days = Math.Max(0, days);
        if (days < 1)
        {
            return getLiteral("_time_h", "n", formatNumber(days * 24, decimals));
        }
        return getLiteral("_time_d", "n", formatNumber(days, decimals));
    }

    /// <summary>A duration given in days: hours under a day ("2.5h"), days beyond ("1.5d").</summary>
    public static string formatTime(double days)
    {
        return Duration(days, 1);
    }

    /// <summary>As formatTime, in whole hours or days.</summary>
    public static string formatTimeNoDecimal(double days)
    {
        return Duration(days, 0);
    }

    /// <summary>The calendar date and time of a game day (day 0 is 1 January 2000 at 00:00).</summary>
    public static DateTime getDateTime(double day)
    {
        return startDate.AddDays(day);
    }

    /// <summary>The game day of a calendar date: the inverse of getDateTime.</summary>
    public static float DeFormatDate(DateTime date)
    {
        return (float)(date - startDate).TotalDays;
    }

    /// <summary>The calendar date of a day of the game's year number `year` (0 the first): day 1 is 1 January.</summary>
    public static DateTime formatDate(int day, int year)
    {
        return startDate.AddYears(year).AddDays(day - 1);
    }

    /// <summary>
    /// The date of a game day. "default" gives the date in the language's form ("January 5, 2000",
    /// with the month cut to three letters when shortMonth); any other format is a .NET date pattern ("dd").
    /// </summary>
    public static string formatDate(double day, string format = "default", bool shortMonth = false)
    {
        DateTime date = getDateTime(day);
        if (string.IsNullOrEmpty(format) || format == "default")
        {
            string month = getLiteral(months[date.Month - 1]);
            if (shortMonth && month.Length > 3)
            {
                month = month.Substring(0, 3);
            }
            return getLiteral("_date_format", "day", date.Day.ToString(CultureInfo.InvariantCulture),
                "month", month, "year", date.Year.ToString(CultureInfo.InvariantCulture));
        }
        return date.ToString(format, CultureInfo.InvariantCulture);
    }

    #endregion
}
