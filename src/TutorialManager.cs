/*
 * Runs guided tutorials in sections. Each section is a numbered table of steps that is built in
 * Init and started by ExcuteTutorialSection. A Dialog step shows a dialog and a ForceAction step
 * runs its action. HighlightBtn and EventTrigger_Click steps dim the screen with the mask and lift
 * one target above it until it is pressed. These paths end in FinishTheStep, which advances
 * currentStep and then either starts the next step or hides the mask and waits. A waiting section
 * is resumed from outside through TryExcuteTutorialStep and its callback list, and a section is
 * recorded in finishTutorials once its last step completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

public class TutorialManager : Singleton<TutorialManager> {
    /// <summary>
    /// 1-based key into currentTutorialSteps for the step being shown. FinishTheStep moves it past
    /// the last key when the section is done.
    /// </summary>
    int currentStep;
    /// <summary>
    /// Section number passed to ExcuteTutorialSection. The values 0 and 1 select the tables below,
    /// and the same number is the id stored in finishTutorials.
    /// </summary>
    int currentStepSection;
    public Image mask;
    /// <summary>
    /// tmpBtn through tmpSiblingOrder hold the one object currently lifted above the mask and where
    /// it came from, so only one highlight can be pending at a time. OnClickBtn and
    /// OnEventTriggerDown read them to put the object back.
    /// </summary>
    Button tmpBtn;
    EventTrigger tmpEventTrigger;
    Transform tmpTranParent;
    int tmpSiblingOrder;
    public Animator handAnimator;

    /// <summary>
    /// One entry in a section's table. For highlight steps, content is a GameObject.Find path.
    /// isFollowingStep decides whether finishing the step starts the next one at once or leaves the
    /// section waiting for TryExcuteTutorialStep.
    /// </summary>
    private class TutorialStep {
        public string content; // 对话内容或按钮名字
        public TutorialMode mode; // 是对话模式还是按钮指引模式
        public int rewardNum; // 奖励数量
        public bool isFollowingStep; // 是否紧接着的step
        public float delayDuration; // 执行时需等待的时间
        public System.Action forceAct; // 强制执行什么方法
        public System.Action clickAction; // 除了继续下一步还需执行操作
        public bool isSaving; // 是否存档

        public TutorialStep(string content, TutorialMode mode, int rewardNum, bool isFollowingStep = true, float delayDuration = 0f, bool isSaving = false) {
            this.content = content;
            this.mode = mode;
            this.rewardNum = rewardNum;
            this.isFollowingStep = isFollowingStep;
            this.delayDuration = delayDuration;
            this.isSaving = isSaving;
        }

        /// <summary>
        /// Same as the first overload, except rewardNum stays at its default of 0.
        /// </summary>
        public TutorialStep(string content, TutorialMode mode, bool isFollowingStep = true, float delayDuration = 0f, bool isSaving = false) {
            this.content = content;
            this.mode = mode;
            this.isFollowingStep = isFollowingStep;
            this.delayDuration = delayDuration;
            this.isSaving = isSaving;
        }

        /// <summary>
        /// A ForceAction step: content stays null and delayDuration is 0, so only the coroutine's
        /// frame waits come before the action.
        /// </summary>
        public TutorialStep(System.Action forceAct, bool _isFollowingStep = true) {
            this.mode = TutorialMode.ForceAction;
            this.forceAct = forceAct;
            this.isFollowingStep = _isFollowingStep;
        }
    }
    /// <summary>
    /// Points at the step table of the section being built or run. The Init methods and
    /// ExcuteTutorialSection swap it, and AddStep, ExcuteTutorialStep and FinishTheStep all read or
    /// write through it.
    /// </summary>
    Dictionary<int, TutorialStep> currentTutorialSteps = new Dictionary<int, TutorialStep>();

    public enum TutorialMode {
        Dialog,
        HighlightBtn,
        EventTrigger_Drag,
        EventTrigger_Click,
        ForceAction,
        WorldBtn
    }
    /// <summary>
    /// Builds section 1 and then section 0, so section 0's tables are current afterwards, and
    /// starts with the mask hidden. The step tables are only ever added to, and Dictionary.Add
    /// throws on a repeated step number, so each section is built once.
    /// </summary>
    public void Init() {
        mask.gameObject.SetActive_Check(false);
        InitTutorialSection1();
        InitTutorialSection0();
    }


    #region 实例教程
    Dictionary<int, TutorialStep> tutorialSteps_0 = new Dictionary<int, TutorialStep>();
    /// <summary>
    /// Holds the step numbers at which section 0 waits for an outside call. For each step with
    /// isFollowingStep false, it stores the number of the step after it.
    /// </summary>
    public List<int> tutorialStepCallBack_0 = new List<int>();
    #region 教程1全部配置
    Dictionary<int, TutorialStep> tutorialSteps_1 = new Dictionary<int, TutorialStep>();
    public List<int> tutorialStepCallBack_1 = new List<int>();
    #endregion
    /// <summary>
    /// 特殊情况回调
    /// </summary>
    /// <param name="index"></param>
    public void ExcuteTutorialSection(int index) {
        // The section is set before the checks, so TryExcuteTutorialStep compares against it even
        // when the section is skipped here.
        currentStepSection = index;
        if(Singleton<GameManager>.Instance.gameConfig.isTutorial==false
            || Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Contains(index)) return;//只执行一次
        // Sections always start at step 1, the first key AddStep assigns.
        currentStep = 1;
        // Only 0 and 1 select tables; any other index keeps whichever tables were current.
        switch(currentStepSection) {
            case 0:
                currentTutorialSteps = tutorialSteps_0;
                currentTutorialStepCallBack = tutorialStepCallBack_0;
                break;
            case 1:
                currentTutorialSteps = tutorialSteps_1;
                currentTutorialStepCallBack = tutorialStepCallBack_1;
                break;
        }
        ExcuteTutorialStep();
    }
    /// <summary>
    /// 试炼教程
    /// </summary>
    void InitTutorialSection0() {
        // The callback list is replaced before the early return. A finished or disabled tutorial
        // therefore leaves the list empty and the section without steps.
        tutorialStepCallBack_0 = new List<int>();
        if(Singleton<GameManager>.Instance.gameConfig.isTutorial == false || Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Contains(0)) return;
        int stepIndex = 1;
        currentTutorialSteps = tutorialSteps_0;
        currentTutorialStepCallBack = tutorialStepCallBack_0;
        // Step 1 follows on, but step 2 waits, so AddStep puts 3 into the callback list, giving
        // [3]. Pressing GoBtn moves currentStep to 3, which is past the 2 steps, so section 0 is
        // recorded as finished.
        AddStep(ref stepIndex, new TutorialStep("欢迎来到九重试炼，先让我们开始一场试炼吧！", TutorialMode.Dialog, isFollowingStep: true));
        AddStep(ref stepIndex, new TutorialStep("GoBtn", TutorialMode.HighlightBtn, isFollowingStep: false));
    }
    /// <summary>
    /// 修炼教程
    /// </summary>
    void InitTutorialSection1() {
        tutorialStepCallBack_1 = new List<int>();
        if(Singleton<GameManager>.Instance.gameConfig.isTutorial == false || Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Contains(1)) return;
        int stepIndex = 1;
        currentTutorialSteps = tutorialSteps_1;
        currentTutorialStepCallBack = tutorialStepCallBack_1;
        // Steps 1 to 6 chain on their own and only step 7 waits, so the callback list is [8].
        // Closing step 7's dialog moves currentStep to 8, past the 7 steps, which finishes section
        // 1.
        AddStep(ref stepIndex, new TutorialStep("每次完成试炼，可以利用获得的铜钱去修炼秘籍，获得永久增强", TutorialMode.Dialog));
        AddStep(ref stepIndex, new TutorialStep("Trait", TutorialMode.HighlightBtn));
        AddStep(ref stepIndex, new TutorialStep("首次修炼是免费的，让我们修炼下九转玄功吧。", TutorialMode.Dialog));
        AddStep(ref stepIndex, new TutorialStep("Trait0/LevelUpBtn", TutorialMode.HighlightBtn));
        AddStep(ref stepIndex, new TutorialStep("Char", TutorialMode.HighlightBtn));
        AddStep(ref stepIndex, new TutorialStep("这里是角色界面，随着游戏进度，您可以解锁不同角色。每个角色都各有特点", TutorialMode.Dialog));
        AddStep(ref stepIndex, new TutorialStep("修行路远，道阻且长。下面的试炼之路就由您自己去闯荡啦。", TutorialMode.Dialog, isFollowingStep: false));
    }
    /// <summary>
    /// Assigns the current number and advances it through the ref, so calls made in order number
    /// the steps 1, 2, 3 and so on. A waiting step records index + 1 because the step that resumes
    /// later is the one after it.
    /// </summary>
    void AddStep(ref int index, TutorialStep step) {
        currentTutorialSteps.Add(index, step);
        if(step.isFollowingStep == false) {
            currentTutorialStepCallBack.Add(index + 1);
        }
        index += 1;
    }
    /// <summary>
    /// 开启一段对话
    /// </summary>
    /// <param name="content">对话内容</param>
    public void StartADialog(string content, System.Action finalAct = null) {
        // finalAct travels to the dialog form inside DialogArgs. Dialog steps pass FinishTheStep
        // here, so the dialog form's final action advances the tutorial.
        DialogArgs args = new DialogArgs();
        args.dialogContent = content;
        args.finalAct = finalAct;
        UImanager.Instance.OpenUIForm(UIFormInfo.DialogForm, args);
    }
    /// <summary>
    /// 尝试执行某步
    /// </summary>
    /// <param name="index"></param>
    /// <param name="stepSection"></param>
    public void TryExcuteTutorialStep(int index, int stepSection = 0) {
        // Does nothing once the current section is recorded or tutorials are off. stepSection must
        // also match the running section.
        if(Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Contains(currentStepSection)
           || Singleton<GameManager>.Instance.gameConfig == null
           || Singleton<GameManager>.Instance.gameConfig.isTutorial == false)
            return;//只执行一次
        if(stepSection != currentStepSection)
            return;

        // index is a position in the callback list, not a step number. For example, if steps 3 and
        // 6 wait, the list is [4, 7], and index 1 resumes only when currentStep is 7. An index
        // past the end of the list throws ArgumentOutOfRangeException.
        int realIndex = currentTutorialStepCallBack[index];
        //输入的步骤index应与实际步骤index一致
        if(currentStep != realIndex) {
            return;
        }
        ExcuteTutorialStep();
    }
    /// <summary>
    /// Starts the step stored under currentStep. That key must exist, or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    void ExcuteTutorialStep() {
        if(Singleton<GameManager>.Instance.gameConfig.isTutorial == false)
            return;
        Debug.Log(string.Format("<color=cyan>开始新手教程第{0}步</color>", currentStep));
        StartCoroutine(ExcuteStepCo(currentTutorialSteps[currentStep]));
    }
    IEnumerator ExcuteStepCo(TutorialStep step) {
        // Kills any running mask tween, so an unfinished fade from the previous step cannot
        // override this step's alpha.
        mask.DOKill();
        mask.gameObject.SetActive_Check(true);
        handAnimator.gameObject.SetActive_Check(false);
        mask.WithCol(0);
        // Waits delayDuration first and then one more frame before handling the mode.
        yield return new WaitForSeconds(step.delayDuration);
        yield return null;
        switch(step.mode) {
            case TutorialMode.Dialog:
                // For dialogs the mask is hidden right away; the step finishes only through the
                // dialog's final action.
                StartADialog(step.content, finalAct: FinishTheStep);
                mask.gameObject.SetActive_Check(false);
                handAnimator.gameObject.SetActive_Check(false);
                break;
            case TutorialMode.ForceAction:
                // forceAct may be null, in which case the step simply finishes.
                if(step.forceAct != null)
                    step.forceAct();
                mask.gameObject.SetActive_Check(false);
                FinishTheStep();
                break;
            case TutorialMode.HighlightBtn:
                // Fades the mask to half alpha over 0.5 s. The 0.4 s wait lets most of the fade
                // play before the button is lifted.
                mask.DOFade(0.5f, 0.5f);
                yield return new WaitForSeconds(.4f);
                // GameObject.Find only returns active objects and accepts a hierarchy path such as
                // Trait0/LevelUpBtn. The first Button on that object or its children is used.
                tmpBtn = GameObject.Find(step.content).GetComponentInChildren<Button>();
                // The listener is added alongside the button's own handlers, so a press still does
                // its usual work and also advances the tutorial.
                tmpBtn.onClick.AddListener(OnClickBtn);
                tmpTranParent = tmpBtn.transform.parent;
                // The fitter and layout on the old parent are switched off, each after a short
                // wait, so the parent does not rearrange its children while the button is away.
                if(tmpTranParent.GetComponent<ContentSizeFitter>() != null) {
                    yield return new WaitForSeconds(.1f);
                    tmpTranParent.GetComponent<ContentSizeFitter>().enabled = false;
                }
                if(tmpTranParent.GetComponent<LayoutGroup>() != null) {
                    yield return new WaitForSeconds(.1f);
                    tmpTranParent.GetComponent<LayoutGroup>().enabled = false;
                }
                tmpSiblingOrder = tmpBtn.transform.GetSiblingIndex();
                // As a child of the mask the button is drawn after the mask image, which keeps it
                // above the dimming.
                tmpBtn.transform.SetParent(mask.transform);
                tmpBtn.transform.SetAsFirstSibling();
                // A button named BackBtn gets the hand on its MarkIcon child; any other button
                // gets the hand on itself.
                handAnimator.transform.position = (tmpBtn.gameObject.name == "BackBtn") ? tmpBtn.transform.Find("MarkIcon").position : tmpBtn.transform.position;
                handAnimator.gameObject.SetActive_Check(true);
                handAnimator.SetBool("isDrag", false);
                break;
            case TutorialMode.EventTrigger_Click:
                mask.DOFade(0.5f, 0.5f);
                yield return new WaitForSeconds(.4f);
                tmpEventTrigger = GameObject.Find(step.content).GetComponentInChildren<EventTrigger>();

                // The entry is kept in a field so that OnEventTriggerDown can remove exactly this
                // PointerDown entry.
                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((data) => { OnEventTriggerDown(); });
                tmpEventTrigger.triggers.Add(entry);
                // The layout is turned off on the parent the trigger is taken from.
                tmpTranParent = tmpEventTrigger.transform.parent;
                if(tmpTranParent.GetComponent<LayoutGroup>() != null) {
                    tmpTranParent.GetComponent<LayoutGroup>().enabled = false;
                }
                tmpSiblingOrder = tmpEventTrigger.transform.GetSiblingIndex();
                tmpEventTrigger.transform.SetParent(mask.transform);
                tmpEventTrigger.transform.SetAsFirstSibling();
                // No hand is shown for trigger highlights.
                handAnimator.gameObject.SetActive_Check(false);
                handAnimator.SetBool("isDrag", false);
                break;
            case TutorialMode.EventTrigger_Drag:
                break;
        }
    }
    void OnClickBtn() {
        // Removed first, so later presses of this button no longer advance the tutorial.
        tmpBtn.onClick.RemoveListener(OnClickBtn);
        // 恢复层级
        tmpBtn.transform.SetParent(tmpTranParent);
        // The button goes back under the saved parent at the saved index before layout is
        // re-enabled, so the layout places it where it was.
        tmpBtn.transform.SetSiblingIndex(tmpSiblingOrder);
        if(tmpTranParent.GetComponent<ContentSizeFitter>() != null) {
            tmpTranParent.GetComponent<ContentSizeFitter>().enabled = true;
        }
        if(tmpTranParent.GetComponent<LayoutGroup>() != null) {
            tmpTranParent.GetComponent<LayoutGroup>().enabled = true;
        }
        FinishTheStep();
    }
    EventTrigger.Entry entry;
    Vector2 worldPos;
    void OnEventTriggerDown() {
        // 移除事件监听
        tmpEventTrigger.triggers.Remove(entry);
        // 恢复层级
        tmpEventTrigger.transform.SetParent(tmpTranParent);
        tmpEventTrigger.transform.SetSiblingIndex(tmpSiblingOrder);
        // The fitter is re-enabled only if the parent has one; EventTrigger_Click mode switches
        // off just the LayoutGroup.
        if(tmpTranParent.GetComponent<ContentSizeFitter>() != null) {
            tmpTranParent.GetComponent<ContentSizeFitter>().enabled = true;
        }
        if(tmpTranParent.GetComponent<LayoutGroup>() != null) {
            tmpTranParent.GetComponent<LayoutGroup>().enabled = true;
        }
        FinishTheStep();
    }
    void FinishTheStep() {
        // Read before currentStep moves, because the flag belongs to the step that just finished.
        bool isFollowNext = currentTutorialSteps[currentStep].isFollowingStep;
        Debug.Log(string.Format("<color=cyan>完成新手教程第{0}步</color>", currentStep));
        // 完成当前步骤
        currentStep += 1;//跳到下一步
        // Step numbers run from 1 to Count with no gaps, so passing Count means every step is
        // done. The section id is added to finishTutorials only once.
        if(currentStep > currentTutorialSteps.Count)//如果跳到最后一步之后
        {
            //结束辅助
            if(Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Contains(currentStepSection) == false)
                Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Add(currentStepSection);
            Debug.Log(string.Format("<color=cyan>完成新手教程{0}</color>", currentStepSection));
        }
        // A following step starts right away. A waiting step hides the mask and leaves currentStep
        // on the next number for TryExcuteTutorialStep. Each section's last step has
        // isFollowingStep false, because true would look up step Count + 1, which is not in the
        // table.
        if(isFollowNext) {
            ExcuteTutorialStep();
        }
        else {
            mask.gameObject.SetActive_Check(false);
        }
    }
    /// <summary>
    /// 某步教程回调
    /// </summary>
    List<int> currentTutorialStepCallBack = new List<int>();
    #endregion
}
