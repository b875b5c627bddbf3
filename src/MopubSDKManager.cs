/*
 * Drives startup through the Mopub SDK. InitSDK stores a finish callback and starts SDK init. On
 * success the player logs in as a visitor, then the real-name anti-addiction UI is shown, and only
 * when that check passes does GameManager start and the stored callback run. Any login or
 * verification failure quits the application.
 */
using MopubNS;
using UnityEngine;

public static class MopubSDKManager
{
    /// <summary>
    /// 是否初始化完成，避免启动后马上调用广告方法等api引起崩溃
    /// </summary>
    public static bool isInitialized = false;

    /// <summary>
    /// True only after OnSDKInitSuccees; isInitialized turns true on both success and failure, so
    /// callers must check both.
    /// </summary>
    public static bool isInitializeSuccess = false;

    /// <summary>
    /// Set by InitSDK and invoked once real-name verification succeeds; a second InitSDK call
    /// replaces it.
    /// </summary>
    private static System.Action finishACt;

    /// <summary>
    /// mopubsdk初始化
    /// </summary>
    /// <param name="finishAct"></param>
    public static void InitSDK(System.Action finishAct)
    {
        finishACt = finishAct;
        Debug.Log("开始初始化mopubsdk");
        // The SDK reports back through OnSDKInitSuccees or OnSDKInitFail.
        MopubSdk.getInstance().init(OnSDKInitSuccees, OnSDKInitFail);
    }

    private static void OnSDKInitSuccees(InitSuccessResult result)
    {
        isInitialized = true;
        isInitializeSuccess = true;
        Debug.Log("OnSDKInitSuccess");

        // Visitor login begins right after init succeeds; a failed login quits the app.
        MopubSdk.getInstance().loginWithVisitor(null, (LoginSuccessResult s) =>
        {
            Debug.Log("登录成功" + s);
            ShowRealNameUI();
        }, (MopubSDKError error) =>
        {
            Debug.Log("登录失败" + error);
            Application.Quit();
        });
    }

    private static void OnSDKInitFail(MopubSDKError error)
    {
        Debug.LogError("OnSDKInitFail : " + error);
        isInitializeSuccess = false;
        // isInitialized is set even on failure, while isInitializeSuccess stays false and the
        // stored finish callback is never invoked.
        isInitialized = true;
    }

    private static void ShowRealNameUI()
    {
        // Both flags are set before login starts, so on the path from OnSDKInitSuccees this guard
        // passes.
        if (!isInitialized || !isInitializeSuccess)
        {
            return;
        }

        MopubSdk.getInstance().callRealNameUI(false, s =>
        {
            Debug.Log("防沉迷认证成功");
            // Game init starts before the stored callback runs; the finishAct given to InitSDK
            // must not be null or this call throws.
            Singleton<GameManager>.Instance.StartInit();
            finishACt();
        }, failed =>
        {
            Debug.Log("防沉迷认证失败callRealNameUI failed");
            Application.Quit();
        }, error =>
        {
            Debug.Log("防沉迷认证失败" + JsonUtility.ToJson(error));
            Application.Quit();
        });
    }

    private static void Logout()
    {
        MopubSdk.getInstance().logout(LogoutSuccess, LogoutFail);
    }

    private static void LogoutSuccess(string result)
    {
        Debug.Log("Logout Success");
    }

    private static void LogoutFail(MopubSDKError result)
    {
        Debug.Log("Logout fail:" + result);
    }
}
