// Stand-in for the Mopub SDK (MopubNS): init, sign-in, real-name check and rewarded video, all succeeding locally.
using System;

namespace MopubNS
{
    public class InitSuccessResult { public string message = "init ok"; public override string ToString() => message; }

    public class LoginSuccessResult
    {
        public string userId;
        public string loginType;
        public override string ToString() => loginType + ":" + userId;
    }

    public class RealNameResult { public bool isAdult = true; public override string ToString() => "realname ok"; }

    public class MopubSDKError
    {
        public int code;
        public string message;
        public MopubSDKError(int code, string message) { this.code = code; this.message = message; }
        public override string ToString() => "MopubSDKError(" + code + "): " + message;
    }

    public class MopubAdInfo
    {
        public string networkType = "standin";
        public string adUnitId = "standin-reward";
        public string placementId;
    }

    public interface MopubRewardedVideoListener
    {
        void onRewardedVideoStarted(string gameEntry, MopubAdInfo adInfo);
        void onRewardedVideoPlaybackError(string gameEntry, int errorCode, string msg);
        void onRewardedVideoClicked(string gameEntry, MopubAdInfo adInfo);
        void onRewardedVideoClosed(string gameEntry, MopubAdInfo adInfo);
        void onRewardedVideoCompleted(string gameEntry, MopubAdInfo adInfo);
    }

    public class MopubSdk
    {
        // Test-only switch: when true, hasRewardedVideo answers false (the "no video loaded" path).
        public static bool TestNoRewardedVideo;

        private static MopubSdk instance;
        private bool initialized;
        private MopubRewardedVideoListener rewardListener;

        public static MopubSdk getInstance() => instance ??= new MopubSdk();

        // Test-only: forget the SDK instance (init state, listener) and clear the switch.
        public static void ResetForTests() { instance = null; TestNoRewardedVideo = false; }

        public void init(Action<InitSuccessResult> onSuccess, Action<MopubSDKError> onFail)
        {
            initialized = true;
            Later(() => onSuccess?.Invoke(new InitSuccessResult()));
        }

        public void loginWithVisitor(string extra, Action<LoginSuccessResult> onSuccess, Action<MopubSDKError> onFail)
            => Later(() => onSuccess?.Invoke(new LoginSuccessResult { userId = "visitor", loginType = "visitor" }));

        public void loginWithDevice(Action<LoginSuccessResult> onSuccess, Action<MopubSDKError> onFail)
            => Later(() => onSuccess?.Invoke(new LoginSuccessResult { userId = "device", loginType = "device" }));

        public void callRealNameUI(bool forceShow, Action<RealNameResult> onSuccess, Action<RealNameResult> onFailed, Action<MopubSDKError> onError)
            => Later(() => onSuccess?.Invoke(new RealNameResult()));

        public void logout(Action<string> onSuccess, Action<MopubSDKError> onFail) => Later(() => onSuccess?.Invoke("logout ok"));

        public void setRewardedVideoListener(MopubRewardedVideoListener listener) => rewardListener = listener;

        public bool hasRewardedVideo(string gameEntry) => initialized && !TestNoRewardedVideo;

        public void showRewardVideoAd(string gameEntry)
        {
            var listener = rewardListener;
            if (listener == null) return;
            if (!hasRewardedVideo(gameEntry)) { Later(() => listener.onRewardedVideoPlaybackError(gameEntry, -1, "no video loaded")); return; }
            var info = new MopubAdInfo { placementId = gameEntry };
            Later(() => listener.onRewardedVideoStarted(gameEntry, info));
            Later(() => Later(() => { listener.onRewardedVideoCompleted(gameEntry, info); listener.onRewardedVideoClosed(gameEntry, info); }));
        }

        // The SDK answers from its own side: each callback reaches the game on a later frame.
        private static void Later(Action callback)
        {
            Action once = null;
            once = () => { UnityEngine.EngineHost.Ticked -= once; callback(); };
            UnityEngine.EngineHost.Ticked += once;
        }
    }
}
