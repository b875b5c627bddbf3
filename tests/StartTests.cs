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
        MopLogin login = null;
        EngineHost.SetSceneBuilder(1, () =>
        {
            login = new GameObject("Login").AddComponent<MopLogin>();
        });
        SceneManager.LoadScene(1);
        Assert.False(EngineHost.QuitRequested);
        login.OnClickLogin();
        EngineHost.Step(2);
        Assert.True(EngineHost.QuitRequested);
        Assert.False(GameManager.Instance.isInit);
        Assert.False(login.gameObject.activeSelf);
    }
}
