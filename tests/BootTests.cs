using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 3: first launch, later launch, prologue.</summary>
public class BootTests : GameTest
{
    [Fact]
    public void FirstLaunchChoosesLanguageWritesSystemSaveAndGoesToPrologue()
    {
        Boot();
        Assert.True(File.Exists(dataPath + "/initial.sti"));
        GameHost.Wait(130);
        GameHost.Press(KeyCode.DownArrow);
        GameHost.Press(KeyCode.Return);
        Assert.True(WaitFor(() => scene == SceneType.Prologue));
        Assert.True(File.Exists(dataPath + "/system.sav"));
        Assert.Equal(Option.Language.Japanese, GameDataCenter.language);
        AssertNoExceptions();
    }
}
