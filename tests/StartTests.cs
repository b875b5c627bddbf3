/*
 * Runs the opening scene in two ways: through Program.Start, which returns 0, and by loading scene
 * 0 directly. Either way the run ends with a quit request before GameManager finishes init; on the
 * direct path this happens only after device login is clicked.
 */
using MopubNS;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void OpeningSceneLogsInAndIsRefusedBySignatureCheck()
    {
        EngineHost.Reset();
        MopubSdk.ResetForTests();
        Assert.Equal(0, Program.Start());
        Assert.True(EngineHost.QuitRequested);
        Assert.False(GameManager.Instance.isInit);
        Assert.True(MopubSDKManager.isInitializeSuccess);
        Assert.False(Object.FindObjectOfType<StartScene>().loginUI.gameObject.activeSelf);
    }

    [Fact]
    public void DeviceLoginStartsTheGameWhichIsRefused()
    {
        EngineHost.Reset();
        MopubSdk.ResetForTests();
        // Registers Program.BuildOpeningScene as scene 0, so LoadScene(0) builds it without going
        // through Program.Start.
        EngineHost.SetSceneBuilder(0, Program.BuildOpeningScene);
        SceneManager.LoadScene(0);
        var login = Object.FindObjectOfType<StartScene>().loginUI;
        Assert.True(EngineHost.RunUntil(() => login.gameObject.activeSelf, 5f));
        Assert.False(EngineHost.QuitRequested);
        login.GetComponent<MopLogin>().OnClickLogin();
        EngineHost.Step();
        Assert.True(EngineHost.QuitRequested);
        Assert.False(GameManager.Instance.isInit);
        Assert.False(login.gameObject.activeSelf);
    }
}
