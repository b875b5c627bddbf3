/*
 * Initializes the MopubSdk on Awake, and when the login button is clicked, logs in with the
 * device. Success starts the game's initialization and hides this object; failure quits the
 * application.
 */
using MopubNS;
using UnityEngine;
using UnityEngine.UI;

public class MopLogin : MonoBehaviour
{
    private void Awake()
    {
        MopubSdk.getInstance().init(onSuccess: reslut =>
            {
            },
            onFail: result =>
            {
            });
    }

    public void OnClickLogin()
    {
        MopubSdk.getInstance().loginWithDevice(
            reslut =>
            {
                Singleton<GameManager>.Instance.StartInit();
                gameObject.SetActive(false);
            }, 
            result =>
            {
                Application.Quit();
            });
    }
}
