/*
 * Checks that BaseDataPerfs stores the current level, skin, last play time and a count of
 * consecutive play days in PlayerPrefs, and reads them back. Every test shares the one
 * BaseDataPerfs instance and the static PlayerPrefs store, so the constructor wipes all prefs
 * before each test and parallel runs are turned off for the assembly.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ProgressTests {
    private readonly BaseDataPerfs perfs = BaseDataPerfs.Instance;

    public ProgressTests() {
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void LevelAndSkinComeBack() {
        perfs.setCurLevel(7);
        perfs.setCurSkin(3);

        Assert.Equal(7, perfs.getCurLevel());
        Assert.Equal(3, perfs.getCurSkin());
    }

    [Fact]
    public void LastPlayTimeIsNow() {
        // A stale value is stored first, so the check proves that setLastPlayTime overwrites it.
        PlayerPrefs.SetString("pref_key_last_play_time", "1");

        perfs.setLastPlayTime();

        Assert.InRange(perfs.getLastPlayTime(), Common.getTimestamp() - 2, Common.getTimestamp());
    }

    [Theory]
    [InlineData("")]
    [InlineData("en-GB")]
    public void DaysInARowGrowDayByDayAndStartAgainAfterAGap(string deviceCulture) {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // An empty name gives the invariant culture; en-GB writes dates day first, so the count
        // must not depend on the device culture.
        CultureInfo.CurrentCulture = new CultureInfo(deviceCulture);
        try {
            DateTime today = DateTime.Now.Date;
            StoreDays(today.AddDays(-2), today.AddDays(-1));
            perfs.setLastPlayTime();
            // The second call on the same day must not add a day: stored days -2 and -1 plus today
            // give 3.
            perfs.setLastPlayTime();
            Assert.Equal(3, perfs.getContinuityPlayDayCount());

            // Days -3 and -2 leave yesterday out, so today starts a new run of 1.
            StoreDays(today.AddDays(-3), today.AddDays(-2));
            perfs.setLastPlayTime();
            Assert.Equal(1, perfs.getContinuityPlayDayCount());
        } finally {
            CultureInfo.CurrentCulture = culture;
        }
    }

    private static void StoreDays(params DateTime[] days) {
        // Days are stored one per line in invariant format.
        PlayerPrefs.SetString("pref_key_continuity_play_data", string.Join("\n", days.Select(day => day.ToString(CultureInfo.InvariantCulture))));
    }
}
