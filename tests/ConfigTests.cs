/*
 * Checks that a config string fills GetTxtData's static values and the basin's scale when the
 * beach scene starts. The current culture is German during the start and first frame, so the
 * decimal points must be read without regard to culture.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class ConfigTests : SceneTest
{
    [Fact]
    public void GetTxtDataAndBasinReadTheConfig()
    {
        Config("distance=42.5;x=3;y=-4;NetSize=2;model=1;PenziSize=1.5");
        // A locale whose decimal separator is a comma reads the config's dots all the same.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Engine.Start("BeachGameWhite");
            Engine.Step();
        }
        finally
        {
            // Restored in finally so that a failing start does not leave the German culture in
            // place for the later tests, which run one at a time.
            CultureInfo.CurrentCulture = culture;
        }
        var basin = GameObject.Find("PenZi");
        Assert.Equal(42.5f, GetTxtData.posDistance);
        Assert.Equal(3f, GetTxtData.offsetX);
        Assert.Equal(-4f, GetTxtData.offsetY);
        Assert.Equal(0f, GetTxtData.killPlateTime);
        Assert.Equal(2f, GetTxtData.NetSize);
        Assert.Equal(1, GetTxtData.isUseMouse);
        Assert.Equal(1.5f, basin.transform.localScale.x);
        Assert.Equal(1.5f, basin.transform.localScale.z);
    }
}
