/*
 * Exercises RegModule's static registration API. InitReg takes a product and an encrypt type and
 * returns zero on success, after which SerialNum, GetRegFlag, GetRegPassword and SetRegFlag work
 * on the state it set up. Tests that need an unregistered start delete registry.txt from the
 * working directory first, because a registration set earlier would otherwise be read back by the
 * next InitReg.
 */
using System.IO;
using RegLibrary;
using Xunit;

public class RegModuleTests
{
    /// <summary>
    /// Non-null callback passed to the DOG init; the REGCODE tests pass null instead.
    /// </summary>
    static int Callback() { return 0; }

    [Fact]
    public void DogWithoutDongleFailsAndIsNotRegistered()
    {
        Assert.NotEqual(0, RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.DOG, Callback, false));
        Assert.False(RegModule.GetRegFlag());
    }

    [Fact]
    public void RegcodeOnANewMachineHasASteadySerialAndNoRegistration()
    {
        File.Delete("registry.txt");
        Assert.Equal(0, RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.REGCODE, null, false));
        string serial = RegModule.SerialNum;
        Assert.False(string.IsNullOrEmpty(serial));
        // A second init on the same machine must produce the same serial, so the serial cannot be
        // random per call.
        Assert.Equal(0, RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.REGCODE, null, false));
        Assert.Equal(serial, RegModule.SerialNum);
        Assert.False(RegModule.GetRegFlag());
    }

    [Fact]
    public void RegPasswordHas16CharactersAndFollowsTheSerial()
    {
        RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.REGCODE, null, false);
        // The code depends only on the serial string: the same input gives the same code and a
        // different serial gives a different one.
        string code = RegModule.GetRegPassword("SERIAL-A");
        Assert.Equal(16, code.Length);
        Assert.Equal(code, RegModule.GetRegPassword("SERIAL-A"));
        Assert.NotEqual(code, RegModule.GetRegPassword("SERIAL-B"));
    }

    [Fact]
    public void StoredRegistrationIsReadBackByTheNextInit()
    {
        File.Delete("registry.txt");
        RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.REGCODE, null, false);
        RegModule.SetRegFlag();
        Assert.Equal(0, RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.REGCODE, null, false));
        Assert.True(RegModule.GetRegFlag());
        // Another product has no registration of its own.
        RegModule.InitReg(eProductType.SIGN, eEncryptType.REGCODE, null, false);
        Assert.False(RegModule.GetRegFlag());
        // Removes the stored registration so later tests start unregistered.
        File.Delete("registry.txt");
    }

    [Fact]
    public void OtherEncryptTypesFail()
    {
        Assert.NotEqual(0, RegModule.InitReg(eProductType.PRODUCT_MJ, eEncryptType.TVERSION, null, false));
    }
}
