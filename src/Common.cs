/*
 * Static time helpers: the current UTC time as whole seconds since the Unix epoch, as a number or
 * as its decimal text, and date parsing with a caller-given short date pattern.
 */
using System;

public class Common {
    public static string getTimestampToString() {
        return getTimestamp().ToString();
    }

    public static long getTimestamp() {
        return Convert.ToInt64((DateTime.UtcNow - new
            DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    public static DateTime toDateTime(string time,string format) {
        System.Globalization.DateTimeFormatInfo dtf = new System.Globalization.DateTimeFormatInfo();

        dtf.ShortDatePattern=format;

        return Convert.ToDateTime(time,dtf);
    }

}
