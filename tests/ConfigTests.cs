using System.Text;
using UnityEngine;
using Xunit;

public class ConfigTests : SceneTest
{
    [Fact]
    public void GetTxtDataAndBasinReadTheConfig()
    {
        Config("distance=42.5;x=3;y=-4;NetSize=2;model=1;PenziSize=1.5");
        Engine.Start("BeachGameWhite");
        Engine.Step();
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

    [Fact]
    public void IniIsReadAsWindowsReadsIt()
    {
        Config("");
        System.IO.File.WriteAllText(Application.streamingAssetsPath + "/config.ini",
            "[other]\ndistance=9\n[ VERSION ]\r\n  Distance =  7.25  \r\nMODEL=12abc\nkillTime=\n");
        Assert.Equal(7.25f, ToolReadInConfig.RedDistance());
        Assert.Equal(12, ToolReadInConfig.RedModel());
        Assert.Equal(0f, ToolReadInConfig.RedKillTime());
        var buffer = new StringBuilder(255);
        Assert.Equal(3, ToolReadInConfig.GetPrivateProfileString("version", "distance", "", buffer, 4, Application.streamingAssetsPath + "/config.ini"));
        Assert.Equal("7.2", buffer.ToString());
        Assert.Equal(5, ToolReadInConfig.GetPrivateProfileInt("version", "x", 5, Application.streamingAssetsPath + "/config.ini"));
        Assert.Equal(5, ToolReadInConfig.GetPrivateProfileInt("version", "model", 5, "/no/such/config.ini"));
    }
}
