using System;
using System.Text.RegularExpressions;

/** 
 * Helper class to provide a general source for the server time 
 */
public static class TimeUtility {
    
    /* Delta in ms between the server time and the device time.  Set by a call to SetServerTime */
    private static long serverDelta;

    //Add this amount of milliseconds to the current time to get a day from now
    public static long DayInMilliseconds = 86400000;
    public static int DayInSeconds = 24 * 60 * 60;

    private static DateTime epochTime = new DateTime(1970, 1, 1, 0, 0, 0);
    
    public static long DeviceTs {
        get {
            // Milliseconds since 1970-01-01 UTC by the device clock, so epochTime is read as UTC
            // midnight.
            return (long) (DateTime.UtcNow - epochTime).TotalMilliseconds;
        }
    }

    public static void SetServerTime(long serverTs)
    {
        // Only the offset is stored, so ServerTs keeps moving with the device clock, and changing
        // the device clock after syncing also shifts ServerTs.
        serverDelta = serverTs - DeviceTs;
    }
    
    /* The server time */
    public static long ServerTs {
        get {
            return DeviceTs + serverDelta;
        }
    }
    
    public static DayOfWeek DayOfWeek {
        get {
            return epochTime.AddMilliseconds(ServerTs).DayOfWeek;
        }
    }

    public static int SecondsUntilTomorrow()
    {
        TimeSpan todayTime = epochTime.AddMilliseconds(ServerTs).TimeOfDay;

        // Counts to the next UTC midnight, from 1 up to 86400; 23:00:00 gives 3600.
        return DayInSeconds - (int)todayTime.TotalSeconds; 
    }

    public static string DateStringInSecondsFromNow(long secondsFromNow)
    {
        return DateTime.Now.AddSeconds(secondsFromNow).ToString();
    }

    public static string GetDateString(long timeStampDate, string format) {
        timeStampDate += serverDelta / 1000;

        DateTime date = epochTime.AddSeconds(timeStampDate);        
        return string.Format(format, date);
    }

    public static long GetMillisecondsAgo(long timeStampDate) {        
        return ServerTs - timeStampDate;
    }

    public static long GetDeltaInSeconds(long t1) {
        // Positive while t1 (ms) is still ahead; partial seconds are dropped toward zero.
        return (t1 - ServerTs) / 1000;
    }

    public static long StringDateToTimeStamp(string stringDate) {
        var epochTime = new DateTime(1970, 1, 1, 0, 0, 0);

        // Expects month/day/year; fewer than three parts or non-numeric parts throw.
        string[] arrStrDate = Regex.Split(stringDate, "/");
        int month = int.Parse(arrStrDate[0]);
        int day = int.Parse(arrStrDate[1]);
        int year = int.Parse(arrStrDate[2]);
        DateTime date = new DateTime(year, month, day);

        // Returns seconds, not ms: "1/2/1970" gives 86400.
        return (long)(date - epochTime).TotalMilliseconds / 1000;
    }

    public static double ConvertMillisecondsToMinutes(long milliseconds)
    {
        return TimeSpan.FromMilliseconds(milliseconds).TotalMinutes;
    }

    public static DateTime SetDateTimeToStringDate(string year, string month, string day)
    {
        DateTime date = new DateTime();
        
        date = epochTime;
        
        date = date.AddYears(Convert.ToInt32(year) - epochTime.Year);
        date = date.AddMonths(Convert.ToInt32(month) - 1);
        date = date.AddDays(Convert.ToDouble(day) - 1);

        return date;
    }

    public static DateTime FromTSToHuman(long millisecondsFromEpoch) {
        return epochTime.AddSeconds(SecondsFromEpoch(millisecondsFromEpoch));
    }

    // Offset of -25200 seconds is -7 hours
    public static long SecondsFromEpoch(long millisecondsFromEpoch)
    {
        return (millisecondsFromEpoch / 1000) - 25200;
    }

    /**
     * Get the difference in time span between two DateTime objects.
     * @pre startTime and endTime are in the same time zone
     * @param startTime
     * @param endTime
     * @return the span from startTime to endTime
     */
    public static TimeSpan GetSpanBetweenDateTimes(DateTime startTime, DateTime endTime)
    {
        return endTime.Subtract(startTime);
    }
    
    public static bool CheckBattleArenaAvalability(long availableAt)
    {
        // Both ends pass through FromTSToHuman, so its fixed offset cancels. When server time
        // equals availableAt this is false, while CheckIfEventAlreadyHappened returns true.
        if (GetSpanToServer(availableAt).TotalMilliseconds > 0)
        {
            return true;
        }
        
        return false;
    }
    
    public static TimeSpan GetSpanToServer(long startTime)
    {
        return GetSpanBetweenDateTimes(FromTSToHuman(startTime), FromTSToHuman(ServerTs));
    }    

    public static float GetSpanToServerInSeconds(long startTime)
    {
        double spanTimeInMils = GetSpanToServer(startTime).TotalMilliseconds;
        return UnityEngine.Mathf.Floor((float)spanTimeInMils / 1000);
    }

    public static bool CheckIfEventAlreadyHappened(long availableAt)
    {
        // Inclusive: an event due exactly now counts as happened.
        return availableAt <= TimeUtility.ServerTs;
    }

}
