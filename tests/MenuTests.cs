using System.Globalization;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartShowsSavedCountsAndAFirstRunTypesTheIntroInTheSystemLanguage()
    {
        using (var saved = new Play("hasPlayed=1", "o_Points=7", "c_Points=3", "p_Points=12", "r_Keys=2"))
        {
            string screen = saved.Do();
            Assert.Contains("tx_OStars: 7\n  tx_CStars: 3\n  tx_PStars: 12\n  tx_RKeys: 2", screen);
            Assert.Contains("[b_SelectLevel] Select Level", screen);
            Assert.DoesNotContain("Dialogue", screen);
        }
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        using (var first = new Play())
        {
            Assert.Contains("[Dialogue(Clone)] W\n", first.Do());
            Assert.Contains("[Dialogue(Clone)] Welcome! St", first.Do("wait 1"));
            Assert.Contains("learn how light behaves here. <img_Continue>", first.Do("click Dialogue(Clone)"));
            Assert.DoesNotContain("Dialogue", first.Do("click Dialogue(Clone)"));
            Assert.Equal("en", PlayerPrefs.GetString("language"));
        }
    }
}
