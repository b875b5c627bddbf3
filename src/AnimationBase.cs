/*
 * Provides shared UI animation helpers and a pooled typewriter text effect, all run as coroutines
 * or DOTween tweens hosted on one singleton MonoBehaviour. Each public animation method either
 * applies the end state at once or starts a coroutine through StartExternalCoroutine, and the
 * animation and typing entry points take an optional callback run when the last step or tween
 * ends. The honeycomb, slide and list routines share only the lazily cached CanvasScaler, whose
 * transform scale turns canvas units into world movement. Typing keeps parallel per-slot arrays
 * that TypingInit must allocate, as Awake does, before TypeString, StopTyping,
 * InstanceFinishTyping or IsFinishedTyping are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Anim and typing Base
/// </summary>
public class AnimationBase : Singleton<AnimationBase>
{
    /// <summary>
    /// Calls the base Awake first, then allocates the typing pool so the slot arrays exist before
    /// any TypeString call can index them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        TypingInit();
    }

    //flicker

    #region Flicker

    public void ObjectFlicker(Image[] images, bool isShow = true, Action action = null)
    {
        StartExternalCoroutine(ObjectFlicker_IE(images, isShow, action));
    }

    /// <summary>
    /// Toggles every image's enabled flag ten times, 0.02 seconds apart, about 0.2 seconds in all.
    /// The first pass hides them because isOn starts true, and with an even count the last pass
    /// shows them again; the loop after the toggling then forces the state given by isShow, so an
    /// image hidden beforehand ends shown when isShow is true.
    /// </summary>
    IEnumerator ObjectFlicker_IE(Image[] images, bool isShow = true, Action action = null)
    {
        var frequency = 10;
        var counter = 0;
        bool isOn = true;

        while (counter < frequency)
        {
            for (var i = 0; i < images.Length; i++)
            {
                if (isOn)
                {
                    images[i].enabled = false;
                }
                else
                {
                    images[i].enabled = true;
                }
            }

            counter++;
            isOn = !isOn;

            yield return new WaitForSeconds(0.02f);
        }

        for (int j = 0; j < images.Length; j++)
        {
            images[j].enabled = isShow;
        }

        // The callback runs only after the final state is applied, inside the coroutine's last
        // step.
        if (action is not null)
        {
            action();
        }
    }

    public void ObjectFlicker(Text[] texts, bool isShow = true, Action action = null)
    {
        StartExternalCoroutine(ObjectFlicker_IE(texts, isShow, action));
    }

    /// <summary>
    /// Same sequence as the Image overload, with the branch folded into enabled = !isOn: ten
    /// toggles 0.02 seconds apart, then every text set to isShow and the callback run.
    /// </summary>
    IEnumerator ObjectFlicker_IE(Text[] texts, bool isShow = true, Action action = null)
    {
        var frequency = 10;
        var counter = 0;
        bool isOn = true;

        while (counter < frequency)
        {
            for (var i = 0; i < texts.Length; i++)
            {
                texts[i].enabled = !isOn;
            }

            counter++;
            isOn = !isOn;

            yield return new WaitForSeconds(0.02f);
        }

        for (int j = 0; j < texts.Length; j++)
        {
            texts[j].enabled = isShow;
        }

        if (action is not null)
        {
            action();
        }
    }

    public void ObjectFlicker(GameObject[] gos, bool isShow = true, Action action = null)
    {
        // Hosting the coroutine on this component matters here: deactivating a GameObject stops
        // coroutines running on it, so the toggling would end after its first pass if it lived on
        // one of the flickering objects.
        StartExternalCoroutine(ObjectFlicker_IE(gos, isShow, action));
    }

    IEnumerator ObjectFlicker_IE(GameObject[] gos, bool isShow = true, Action action = null)
    {
        // Seven toggles 0.01 seconds apart, about 0.07 seconds. With an odd count the last pass
        // leaves the objects inactive (pass 0 hides, 1 shows, ..., 6 hides), so the loop after the
        // toggling is what restores them when isShow is true.
        var frequency = 7;
        var counter = 0;
        bool isOn = true;

        while (counter < frequency)
        {
            for (var i = 0; i < gos.Length; i++)
            {
                gos[i].SetActive(!isOn);
            }

            counter++;
            isOn = !isOn;

            yield return new WaitForSeconds(0.01f);
        }

        for (int j = 0; j < gos.Length; j++)
        {
            gos[j].SetActive(isShow);
        }

        if (action is not null)
        {
            action();
        }
    }

    #endregion

    //expand

    #region HoneyComb

    public void HoneyCombShapeExpandAnim(Transform core, List<Transform> outsideShapes, float durationPerExpand,
        float durationBetween, float scaleTune, bool isSharpEdgeUp, float spacing, Action action = null,
        bool isChildShining = false, bool isNeedAnim = true)
    {
        // Approximates the square root of three, used both for the hexagon's inner radius and for
        // the 60-degree neighbour offsets.
        float sqrt3 = 1.73205f;
        float edgeUnit = 0;
        int branchProbe = 0;
        // The scaler is looked up once and cached in the shared field; later calls from any method
        // reuse it, even when given objects under another canvas.
        if (canvasScaler == null)
        {
            canvasScaler = core.GetComponentInParent<CanvasScaler>();
        }

        // The canvas transform's scale turns canvas-unit offsets into world units, since the
        // targets are set as world positions.
        var nowScale = canvasScaler.transform.localScale;
        if (isSharpEdgeUp)
        {
            // With a sharp corner up, the hexagon's height spans corner to corner, so half of it
            // is the corner radius; otherwise the width spans it.
            edgeUnit = core.GetComponent<RectTransform>().sizeDelta.y / 2f;
        }
        else
        {
            edgeUnit = core.GetComponent<RectTransform>().sizeDelta.x / 2f;
        }

        // Inner radius = corner radius × √3 / 2, the distance from centre to a flat edge. Example:
        // a sharp-up core of height 100 gives 50, then 50 / 2 × 1.73205 ≈ 43.30, so touching
        // neighbours sit 86.60 apart before spacing is added.
        edgeUnit = edgeUnit / 2f * sqrt3;

        // Only one to six outer shapes get positions; zero or more than six just logs, the
        // positioning branch below is skipped, no movement happens and the callback is not run.
        if (outsideShapes.Count > 0 && outsideShapes.Count <= 6)
        {
            branchProbe = 1;
        }
        else
        {
            Debug.Log("HoneyCombShapeExpandAnim function has not built for so many honeycombs");
        }

        // Every outer shape is stacked on the core at unit scale, whatever the count, so each
        // expansion starts from the centre; ExpandCo later reads this unit scale as the scale to
        // grow back to. The cast requires each to be a RectTransform.
        foreach (var shape in outsideShapes)
        {
            RectTransform rt = (RectTransform)shape;
            rt.transform.position = core.transform.position;
            rt.transform.localScale = Vector3.one;
        }

        if (branchProbe == 1)
        {
            Vector2[] basedPos;
            if (isSharpEdgeUp)
            {
                // Neighbour centres for a sharp-up core lie at 60, 0, -60, -120, 180 and 120
                // degrees, each at distance d = 2 × inner radius + spacing: upper-right, right,
                // lower-right, lower-left, left, upper-left. With d = 96.60 (inner radius 43.30,
                // spacing 10) the first is (48.30, 83.66). Shape i takes slot i, so fewer than six
                // shapes fill this order from the start.
                basedPos = new Vector2[]
                {
                    new Vector2((edgeUnit * 2 + spacing) / 2f, (edgeUnit * 2 + spacing) / 2f * sqrt3),
                    new Vector2(edgeUnit * 2 + spacing, 0),
                    new Vector2((edgeUnit * 2 + spacing) / 2f, -(edgeUnit * 2 + spacing) / 2f * sqrt3),
                    new Vector2(-(edgeUnit * 2 + spacing) / 2f, -(edgeUnit * 2 + spacing) / 2f * sqrt3),
                    new Vector2(-(edgeUnit * 2 + spacing), 0),
                    new Vector2(-(edgeUnit * 2 + spacing) / 2f, (edgeUnit * 2 + spacing) / 2f * sqrt3),
                };
            }
            else
            {
                // For a flat-top core the neighbours lie at 90, 30, -30, -90, -150 and 150
                // degrees: top, upper-right, lower-right, bottom, lower-left, upper-left, again at
                // distance 2 × inner radius + spacing.
                basedPos = new Vector2[]
                {
                    new Vector2(0, edgeUnit * 2 + spacing),
                    new Vector2((edgeUnit * 2 + spacing) / 2f * sqrt3, (edgeUnit * 2 + spacing) / 2f),
                    new Vector2((edgeUnit * 2 + spacing) / 2f * sqrt3, -(edgeUnit * 2 + spacing) / 2f),
                    new Vector2(0, -(edgeUnit * 2 + spacing)),
                    new Vector2(-(edgeUnit * 2 + spacing) / 2f * sqrt3, -(edgeUnit * 2 + spacing) / 2f),
                    new Vector2(-(edgeUnit * 2 + spacing) / 2f * sqrt3, (edgeUnit * 2 + spacing) / 2f),
                };
            }


            // scaleTune multiplies the whole offset, spacing included, before the canvas scale is
            // applied.
            for (var i = 0; i < basedPos.Length; i++)
            {
                basedPos[i] = basedPos[i] * scaleTune;
            }

            // Converts each offset to a world position using the canvas scale and the core's world
            // position; as Vector2 values they carry no z, which becomes 0 when assigned to or
            // tweened into a position.
            for (var i = 0; i < basedPos.Length; i++)
            {
                basedPos[i] = new Vector2(basedPos[i].x * nowScale.x + core.position.x,
                    basedPos[i].y * nowScale.y + core.position.y);
            }

            // The animated path hands the callback to ExpandCo; the instant path below places the
            // shapes and calls it straight away, leaving them at the unit scale set above.
            if (isNeedAnim)
            {
                StartExternalCoroutine(ExpandCo(basedPos, outsideShapes, durationPerExpand, durationBetween, action,
                    isChildShining));
            }
            else
            {
                for (int i = 0; i < outsideShapes.Count; i++)
                {
                    outsideShapes[i].transform.position = basedPos[i];
                }

                action?.Invoke();
            }
        }
    }

    /// <summary>
    /// Launches one shape every durationBetween seconds: each moves to its slot over
    /// durationPerExpand with OutCubic while growing from zero to its current scale with OutBack.
    /// The callback is attached to the last shape's move, so it fires about (count − 1) ×
    /// durationBetween + durationPerExpand after start, e.g. 5 × 0.1 + 0.3 = 0.8 s for six shapes.
    /// </summary>
    IEnumerator ExpandCo(Vector2[] targetPos, List<Transform> outsideShapes, float durationPerExpand,
        float durationBetween, Action action, bool isChildShining = false)
    {
        int i = 0;
        while (i < outsideShapes.Count)
        {
            Image shinningimage = null;
            // Optional glow: child 0 of the shape must carry an Image; it is made transparent,
            // fades to white over the first third of durationBetween, and fades out over the
            // remaining two thirds below.
            if (isChildShining)
            {
                //assume child no.0 is image you want to hide
                shinningimage = outsideShapes[i].GetChild(0).GetComponent<Image>();
                shinningimage.color = new Color(1, 1, 1, 0);
                shinningimage.DOColor(Color.white, durationBetween / 3);
            }

            if (i == outsideShapes.Count - 1)
            {
                outsideShapes[i].DOMove(targetPos[i], durationPerExpand).SetEase(Ease.OutCubic).SetAutoKill(true)
                    .OnComplete(() =>
                    {
                        action?.Invoke();
                        return;
                    });
            }
            else
            {
                outsideShapes[i].DOMove(targetPos[i], durationPerExpand).SetEase(Ease.OutCubic).SetAutoKill(true);
            }

            // Captures the scale before zeroing it so the grow tween returns to it; after
            // HoneyCombShapeExpandAnim this is Vector3.one.
            Vector3 nowScale = outsideShapes[i].localScale;
            outsideShapes[i].localScale = Vector3.zero;
            outsideShapes[i].DOScale(nowScale, durationPerExpand).SetEase(Ease.OutBack).SetAutoKill(true);
            // Both branches wait durationBetween in total; the shining branch splits it into 1/3
            // and 2/3 so the fade-out starts once the fade-in has ended.
            if (isChildShining)
            {
                yield return new WaitForSeconds(durationBetween / 3);
                shinningimage.DOColor(new Color(1, 1, 1, 0), durationBetween * 2 / 3);
                yield return new WaitForSeconds(durationBetween * 2 / 3);
            }
            else
            {
                yield return new WaitForSeconds(durationBetween);
            }

            shinningimage = null;
            i++;
        }
    }

    #endregion

    #region HoneyCombFold

    /// <summary>
    /// With isNeedAnim false the shapes are snapped onto the core and the callback is not used;
    /// otherwise they fly back one by one.
    /// </summary>
    public void HoneyCombShapeFoldAnim(Transform core, List<Transform> outsideShapes, float durationPerExpand,
        float durationBetween, bool isNeedAnim = true, Action action = null)
    {
        if (!isNeedAnim)
        {
            foreach (var shape in outsideShapes)
            {
                shape.transform.position = core.position;
            }
        }
        else
        {
            StartExternalCoroutine(HoneyCombShapeFoldAnimCo(core, outsideShapes, durationPerExpand, durationBetween,
                action));
        }
    }

    /// <summary>
    /// Starts one move every durationBetween seconds. Each target is the core's position at the
    /// moment that shape's tween is created, so moving the core mid-fold only affects shapes not
    /// yet launched.
    /// </summary>
    IEnumerator HoneyCombShapeFoldAnimCo(Transform core, List<Transform> outsideShapes, float durationPerExpand,
        float durationBetween, Action action = null)
    {
        int i = 0;
        while (i < outsideShapes.Count)
        {
            // Only the last shape's move carries the callback, so it runs when that final tween
            // ends, about (count − 1) × durationBetween + durationPerExpand after start.
            if (i == outsideShapes.Count - 1)
            {
                if (action is not null)
                {
                    outsideShapes[i].DOMove(core.position, durationPerExpand).SetEase(Ease.OutCubic).SetAutoKill(true)
                        .OnComplete(() =>
                        {
                            action();
                            return;
                        });
                }
                else
                {
                    outsideShapes[i].DOMove(core.position, durationPerExpand).SetEase(Ease.OutCubic).SetAutoKill(true);
                }
            }
            else
            {
                outsideShapes[i].DOMove(core.position, durationPerExpand).SetEase(Ease.OutCubic).SetAutoKill(true);
            }

            yield return new WaitForSeconds(durationBetween);
            i++;
        }
    }

    #endregion

    #region Slide

    /// <summary>
    /// The screen edge the element slides toward or away from.
    /// </summary>
    public enum SlideType
    {
        Left,
        Right,
        Up,
        Down,
    }

    /// <summary>
    /// Moves a UI element in world space so it sits just beyond the chosen edge (isOut) or rests
    /// flush inside it; the other axis keeps its current world position. The math treats world
    /// positions as screen pixels, as on a screen-space overlay canvas, and scales the element's
    /// size by the canvas scale. The tween ignores Time.timeScale; InBackSlideMode true applies
    /// Ease.InQuint, false keeps DOTween's default ease.
    /// </summary>
    public void SlideInOrOut(SlideType slideType, bool isOut, Transform transform, float duration, Action action = null,
        bool InBackSlideMode = true)
    {
        float width = transform.GetComponent<RectTransform>().sizeDelta.x;
        float height = transform.GetComponent<RectTransform>().sizeDelta.y;

        Vector2 desPos = Vector2.zero;
        // Screen.width / 2 is integer division, so odd sizes round down; the centre is added back
        // after the edge offsets are taken from it, which leaves results measured from the
        // bottom-left pixel origin.
        Vector2 cameraPos = new Vector2(Screen.width / 2, Screen.height / 2);
        if (canvasScaler == null)
        {
            canvasScaler = transform.GetComponentInParent<CanvasScaler>();
        }

        Vector2 nowScale = canvasScaler.transform.localScale;
        switch (slideType)
        {
            case SlideType.Left:

                if (isOut)
                {
                    // Left out puts the centre half a scaled width beyond x = 0. Example:
                    // Screen.width 1920, width 400, canvas scale 0.5 give -960 - 100 + 960 = -100;
                    // sliding in gives +100, the left edge touching the screen edge.
                    desPos = new Vector2(-Screen.width / 2 - width / 2f * nowScale.x + cameraPos.x, transform.position.y);
                }
                else
                {
                    desPos = new Vector2(-Screen.width / 2 + width / 2f * nowScale.x + cameraPos.x, transform.position.y);
                }

                break;
            case SlideType.Right:
                if (isOut)
                {
                    // Right mirrors Left about the right edge: with the same numbers, 2020 out and
                    // 1820 in.
                    desPos = new Vector2(Screen.width / 2 + width / 2f * nowScale.x + cameraPos.x, transform.position.y);
                }
                else
                {
                    desPos = new Vector2(Screen.width / 2 - width / 2f * nowScale.x + cameraPos.x, transform.position.y);
                }

                break;
            case SlideType.Up:
                if (isOut)
                {
                    // Up and Down apply the same rule to the height and Screen.height, Down using
                    // y = 0 as its edge.
                    desPos = new Vector2(transform.position.x, Screen.height / 2 + height / 2f * nowScale.y + cameraPos.y);
                }
                else
                {
                    desPos = new Vector2(transform.position.x, Screen.height / 2 - height / 2f * nowScale.y + cameraPos.y);
                }

                break;
            case SlideType.Down:
                if (isOut)
                {
                    desPos = new Vector2(transform.position.x, -Screen.height / 2 - height / 2f * nowScale.y + cameraPos.y);
                }
                else
                {
                    desPos = new Vector2(transform.position.x, -Screen.height / 2 + height / 2f * nowScale.y + cameraPos.y);
                }

                break;
        }

        // The callback runs only from OnComplete, so a tween killed before it ends never calls it.
        if (action is not null)
        {
            if (InBackSlideMode)
            {
                transform.DOMove(desPos, duration).SetEase(Ease.InQuint).SetUpdate(true).SetAutoKill(true).OnComplete(
                    () => { action(); return; });
            }
            else
            {
                transform.DOMove(desPos, duration).SetUpdate(true).SetAutoKill(true).OnComplete(() => { action(); return; });
            }
        }
        else
        {
            if (InBackSlideMode)
            {
                transform.DOMove(desPos, duration).SetEase(Ease.InQuint).SetUpdate(true).SetAutoKill(true);
            }
            else
            {
                transform.DOMove(desPos, duration).SetUpdate(true).SetAutoKill(true);
            }
        }
    }
    
    /// <summary>
    /// Same slide computed in the parent's local space: edges come from the canvas RectTransform
    /// size, the layout in canvas units, with no scale factor, so the parent must share the canvas
    /// centre as its local origin. Example: canvas width 1080 and element width 300 give Left out
    /// -540 - 150 = -690 and Left in -390. This version uses Ease.InBack when InBackSlideMode is
    /// true.
    /// </summary>
    public void SlideInOrOut_CameraOverlay(SlideType slideType, bool isOut, Transform transform, float duration, Action action = null,
        bool InBackSlideMode = true)
    {
        float width = transform.GetComponent<RectTransform>().sizeDelta.x;
        float height = transform.GetComponent<RectTransform>().sizeDelta.y;

        Vector2 desPos = Vector2.zero;
        if (canvasScaler == null)
        {
            canvasScaler = transform.GetComponentInParent<CanvasScaler>();
        }

        Vector2 refScreenSize = canvasScaler.GetComponent<RectTransform>().sizeDelta;
        switch (slideType)
        {
            case SlideType.Left:

                if (isOut)
                {
                    desPos = new Vector2(-refScreenSize.x / 2 - width / 2f , transform.localPosition.y);
                }
                else
                {
                    desPos = new Vector2(-refScreenSize.x / 2 + width / 2f, transform.localPosition.y);
                }

                break;
            case SlideType.Right:
                if (isOut)
                {
                    desPos = new Vector2(refScreenSize.x / 2 + width / 2f, transform.localPosition.y);
                }
                else
                {
                    desPos = new Vector2(refScreenSize.x / 2 - width / 2f, transform.localPosition.y);
                }

                break;
            case SlideType.Up:
                if (isOut)
                {
                    desPos = new Vector2(transform.localPosition.x, refScreenSize.y / 2 + height / 2f);
                }
                else
                {
                    desPos = new Vector2(transform.localPosition.x, refScreenSize.y / 2 - height / 2f);
                }

                break;
            case SlideType.Down:
                if (isOut)
                {
                    desPos = new Vector2(transform.localPosition.x, -refScreenSize.y / 2 - height / 2f );
                }
                else
                {
                    desPos = new Vector2(transform.localPosition.x, -refScreenSize.y / 2 + height / 2f);
                }

                break;
        }

        if (action is not null)
        {
            if (InBackSlideMode)
            {
                transform.DOLocalMove(desPos, duration).SetEase(Ease.InBack).SetUpdate(true).SetAutoKill(true).OnComplete(
                    () => { action(); return; });
            }
            else
            {
                transform.DOLocalMove(desPos, duration).SetUpdate(true).SetAutoKill(true).OnComplete(() => { action(); return; });
            }
        }
        else
        {
            if (InBackSlideMode)
            {
                transform.DOLocalMove(desPos, duration).SetEase(Ease.InBack).SetUpdate(true).SetAutoKill(true);
            }
            else
            {
                transform.DOLocalMove(desPos, duration).SetUpdate(true).SetAutoKill(true);
            }
        }
    }
    #endregion

    //expand in list

    public void ListExpand(Transform core, List<Transform> expandLists, float duration, bool isNeedCore = true,
        Action action = null, float spacing = 0, bool isVertical = true)
    {
        // A null or empty list returns at once and the callback is never run. Items are hidden
        // first so none shows at a stale position before the coroutine places it.
        if (expandLists is null || expandLists.Count == 0)
        {
            return;
        }

        foreach (var item in expandLists)
        {
            item.gameObject.SetActive(false);
        }

        StartExternalCoroutine(ExpandlistCo(core, expandLists, duration, isNeedCore, action, spacing, isVertical));
    }

    /// <summary>
    /// Reveals items one after another as a chain below the core (vertical) or to its right
    /// (horizontal), each step lasting duration / count. Example: vertical, core height 100, items
    /// 60 high, spacing 10, scale 1 and core y 500 place item 0 at 500 - (50 + 30 + 10) = 410 and
    /// item 1 at 410 - (30 + 30 + 10) = 340.
    /// </summary>
    IEnumerator ExpandlistCo(Transform core, List<Transform> expandLists, float duration, bool isNeedCore = true,
        Action action = null, float spacing = 0, bool isVertical = true)
    {
        // With isNeedCore false the core size stays 0, but then the first item is not tweened at
        // all and stays on the core.
        float height_core = 0, width_core = 0;
        List<float> height_lists = new();
        List<float> width_lists = new();
        if (isVertical)
        {
            if (isNeedCore)
            {
                height_core = core.GetComponent<RectTransform>().sizeDelta.y;
            }
        }
        else
        {
            if (isNeedCore)
            {
                width_core = core.GetComponent<RectTransform>().sizeDelta.x;
            }
        }

        if (canvasScaler == null)
        {
            canvasScaler = core.GetComponentInParent<CanvasScaler>();
        }

        var nowScale = canvasScaler.transform.localScale;
        // Only the size along the chosen axis is recorded; the other list stays empty and is never
        // indexed.
        foreach (var item in expandLists)
        {
            if (isVertical)
            {
                height_lists.Add(item.GetComponent<RectTransform>().sizeDelta.y);
            }
            else
            {
                width_lists.Add(item.GetComponent<RectTransform>().sizeDelta.x);
            }

            // All items start stacked on the core's world position before any is shown.
            item.position = core.position;
        }

        int count = expandLists.Count;
        for (var i = 0; i < count; i++)
        {
            expandLists[i].gameObject.SetActive(true);
            // Every item but the last waits duration / count after starting its tween; the last
            // returns without waiting and carries the callback instead.
            if (i < count - 1)
            {
                if (i == 0)
                {
                    if (isNeedCore)
                    {
                        expandLists[i].transform.position = core.position;
                        if (isVertical)
                        {
                            expandLists[i].DOMoveY(
                                core.position.y - (height_core / 2 + height_lists[0] / 2 + spacing) * nowScale.y,
                                duration / count);
                        }
                        else
                        {
                            expandLists[i].DOMoveX(
                                core.position.x + (width_core / 2 + width_lists[0] / 2 + spacing) * nowScale.x,
                                duration / count);
                        }
                    }
                    else
                    {
                        expandLists[i].transform.position = core.position;
                    }
                }
                else
                {
                    // Each item starts from, and measures its target from, the previous item's
                    // current position; the wait below matches the previous tween's length, so
                    // that tween has reached its target when read here.
                    expandLists[i].transform.position = expandLists[i - 1].position;
                    if (isVertical)
                    {
                        expandLists[i].DOMoveY(
                            expandLists[i - 1].position.y - (height_lists[i - 1] / 2 + height_lists[i] / 2 + spacing) *
                            nowScale.y, duration / count);
                    }
                    else
                    {
                        expandLists[i].DOMoveX(
                            expandLists[i - 1].position.x + (width_lists[i - 1] / 2 + width_lists[i] / 2 + spacing) *
                            nowScale.x, duration / count);
                    }
                }

                // This wait uses scaled time, as do the list tweens, unlike the slides.
                yield return new WaitForSeconds(duration / count);
            }
            else
            {
                // The last item repeats the first-or-chained logic above, adding OnComplete for
                // the callback when one is given.
                if (i == 0)
                {
                    if (isNeedCore)
                    {
                        expandLists[i].transform.position = core.position;
                        if (action is not null)
                        {
                            if (isVertical)
                            {
                                expandLists[i]
                                    .DOMoveY(
                                        core.position.y -
                                        (height_core / 2 + height_lists[0] / 2 + spacing) * nowScale.y,
                                        duration / count).OnComplete(() => { action(); return; });
                            }
                            else
                            {
                                expandLists[i]
                                    .DOMoveX(
                                        core.position.x +
                                        (width_core / 2 + width_lists[0] / 2 + spacing) * nowScale.x,
                                        duration / count).OnComplete(() => { action(); return; });
                            }
                        }
                        else
                        {
                            if (isVertical)
                            {
                                expandLists[i].DOMoveY(
                                    core.position.y - (height_core / 2 + height_lists[0] / 2 + spacing) * nowScale.y,
                                    duration / count);
                            }
                            else
                            {
                                expandLists[i].DOMoveX(
                                    core.position.x + (width_core / 2 + width_lists[0] / 2 + spacing) * nowScale.x,
                                    duration / count);
                            }
                        }
                    }
                    else
                    {
                        expandLists[i].transform.position = core.position;
                    }
                }
                else
                {
                    expandLists[i].transform.position = expandLists[i - 1].position;
                    if (action is not null)
                    {
                        if (isVertical)
                        {
                            expandLists[i]
                                .DOMoveY(
                                    expandLists[i - 1].position.y -
                                    (height_lists[i - 1] / 2 + height_lists[i] / 2 + spacing) * nowScale.y,
                                    duration / count).OnComplete(() => { action(); return; });
                        }
                        else
                        {
                            expandLists[i]
                                .DOMoveX(
                                    expandLists[i - 1].position.x +
                                    (width_lists[i - 1] / 2 + width_lists[i] / 2 + spacing) * nowScale.x,
                                    duration / count).OnComplete(() => { action(); return; });
                        }
                    }
                    else
                    {
                        if (isVertical)
                        {
                            expandLists[i].DOMoveY(
                                expandLists[i - 1].position.y -
                                (height_lists[i - 1] / 2 + height_lists[i] / 2 + spacing) * nowScale.y,
                                duration / count);
                        }
                        else
                        {
                            expandLists[i].DOMoveX(
                                expandLists[i - 1].position.x +
                                (width_lists[i - 1] / 2 + width_lists[i] / 2 + spacing) * nowScale.x,
                                duration / count);
                        }
                    }
                }
            }
        }
    }

    #region Typing

    /// <summary>
    /// stringpool holds each slot's starting prefix, set empty by TypingInit; stringContent holds
    /// the raw content of the run in that slot, and an empty entry marks the slot free.
    /// </summary>
    string[] stringpool, stringContent;
    /// <summary>
    /// Read when TypingInit allocates the arrays; every loop below is bounded by it, so it must not
    /// change afterwards unless TypingInit runs again.
    /// </summary>
    public int poolSize = 5;
    Text[] textpool;
    /// <summary>
    /// Per-slot coroutine handles, kept so StopCoroutine can stop exactly that run.
    /// </summary>
    IEnumerator[] coroutines;
    bool[] isFinishedTyping;

    public void TypingInit()
    {
        stringpool = new string[poolSize];
        stringContent = new string[poolSize];
        textpool = new Text[poolSize];
        coroutines = new IEnumerator[poolSize];
        isFinishedTyping = new bool[poolSize];
        //Clear string
        for (int i = 0; i < poolSize; i++)
        {
            stringContent[i] = stringpool[i] = "";
        }
    }

    /// <summary>
    /// Types content into text at typespeed characters per second, e.g. 20 gives 0.05 s per
    /// character. Any unfinished run on the same Text is stopped and its text cleared first, so one
    /// Text never shows two runs at once.
    /// </summary>
    public void TypeString(Text text, string content, int typespeed = 20, Action action = null)
    {
        for (int i = 0; i < poolSize; i++)
        {
            if (textpool[i] == text && !isFinishedTyping[i])
            {
                StopTyping(text, true);
            }
        }

        // The first free slot is used. If all slots are busy, the run in slot 0 is stopped and
        // its slot taken over.
        int chosenNo = 0;
        for (int i = 0; i < poolSize; i++)
        {
            if (stringContent[i] == "")
            {
                chosenNo = i;
                break;
            }
        }
        if (stringContent[chosenNo] != "")
        {
            StopTyping(textpool[chosenNo], false);
        }

        stringContent[chosenNo] = content;
        isFinishedTyping[chosenNo] = false;
        textpool[chosenNo] = text;
        // The coroutine runs synchronously up to its first wait, so an empty content finishes,
        // frees the slot and calls the callback before TypeString returns.
        coroutines[chosenNo] = Typing(textpool[chosenNo], content, typespeed, stringpool[chosenNo], chosenNo, action);
        StartExternalCoroutine(coroutines[chosenNo]);
    }

    /// <summary>
    /// Strips every '&lt;'...'&gt;' tag out of content, remembering where each stood in the plain
    /// text, then reveals one plain character per step and re-inserts the tags as the reveal passes
    /// them.
    /// </summary>
    IEnumerator Typing(Text text, string content, int typespeed, string tmpstring, int chosenNo,
        Action action = null)
    {
        List<int> stylePoint = new List<int>(); //style process
        List<string> styleString = new List<string>();
        // Example: 'a<b>bc</b>d' becomes 'abcd' with stylePoint [1, 3] and styleString ['<b>',
        // '</b>']. A '<' as the last character stays as text.
        for (int i = 0; i < content.Length; i++)
        {
            if (i < content.Length - 1 && content[i] == '<')
            {
                string valueStr = "";
                int originalPos = i;
                stylePoint.Add(originalPos);
                int j = originalPos;
                // Removes characters at the same index until the '>' is taken, so the tag leaves
                // content; a tag without '>' consumes the rest of the string.
                while (j < content.Length)
                {
                    var tmp = content[j];
                    valueStr += tmp.ToString();
                    content = content.Remove(j, 1);
                    if (tmp == '>')
                    {
                        break;
                    }
                }

                styleString.Add(valueStr);
                // The character after the tag now stands at i, so it is looked at again: it may
                // open the next tag.
                i--;
            }
        }

        int charNo = 0;
        bool inStyle = false;
        string endStr = "";
        // Tags are taken in pairs: the first point of a pair opens with its tag and keeps the next
        // as endStr, the second closes with endStr. So tags must alternate open, close, without
        // nesting.
        while (charNo < content.Length)
        {
            // A closing tag and the next opening tag can stand at the same character.
            while (stylePoint.Count > 0 && charNo == stylePoint[0])
            {
                inStyle = !inStyle;
                stylePoint.RemoveAt(0);
                if (inStyle)
                {
                    tmpstring += styleString[0];
                    endStr = styleString[1];
                    styleString.RemoveAt(0);
                    styleString.RemoveAt(0);
                }
                else
                {
                    tmpstring += endStr;
                }
            }

            tmpstring += content[charNo].ToString();
            if (!inStyle)
            {
                // The unrevealed rest is still written inside a fully transparent colour, so the
                // finished text's layout holds from the first frame. While a pair is open, endStr
                // follows the visible part so the markup stays balanced: in the example, step 1
                // shows 'a<b>b</b>' then the hidden 'cd'. A closing tag at the very end is never
                // reached by the loop, but this appended endStr still closes the last frame.
                text.text = tmpstring + "<color=#ffffff00>" + content.Substring(charNo + 1) + "</color>";
            }
            else
            {
                text.text = tmpstring + endStr + "<color=#ffffff00>" + content.Substring(charNo + 1) + "</color>";
            }

            charNo++;
            // WaitForSeconds uses scaled time, so typing halts while Time.timeScale is 0.
            yield return new WaitForSeconds(1f / typespeed);
        }

        // Marks the slot finished and free; textpool keeps the Text, which IsFinishedTyping still
        // finds.
        if (charNo >= content.Length)
        {
            //reset
            isFinishedTyping[chosenNo] = true;
            stringContent[chosenNo] = "";
            if (action is not null)
            {
                action();
            }
        }
    }

    /// <summary>
    /// Stops every unfinished run on this Text and frees its slot without calling its callback.
    /// Without isclear the Text keeps whatever was last written, hidden remainder included.
    /// </summary>
    public void StopTyping(Text text, bool isclear)
    {
        for (int i = 0; i < poolSize; i++)
        {
            if (textpool[i] == text && !isFinishedTyping[i])
            {
                StopCoroutine(coroutines[i]);
                isFinishedTyping[i] = true;
                stringContent[i] = "";
            }
        }

        if (isclear)
        {
            text.text = "";
        }
    }

    public void InstanceFinishTyping(Text text)
    {
        for (int i = 0; i < poolSize; i++)
        {
            if (text == textpool[i] && !isFinishedTyping[i])
            {
                StopCoroutine(coroutines[i]);
                // Writes the stored raw content, tags included, which the Text renders as rich
                // text; the callback given to TypeString is not called here.
                text.text = stringContent[i].ToString();
                isFinishedTyping[i] = true;
                stringContent[i] = "";
            }
        }
    }

    /// <summary>
    /// Reports the flag of the lowest slot that ever held this Text; a Text never passed to
    /// TypeString counts as finished.
    /// </summary>
    public bool IsFinishedTyping(Text text)
    {
        for (int i = 0; i < poolSize; i++)
        {
            if (text == textpool[i])
            {
                return isFinishedTyping[i];
            }
        }

        return true;
    }

    #endregion Typing

    /// <summary>
    /// Filled on first use by the honeycomb, slide or list code from the first transform they
    /// receive, and shared by all of them afterwards.
    /// </summary>
    private CanvasScaler canvasScaler;

    /// <summary>
    /// Runs a routine on this component, so it lasts while this object stays active whatever
    /// happens to the animated objects; the typing stop methods depend on this, as StopCoroutine
    /// must be called on the component that started the routine.
    /// </summary>
    public void StartExternalCoroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
}
