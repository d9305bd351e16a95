/*
 * Checks Localization lookups, date conversion and formatting, and the XP and scroll arithmetic in
 * Util. Values are worked by hand, and the game is started only where CacheBehaviour's level table
 * or the texts are needed.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>Texts and master data: Localization, CacheBehaviour, DateUtil and Util.</summary>
public class DataTests
{
    [Fact]
    public void LocalizationFillsArgumentsAppliesTheModifierAndGivesAMissingKeyBack()
    {
        GameRun.Start();
        Localization.Instance.CurrentLanguage = "en";
        // The modifier upper-cases the whole filled text, and a missing key comes back as the key
        // itself.
        Assert.Equal("WEEK 3", Localization.Instance.Get("week", Localization.StringModifier.TO_UPPER, "3"));
        Assert.Equal("no_such_key", Localization.Instance.Get("no_such_key"));
        Localization.Instance.CurrentLanguage = "es";
        Assert.Equal("Semana 3", Localization.Instance.Get("week", "3"));
    }

    [Fact]
    public void DatesAndProgressWorkedOutByHand()
    {
        // 86400000 ms is 24 × 3600 × 1000, one day after the Unix epoch; ToUniversalTime makes the
        // check hold in any machine time zone.
        Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), DateUtil.DateFromMiliseconds(86400000).ToUniversalTime());
        Assert.Equal("3/5", DateUtil.DayAndMonthCultureSpecific(new DateTime(2026, 3, 5), CultureInfo.GetCultureInfo("en-US")));
        // The same date gives month/day under en-US and day/month under es-ES.
        Assert.Equal("5/3", DateUtil.DayAndMonthCultureSpecific(new DateTime(2026, 3, 5), CultureInfo.GetCultureInfo("es-ES")));

        GameRun.Start();
        int from = CacheBehaviour.Instance.GetLevelPoints(2), to = CacheBehaviour.Instance.GetLevelPoints(3);
        // Points halfway between the level 2 and level 3 thresholds give a progress of 0.5.
        Assert.Equal(0.5f, Util.CalculateXpProgress(2, (from + to) / 2), 3);

        var grid = new GameObject("grid").GetComponent<RectTransform>();
        var view = new GameObject("view").GetComponent<RectTransform>();
        grid.sizeDelta = new Vector2(100, 1000);
        view.sizeDelta = new Vector2(100, 200);
        var item = new GameObject("item");
        item.transform.SetParent(grid, false);
        item.transform.localPosition = new Vector3(0, -500, 0);
        // The item sits at -500 in a 1000-high grid, its middle, so centring it in the 200-high
        // view gives the middle of the scroll, 0.5.
        Assert.Equal(0.5f, Util.CalculateVertNormPosMid(item, view, grid), 3);
    }
}
