/*
 * Static extension helpers for a Unity game: they copy vectors and colours with some components
 * replaced, pick random values from ranges and collections, wrap strings in rich-text tags, and
 * format numbers compactly. They also drive DOTween fade, scale and colour effects on sprites, UI
 * images and texts, and move transforms along quadratic Bezier curves. Two static dictionaries
 * keyed by Image hold the last fade and scale tween, so a new fade or scale hint on the same Image
 * is dropped while the previous one is still active. The Bezier methods run their iterators
 * through Singleton<GameManager>.Instance.StartExternalCoroutine, so that instance must exist when
 * they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.Utilities;

public static class AllExtension
{
    #region Vector
    /// <summary>
    /// Each null argument keeps the origin's component, e.g. (1, 2).WithV2(y: 5) gives (1, 5).
    /// </summary>
    public static Vector2 WithV2(this Vector2 origin, float? x = null, float? y = null)
    {
        return new Vector2(x ?? origin.x, y ?? origin.y);
    }

    public static Vector3 WithV3(this Vector3 origin, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3(x ?? origin.x, y ?? origin.y, z ?? origin.z);
    }
    #endregion

    #region Color

    /// <summary>
    /// The Fade methods use this to replace only the alpha before tweening.
    /// </summary>
    public static Color WithCol(this Color origin, float? r = null, float? g = null, float? b = null, float? a = null)
    {
        return new Color(r ?? origin.r
            , g ?? origin.g
            , b ?? origin.b
            , a ?? origin.a);
    }
    /// <summary>
    /// Parsing follows Unity's HTML colour rules, so a hex code needs its leading '#'. The success
    /// flag is not returned, so a caller sees only the colour.
    /// </summary>
    public static Color HexToColor(this string hexCode)
    {
        ColorUtility.TryParseHtmlString(hexCode, out var result);
        return result;
    }

    #endregion

    #region Array

    /// <summary>
    /// origin[0] is the minimum and origin[1] the maximum, and at least two elements are needed.
    /// Unity's int Range excludes its upper bound, so the +1 makes the maximum reachable: {2, 5}
    /// yields 2 to 5.
    /// </summary>
    public static int GetNumberFromRange(this int[] origin)
    {

        return UnityEngine.Random.Range(origin[0], origin[1] + 1);
    }
    /// <summary>
    /// Unity's float Range already includes both ends, so no adjustment is made here.
    /// </summary>
    public static float GetNumberFromRange(this float[] origin)
    {
        return UnityEngine.Random.Range(origin[0], origin[1]);
    }

    #endregion

    #region String

    /// <summary>
    /// This will check if value is null or empty.
    /// </summary>
    public static bool IsNullOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// Produces Unity rich text, e.g. "Hi".WrapSizeDeco(20) gives "&lt;size=20&gt;Hi&lt;/size&gt;".
    /// </summary>
    public static string WrapSizeDeco(this string origin, int size)
    {
        return $"<size={size}>" + origin + "</size>";
    }

    /// <summary>
    /// hexCol is passed without '#', since the tag adds it, e.g. "ff0000".
    /// </summary>
    public static string WrapColorDeco(this string origin, string hexCol)
    {
        return "<color=#" + hexCol + ">" + origin + "</color>";
    }

    /// <summary>
    /// Each float is turned into text by default string conversion, so decimals follow the current
    /// culture.
    /// </summary>
    public static string[] WrapColorDeco(this float[] origin, string hexCol)
    {
        var arr = new string[origin.Length];
        for (int i = 0; i < origin.Length; i++)
        {
            arr[i] = "<color=#" + hexCol + ">" + origin[i] + "</color>";
        }
        return arr;
    }
    #endregion

    #region List Array Dictionary
    /// <summary>
    /// The index runs from 0 to Count - 1. On an empty list Range returns 0, and indexing then
    /// throws.
    /// </summary>
    public static T GetRandom<T>(this List<T> origin)
    {
        var randomIndex = UnityEngine.Random.Range(0, origin.Count);
        return origin[randomIndex];
    }

    public static T GetRandom<T>(this T[] origin)
    {
        var randomIndex = UnityEngine.Random.Range(0, origin.Length);
        return origin[randomIndex];
    }
    /// <summary>
    /// Draws without replacement: each pick is removed from a working copy, so no position is
    /// chosen twice. If count exceeds the list size, the method logs a red message and returns the
    /// caller's own list unshuffled. A count equal to the size returns every item in random order,
    /// and zero or less returns an empty list.
    /// </summary>
    public static List<T> GetSeveralRandom<T>(this List<T> origin, int count)
    {
        // The copy lets picks be removed without touching the caller's list.
        List<T> tempList = new List<T>(origin);
        var result = new List<T>();
        if (count > origin.Count)
        {
            Debug.Log("<color=red>超出范围</color>");
            return origin;
        }
        for (int i = 0; i < count; i++)
        {
            var randomIndex = UnityEngine.Random.Range(0, tempList.Count);
            result.Add(tempList[randomIndex]);
            tempList.RemoveAt(randomIndex);
        }
        return result;
    }
    public static KeyValuePair<T1, T2> GetRandomFromDic<T1, T2>(this Dictionary<T1, T2> origin)
    {
        // A full list of the pairs is built on every call, then one is picked with GetRandom.
        return origin.ToList().GetRandom();
    }
    #endregion

    #region Visual

    /// <summary>
    /// The alpha snaps to startAlpha first, so the tween always starts there. There is no guard, so
    /// overlapping calls on one renderer both run.
    /// </summary>
    public static void Fade(this SpriteRenderer origin, float startAlpha, float endAlpha, float duration = 0.5f, Action completeAct = null)
    {
        origin.color = origin.color.WithCol(a: startAlpha);
        origin.DOFade(endAlpha, duration).OnComplete(() => completeAct?.Invoke());
    }

    #endregion

    

    #region Main Mechanism

    public static string ToSci(this int origin)
    {
        // Exactly 1,000,000 prints "1.00M", 2,500,000 prints "2.50M", 150,000,000 prints "150M".
        var temp = origin / 1e6f;
        if (temp >= 1)
        {
            // Values from 1M up are cut to whole millions, e.g. 150,900,000 shows as "150M".
            if (temp >= 100)
            {
                return String.Format("{0}M", (int)temp);
            }
            else
            {
                return String.Format("{0:F2}M", temp);
            }

        }
        temp = origin / 1e3f;
        // The test is strictly greater than 1, so exactly 1,000 prints "1000" while 1,001 prints
        // "1.00K". 999,999 gives 999.999, which is truncated to "999K". Negative inputs always
        // fall through to plain digits.
        if (temp > 1)
        {
            if (temp >= 100)
            {
                return String.Format("{0}K", (int)temp);
            }
            else
            {
                return String.Format("{0:F2}K", temp);
            }

        }
        return origin.ToString();
    }

    public static string[] ToStringArray(this int[] origin)
    {
        var temp = new string[origin.Length];
        for (int i = 0; i < origin.Length; i++)
        {
            temp[i] = origin[i].ToString();
        }
        return temp;
    }
    public static string[] ToStringArray(this float[] origin)
    {
        var temp = new string[origin.Length];
        for (int i = 0; i < origin.Length; i++)
        {
            temp[i] = origin[i].ToString();
        }
        return temp;
    }
    /// <summary>
    /// 寻找对应键值对 有则更改 没则添加
    /// </summary>
    public static void SetElement<T1, T2>(this Dictionary<T1, T2> origin, T1 key, T2 value)
    {
        if (origin.ContainsKey(key))
        {
            origin[key] = value;
        }
        else
        {
            origin.Add(key, value);
        }
    }
    public static void SetActive_Check(this GameObject origin, bool isActive)
    {
        // Compares with activeSelf, the object's own flag, not its active state in the hierarchy.
        if (isActive != origin.activeSelf)
        {
            origin.SetActive(isActive);
        }
    }

    #endregion

    public static string ToPercentage(this float origin)
    {
        // Scales by 100 and rounds to a whole number, e.g. 0.456 becomes "46%".
        return Mathf.RoundToInt(origin * 100) + "%";
    }

    public static void ColorTune(this Text text, Color tunedCol, float duration = 0.5f, Action completeAct = null)
    {
        // A tune still running is completed first, so its tint is not taken as the colour to
        // return to.
        text.DOKill(true);
        // The text snaps to tunedCol and eases back to the colour it had. InCubic keeps the tint
        // for most of the duration.
        var origin = text.color;
        text.color = tunedCol;
        text.DOColor(origin, duration).SetEase(Ease.InCubic)
            .OnComplete(() => completeAct?.Invoke());
    }
    /// <summary>
    /// Holds the latest fade tween per Image. IsActive turns false once the tween completes or is
    /// killed, which reopens the guard.
    /// </summary>
    private static Dictionary<Image, Tween> imgFadeTween = new Dictionary<Image, Tween>();
    public static void Fade(this Image image, float startAlpha, float endAlpha, float duration = 0.5f, Action completeAct = null)
    {
        // While a fade is active, a new call is dropped entirely and its completeAct never runs.
        if (imgFadeTween.ContainsKey(image) && imgFadeTween[image].IsActive())
        {
            return;
        }
        image.color = image.color.WithCol(a: startAlpha);
        imgFadeTween[image] = image.DOFade(endAlpha, duration).OnComplete
        (() => completeAct?.Invoke());
        
        
    }
    public static void Fade(this Text text, float startAlpha, float endAlpha, float duration = 0.5f, Action completeAct = null)
    {
        text.color = text.color.WithCol(a: startAlpha);
        text.DOFade(endAlpha, duration).OnComplete
            (() => completeAct?.Invoke());
    }
    public static void Fade(this CanvasGroup origin, float startAlpha, float endAlpha
        , float duration = 0.5f, Action completeAct = null)
    {
        // Alpha is set on the group, so it fades every child graphic together.
        origin.alpha = startAlpha;
        origin.DOFade(endAlpha, duration).OnComplete
            (() => completeAct?.Invoke());
    }
    
    private static float buffHintDuration = 0.8f;
    private static Vector2 Vector2One = Vector2.one;


    /// <summary>
    /// BuffHint and BuffPunchHint share this map, so either effect blocks the other on the same
    /// Image.
    /// </summary>
    private static Dictionary<Image, Tween> imgScaleTween = new Dictionary<Image, Tween>();
    public static void BuffHint(this Image origin, Vector2 originalScale, Action completeAct = null)
    {
        // 动画正在播放 结束前不能播放该动画
        if (imgScaleTween.ContainsKey(origin) && imgScaleTween[origin].IsActive())
        {
            return;
        }
        
        // Scale grows to 1.5 times its current value and then eases to originalScale. The alpha
        // fade goes through the Image Fade guard, so it may be skipped while the scale still
        // animates.
        origin.transform.localScale *= 1.5f; 
        origin.Fade(0.2f,1,buffHintDuration);
        imgScaleTween[origin] = origin.transform.DOScale(originalScale, buffHintDuration)
            .SetEase(Ease.OutCubic)
            .OnComplete(() => completeAct?.Invoke());
    }
    
    public static void BuffPunchHint(this Image origin,Vector2 originalScale, Action completeAct = null)
    {
        if (imgScaleTween.ContainsKey(origin) && imgScaleTween[origin].IsActive())
        {
            return;
        }
        // Punches by 0.25 on each axis over 0.5 seconds. When it ends the scale is reset to
        // originalScale before completeAct runs.
        imgScaleTween[origin] = origin.transform.DOPunchScale(Vector3.one * 0.25f, duration: 0.5f).OnComplete
            (() =>
            {
                origin.transform.localScale = originalScale;
                completeAct?.Invoke();
            });
        
    }
    
    
    public static void BuffHint(this Text origin, Action completeAct = null, bool isOriginalSizeOne = true)
    {
        // When isOriginalSizeOne is false, the scale is read before the 1.8x enlargement and
        // becomes the target to return to. There is no active-tween guard on Text.
        Vector2 ori = isOriginalSizeOne ? Vector3.one : origin.transform.localScale;
        origin.transform.localScale *= 1.8f;
        origin.Fade(0.2f, 1, buffHintDuration);
        origin.transform.DOScale(ori, buffHintDuration)
            .SetEase(Ease.OutCubic)
            .OnComplete(() => completeAct?.Invoke());
    }

    /// <summary>
    /// Null and inactive tweens are ignored. isComplete true jumps the tween to its end state
    /// before killing it.
    /// </summary>
    public static void KillTween(this Tween origin, bool isComplete = false)
    {
        if (origin != null && origin.IsActive())
        {
            origin.Kill(isComplete);
        }
    }

    public static void ClosingBuffHint(this SpriteRenderer origin, float originScale = 1, Action completeAct = null)
    {
        // Stops the transform's tweens without completing them and resets the scale. The sprite's
        // colour tween is not touched.
        origin.transform.DOKill();
        origin.transform.localScale = Vector2.one * originScale;
        origin.Fade(1, 0, buffHintDuration);
        // Fades out while growing to three times the base, e.g. originScale 2 goes from 2 to 6.
        origin.transform.DOScale(3 * originScale * Vector2.one, buffHintDuration)
            .SetEase(Ease.OutCubic)
            .OnComplete(() => completeAct?.Invoke());
    }

    public static void ChangingdividedText(this Text origin, int currentVal, int targetVal, int maxVal, float duration
        , bool isNeedColChange = true,Action completeAct = null)
    {
        // Green when the value rises, red when it falls or stays the same.
        var colInfo = currentVal < targetVal ? Color.green : Color.red;
        var tmpFloat = (float)currentVal;
        if (isNeedColChange)
        {
            origin.ColorTune(colInfo, duration);
        }
        // Counts a float from currentVal to targetVal and shows the whole part over maxVal each
        // update, e.g. 3 to 7 with max 10 shows "3/10" through "7/10".
        DOTween.To(() => tmpFloat, x => tmpFloat = x, targetVal, duration)
            .OnUpdate(() => origin.text = (int)tmpFloat + "/" + maxVal)
            .OnComplete(()=>completeAct?.Invoke());
    }
    /// <summary>
    /// Unlike the Color overload, alpha comes first here, and the Text's colour is set in place.
    /// </summary>
    public static void WithCol(this Text origin, float? a = null, float? r = null, float? g = null, float? b = null)
    {
        var temp = origin.color;
        temp = new Color(r ?? temp.r
            , g ?? temp.g
            , b ?? temp.b
            , a ?? temp.a);
        origin.color = temp;
    }
    public static void WithCol(this Image origin, float? a = null, float? r = null, float? g = null, float? b = null)
    {
        var temp = origin.color;
        temp = new Color(r ?? temp.r
            , g ?? temp.g
            , b ?? temp.b
            , a ?? temp.a);
        origin.color = temp;
    }

    #region Bezier

    public static void TransformMoveByBezier(this Transform target, Vector3 startPoint, float offsetStrength,
        Vector3 endPoint,
        float moveTime, bool isAlignTodir, Action endAction)
    {
        // The iterator runs on GameManager, so the movement's lifetime is tied to that object's
        // coroutines.
        Singleton<GameManager>.Instance.StartExternalCoroutine
            (TransformMoveByBezier_IE(target, startPoint, offsetStrength, endPoint, moveTime, isAlignTodir, endAction));
        
    }

    public static void TransformMoveByBezier(this Transform target, Vector3 startPoint, float offsetStrength,
        Transform endTrans, float moveTime, bool isAlignTodir, Action endAction,Vector3 offset)
    {
        Singleton<GameManager>.Instance.StartExternalCoroutine
            (TransformMoveByBezier_IE(target, startPoint, offsetStrength, endTrans, moveTime, isAlignTodir,
                endAction,offset));
    }

    private static IEnumerator TransformMoveByBezier_IE(Transform target, Vector3 startPoint, float offsetStrength,
        Vector3 endPoint,
        float moveTime, bool isAlignTodir, Action endAction)
    {
        float currentTime = 0;
        var dir = (Vector2)(endPoint - startPoint);
        // (dy, -dx) turns the travel direction 90 degrees clockwise and keeps its length. The bend
        // therefore scales with distance: start (0,0), end (4,0) and offsetStrength 0.5 put the
        // control point at (2,-2). A negative strength bends the other way.
        var perpendicular = new Vector3(dir.y, -dir.x, 0);
        Vector2 middlePoint = (startPoint + endPoint) / 2f + perpendicular * offsetStrength;
        // Time steps by frame, so the last sample is usually just short of amount 1; the target is
        // put on endPoint once the loop ends.
        while (currentTime <= moveTime)
        {
            var amount = currentTime / moveTime;
            target.transform.position = Bezier.GetV3Point(startPoint, middlePoint, endPoint, amount);
            var trangent = Bezier.BezierTrangent(startPoint, middlePoint, endPoint, amount);
            if (isAlignTodir)
            {
                // 57.29578 converts radians to degrees. The ±90 term makes the object's local up
                // axis follow the tangent on either side of the y axis.
                target.rotation = Quaternion.Euler(0, 0,
                    57.29578f * Mathf.Atan(trangent.y / trangent.x) +
                    (trangent.x >= 0 ? -90 : 90));
            }

            // Uses scaled frame time, so a time scale of 0 stalls the movement.
            currentTime += Time.deltaTime;
            yield return null;
        }

        target.transform.position = endPoint;
        endAction?.Invoke();
    }

    /// <summary>
    /// 轨迹移动 会实时更新终点
    /// </summary>
    private static IEnumerator TransformMoveByBezier_IE(Transform target, Vector3 startPoint, float offsetStrength,
        Transform endTrans,
        float moveTime, bool isAlignTodir, Action endAction,Vector3 offset)
    {
        float currentTime = 0;

        while (currentTime <= moveTime)
        {
            // The target's live position is read every frame, so the curve reshapes as it moves.
            var tempEndPoint = endTrans.position + offset;
            var dir = (Vector2)(tempEndPoint - startPoint);
            var perpendicular = new Vector3(dir.y, -dir.x, 0);
            // The midpoint, like the end point, includes the offset.
            Vector2 middlePoint = (startPoint + tempEndPoint) / 2f + perpendicular * offsetStrength;
            var amount = currentTime / moveTime;
            target.transform.position = Bezier.GetV3Point(startPoint, middlePoint, tempEndPoint, amount);
            var trangent = Bezier.BezierTrangent(startPoint, middlePoint, tempEndPoint, amount);
            if (isAlignTodir)
            {
                target.rotation = Quaternion.Euler(0, 0,
                    57.29578f * Mathf.Atan(trangent.y / trangent.x) +
                    (trangent.x >= 0 ? -90 : 90));
            }

            currentTime += Time.deltaTime;
            yield return null;
        }

        // Snaps to the target's current position, not the one sampled in the last frame.
        target.transform.position = endTrans.position + offset;
        endAction?.Invoke();
    }

    #endregion
}
