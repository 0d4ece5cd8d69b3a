/*
 * Singleton PlayerPrefs store for the current level, the current skin, the last play time as Unix
 * seconds, and a list of consecutive play days. setLastPlayTime writes the timestamp from Common
 * and then updates the day list, whose length getContinuityPlayDayCount reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseDataPerfs : AbsPerfs {
    private static readonly object _lock = new object();
    private static BaseDataPerfs _instance;

    private static string PREF_KEY_CUR_LEVEL = "pref_key_cur_level";
    private static string PREF_KEY_LAST_PLAY_TIME = "pref_key_last_play_time";
    private static string PREF_KEY_CONTINUITY_PLAY_DATA = "pref_key_continuity_play_data";
    private static string PREF_KEY_CUR_SKIN= "pref_key_cur_skin";

    private BaseDataPerfs() {
        
    }

    /// <summary>
    /// The lock makes concurrent first reads build a single instance; later reads return the same
    /// object.
    /// </summary>
    public static BaseDataPerfs Instance {
        get {
            lock (_lock){
                if (_instance == null){
                    _instance = new BaseDataPerfs();
                }
            }
            return _instance;
        }
    }

    public void setCurLevel(int level) {
        SetInt(PREF_KEY_CUR_LEVEL, level);
    }

    public int getCurLevel() {
        return GetInt(PREF_KEY_CUR_LEVEL,0);
    }

    public void setLastPlayTime() {
        SetString(PREF_KEY_LAST_PLAY_TIME, Common.getTimestampToString());
        setPlayTime();
    }

    public long getLastPlayTime() {
        // With no stored value the default is the current timestamp, so a first-ever read returns
        // now rather than zero.
        return Convert.ToInt64(PlayerPrefs.GetString(PREF_KEY_LAST_PLAY_TIME,Common.getTimestampToString()));
    }

    /// <summary>
    /// Keeps the run of consecutive play days. Each day is stored once, written month first with the
    /// invariant culture's date text, whatever the device's culture.
    /// </summary>
    void setPlayTime() {
        string dateNow = DateTime.Now.Date.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // A null default marks an absent key; seeding the list with today makes the first call
        // store a one-day run.
        string[] playDays = GetStringArray(PREF_KEY_CONTINUITY_PLAY_DATA,null);
        if (playDays == null) {
            playDays = new string[1];
            playDays[0] = dateNow;
        }

        List<string> playList = new List<string>(playDays);
        int lastIdnex = playList.Count-1;
        string lastDate = playList[lastIdnex];
        DateTime lastTime = Common.toDateTime(lastDate, "MM/dd/yyyy hh:mm:ss");

        // Measured from midnight of the last stored day, so 2 or more means at least one whole
        // calendar day was missed. From that midnight to 23:00 the next day is about 1.96 and
        // keeps the run, while 00:30 two days on is about 2.02 and restarts it with today.
        double timeSpan = DateTime.Now.Subtract(lastTime).TotalDays;
        if (timeSpan >= 2) {
            playList.Clear();
            playList.Add(dateNow);
        } else if (!playList.Contains(dateNow)) {
            playList.Add(dateNow);
        }
        SetStringArray(PREF_KEY_CONTINUITY_PLAY_DATA,playList.ToArray());
    }

    public int getContinuityPlayDayCount() {
        // An absent key counts as one day, matching the run that the first setLastPlayTime
        // creates.
        string[] CPDayList = GetStringArray(PREF_KEY_CONTINUITY_PLAY_DATA, null);
        if (CPDayList == null) {
            return 1;
        }

        return CPDayList.Length;
    }

    public void setCurSkin(int level) {
        SetInt(PREF_KEY_CUR_SKIN, level);
    }

    public int getCurSkin() {
        return GetInt(PREF_KEY_CUR_SKIN,0);
    }

    public void test() {
        
    }
}
