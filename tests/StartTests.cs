/*
 * Drives the start-up flow through config.ini. Version=0 goes straight to BeachGameWhite.
 * Version=1 chooses by encrypttype, with any letter case: REGCODE goes to the register screen, DOG
 * without a dongle goes to a no-device screen that quits after three seconds, and other values
 * quit at once. Each test writes its config, starts a scene, advances frames with Step or Run, and
 * then checks the scene, components, drawn GUI text, opened URLs and the quit flag.
 */
using System.IO;
using RegLibrary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void TrialVersionTurnsCheckOffAndLoadsTheGame()
    {
        Config("Version=0;encrypttype=REGCODE");
        Engine.Start(Program.FirstScene);
        // Trial mode disables Check during Start itself, before any frame runs.
        Assert.False(Find<Check>("Check").enabled);
        Engine.Step();
        Assert.Equal("BeachGameWhite", Engine.Scene);
    }

    [Fact]
    public void UnregisteredMachineStaysOnTheRegisterScreen()
    {
        File.Delete("registry.txt");
        Config("Version=1;encrypttype=regcode");
        Engine.Start(Program.FirstScene);
        Run(0.1f);
        Assert.Equal("scence_register", Engine.Scene);
        Assert.NotEmpty(RegModule.SerialNum);
        // The serial field comes pre-filled with the machine's serial.
        Assert.Equal(RegModule.SerialNum, Find<InputField>("inputserial").text);

        Find<InputField>("input0").text = "ZZZZ";
        Find<Button>("OK").onClick.Invoke();
        Assert.Equal("注册码错误", Find<Text>("text").text);
        // Clearing the message first proves that the empty code sets the error again, rather than
        // leaving the earlier text behind.
        Find<Text>("text").text = "";
        Find<InputField>("input0").text = "";
        Find<Button>("OK").onClick.Invoke();
        Assert.Equal("注册码错误", Find<Text>("text").text);
        Run(0.1f);
        // Failed codes never leave the register screen.
        Assert.Equal("scence_register", Engine.Scene);

        Find<Button>("Copy").onClick.Invoke();
        Assert.Equal(RegModule.SerialNum, GUIUtility.systemCopyBuffer);
        Assert.False(Engine.QuitCalled);
        Find<Button>("Cancel").onClick.Invoke();
        Assert.True(Engine.QuitCalled);

        // Leaving the screen restores the taskbar (Register.OnDisable) without failing.
        SceneManager.LoadScene("BeachGameWhite");
        // One step is enough for the scene switch.
        Engine.Step();
        Assert.Equal("BeachGameWhite", Engine.Scene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DogWithoutDongleShowsNoDeviceAndQuitsThreeSecondsLater()
    {
        Config("Version=1;encrypttype=DOG");
        Engine.Start(Program.FirstScene);
        Engine.Step();
        // Reaching the no-device screen takes two steps.
        Engine.Step();
        Assert.Equal("scence_Nodevice", Engine.Scene);
        Run(2.9f);
        Assert.False(Engine.QuitCalled);
        // A total of 3.1 seconds, after 2.9 seconds without a quit, brackets the three-second
        // delay.
        Run(0.2f);
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void AnyOtherEncryptTypeQuits()
    {
        Config("Version=1;encrypttype=TVERSION");
        Engine.Start(Program.FirstScene);
        Engine.Step();
        Assert.True(Engine.QuitCalled);
        // The quit happens without any scene change.
        Assert.Equal(Program.FirstScene, Engine.Scene);
    }

    [Fact]
    public void LoadingSceneLoadsTheGame()
    {
        Engine.Start(Program.LoadingSceneName);
        Engine.Step();
        Assert.Equal("BeachGameWhite", Engine.Scene);
    }

    [Fact]
    public void TrialVersionNagsEvery180Seconds()
    {
        Config("Version=0");
        Engine.Start("BeachGameWhite");
        Engine.Step();
        Assert.Contains(" 示例科技 www.demo-studio.example", Engine.Gui);
        // Trial mode keeps the Problem window disabled.
        Assert.False(Find<WindowMod>("Problem").enabled);
        Run(179);
        Assert.Empty(Engine.OpenedUrls);
        Assert.DoesNotContain("温馨提醒", Engine.Gui);
        // Pushes the total past 180 seconds, which triggers exactly one URL open and the reminder.
        Run(1.1f);
        Assert.Single(Engine.OpenedUrls);
        Assert.Contains("温馨提醒", Engine.Gui);
        Run(5);
        // The reminder stays open until it is clicked.
        Assert.Contains("温馨提醒", Engine.Gui);
        Engine.Click("确定");
        Run(0.1f);
        Assert.DoesNotContain("温馨提醒", Engine.Gui);
    }

    [Fact]
    public void FullVersionWarnsWhenNoDeviceWindowExists()
    {
        Config("Version=1");
        Engine.Start("BeachGameWhite");
        Engine.Step();
        Assert.Contains("未连接感应设备", Engine.Gui);
        Assert.DoesNotContain(" 示例科技 www.demo-studio.example", Engine.Gui);
        // Full version enables the Problem window and drops the trial text.
        Assert.True(Find<WindowMod>("Problem").enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GlobalMakesAPersistentObject()
    {
        Engine.Start(Program.LoadingSceneName);
        var global = Global.instance;
        // Global.instance creates the object named "y".
        Assert.Same(global.gameObject, GameObject.Find("y"));
        Engine.Step();
        Assert.Equal("BeachGameWhite", Engine.Scene);
        Assert.True(global);
        // The same object survives the scene change.
        Assert.Same(global.gameObject, GameObject.Find("y"));
    }
}
