/*
 * Opening scene: a splash, then a login UI; StartOpening plays the title and progress bar while
 * scene index 1 loads in the background with activation held. The scene switches once the
 * 3.1-second intro ends and the age note is closed, whichever comes last, with StartCo and
 * CloseNote each checking the other condition.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartScene : MonoBehaviour
{
    public Transform title;
    public Slider progressFill;
    public Image fillImg;
    private AsyncOperation asyncLoad;
    public Transform ageNoteDetial;
    public Transform splash_goodGame;
    public Transform loginUI;
    private bool isPreloadOver;

    private void Awake()
    {
        isPreloadOver = false;
        // Reads isInit only to touch the GameManager singleton; the value is discarded.
        _ = Singleton<GameManager>.Instance.isInit;
    }

    public void UponLoadInOpeningScene()
    {
        StopAllCoroutines();
        StartCoroutine(UponLoadInOpeningSceneCo());
    }

    private IEnumerator UponLoadInOpeningSceneCo()
    {
        ageNoteDetial.gameObject.SetActive_Check(false);
        loginUI.gameObject.SetActive(false);
        splash_goodGame.gameObject.SetActive_Check(true);
        yield return new WaitForSeconds(2f);
        splash_goodGame.gameObject.SetActive_Check(false);
        // The InitSDK callback hides the login UI again.
        MopubSDKManager.InitSDK(() => loginUI.gameObject.SetActive(false));
        loginUI.gameObject.SetActive(true);
    }

    public void StartOpening()
    {
        progressFill.value = fillImg.fillAmount = 0f;
        title.localScale = Vector3.zero;
        StartCoroutine(LoadScene());
    }

    private IEnumerator StartCo()
    {
        yield return new WaitForSeconds(0.1f);
        FunctionScript.PlaySAM(30);
        yield return new WaitForSeconds(0.2f);
        title.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.3f);
        progressFill.DOValue(1f, 2.5f).SetEase(Ease.InOutCubic);
        fillImg.DOFillAmount(1f, 2.5f).SetEase(Ease.InOutCubic);
        yield return new WaitForSeconds(2.5f);
        // The intro timeline is 0.1 + 0.2 + 0.3 + 2.5 = 3.1 seconds, long after LoadScene assigns
        // asyncLoad at 0.1 seconds.
        isPreloadOver = true;
        if (!ageNoteDetial.gameObject.activeSelf)
        {
            asyncLoad.allowSceneActivation = true;
        }
    }

    public void OnClickAgeNote()
    {
        ageNoteDetial.gameObject.SetActive_Check(true);
    }

    public void CloseNote()
    {
        ageNoteDetial.gameObject.SetActive_Check(false);
        if (isPreloadOver)
        {
            asyncLoad.allowSceneActivation = true;
        }
    }

    private IEnumerator LoadScene()
    {
        StartCoroutine(StartCo());
        yield return new WaitForSeconds(0.1f);
        asyncLoad = SceneManager.LoadSceneAsync(1);
        // With activation held, Unity does not finish the load, so isDone stays false and this
        // coroutine keeps waiting until activation is allowed.
        asyncLoad.allowSceneActivation = false;
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
