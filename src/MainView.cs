/*
 * Runs the in-level HUD for a level. On SHOW_ACTION it builds one SelectItem per action string. A
 * click goes through OnClickAction, which may put the third option behind a rewarded ad, into
 * Focus, which records and plays the chosen action through ActionMap. SELECT_OK and SELECT_ERROR
 * set the direction of the progress bar and start the Hide coroutine, which clears curSelect so
 * the next round can be chosen. Message handlers are added in Awake and removed in OnDestroy, and
 * Init resets the per-level state each time the view opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Widget;
using Random = UnityEngine.Random;

public class MainView : BaseView
{
    /// <summary>
    /// Static so other code can read it: the unscaled seconds since the double button was pressed,
    /// added up in Update only while isClickDown is set, and reset to 0 in Init.
    /// </summary>
    public static float speedTime = 0;

    private Transform homeBtn;
    private Transform doubleBtn;
    private Transform doubleSelect;
    private Transform actions;
    private Transform actionItem;
    private Transform trigger;
    private Animator ani;
    private Transform skipBtn;
    private Widget.LevelProgress lp;
    /// <summary>
    /// The item chosen in the current round. While it is non-null, OnClickAction ignores clicks.
    /// OnSelectOK and OnSelectErr act only when it is set. Only DoHide clears it.
    /// </summary>
    private Widget.SelectItem curSelect;
    public static bool isSpeed = false;
    public static bool isClickDown = false;

    protected void Awake()
    {
        trigger = transform.Find("Trigger");
        homeBtn = transform.Find("Home");
        actions = transform.Find("Actions");
        actionItem = transform.Find("actionItem");
        doubleBtn = transform.Find("Double");
        skipBtn = transform.Find("Skip");
        doubleSelect = transform.Find("Double/Image");
        lp = LevelProgress.Create(transform.Find("pro"));
        ani = actions.GetComponent<Animator>();
        // On notched screens the whole view is moved down by 95 local units.
        if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            var locPos = transform.localPosition;
            transform.localPosition = new Vector3(locPos.x, locPos.y - 95, locPos.z);
        }
        EventHandle.RegistEvent<EventHandle.Click>(homeBtn, OnReturnHome);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDoubleDown);
        // Each Add here has a matching Remove in OnDestroy with the same method group, so the
        // handlers stop once the view is destroyed.
        MsgHandle.Instance.Add<string[]>(Define.Msg.SHOW_ACTION, ShowAction);
        MsgHandle.Instance.Add<bool>(Define.Msg.Speed, OnDouble);
        MsgHandle.Instance.Add(Define.Msg.LEVEL_END, OnLevelEnd);
        MsgHandle.Instance.Add(Define.Msg.SELECT_ERROR, OnSelectErr);
        MsgHandle.Instance.Add(Define.Msg.SELECT_OK, OnSelectOK);
        MsgHandle.Instance.Add(Define.Msg.RESET_MARK, OnResetMark);
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        Role.isGameing = true;
        lp.cnt = ActionMap.selectionCnt;
        lp.level = UserData.Single.currLevel;
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD,false);
        var data = UserData.Single;
        // The double-speed button shows at the start only when the Speed_x2 switch is 1 and choice
        // 1 of the current level has already been passed.
        isSpeed = Define.Speed_x2 == 1 && data.CheckChooseIDIsPass(data.currLevel,1);
        speedTime = 0;
        doubleBtn.gameObject.SetActive(isSpeed);
        curSelect = null;
        isClickDown = false;
    }

    public override void Close()
    {
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
        Role.isGameing = false;
        base.Close();
    }

    protected override void OnDestroy()
    {
        MsgHandle.Instance.Remove<string[]>(Define.Msg.SHOW_ACTION, ShowAction);
        MsgHandle.Instance.Remove<bool>(Define.Msg.Speed, OnDouble);
        MsgHandle.Instance.Remove(Define.Msg.LEVEL_END, OnLevelEnd);
        MsgHandle.Instance.Remove(Define.Msg.SELECT_ERROR, OnSelectErr);
        MsgHandle.Instance.Remove(Define.Msg.SELECT_OK, OnSelectOK);
        MsgHandle.Instance.Remove(Define.Msg.RESET_MARK, OnResetMark);
        base.OnDestroy();
    }

    private void OnReturnHome(GameObject go)
    {
       API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    private void Update()
    {
        if (isClickDown)
        {
            speedTime += Time.unscaledDeltaTime;
        }
    }

    private void ShowAction(string[] acs)
    {
        doubleBtn.gameObject.SetActive(false);
        // If an earlier round is still shown, the pending Hide is stopped and the view hidden at
        // once, so an old timer cannot close the new set. Stopping by name matches the
        // StartCoroutine("Hide") calls.
        if (curSelect != null || actions.gameObject.activeSelf)
        {
            StopCoroutine("Hide");
            DoHide();
        }
        

        Utils.RemoveAllChildren(actions);
        actions.gameObject.SetActive(true);
        UserData.Single.SendChooseStartMT();
        for (int i = 0; i < acs.Length; i++)
        {
            var item = Instantiate(actionItem, actions);
            // Items 0 and 1 are always visible, and item 2 only when trirdrdOption is 1. Later
            // items are built but hidden. For example, four strings give 0 and 1 shown, 2
            // conditional and 3 hidden.
            item.gameObject.SetActive(i <= 1 || (i == 2 && Define.trirdrdOption == 1));

            SelectItem si = item.gameObject.AddComponent<SelectItem>();
            si.Init(i, acs[i],OnClickAction);
        }
    }

    void OnClickAction(SelectItem ws)
    {
        if (curSelect != null) return;
        UserData data = UserData.Single;
        // The third item (index 2) needs a finished rewarded ad while the option switch is on and
        // it isn't yet unlocked for this level and ChooseId. On success it is unlocked and
        // focused. Otherwise nothing is selected.
        if (ws.index == 2 && Define.trirdrdOption == 1 && !data.CheckThirdOption(data.currLevel,data.ChooseId))
        {
            AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.ThirdOption,
                delegate(bool showAdsFinish)
                {
                    if (showAdsFinish)
                    {
                        data.UnLockThirdOption(data.currLevel,data.ChooseId);
                        Focus(ws);
                        DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level,
                            AdsManager.ERewardVideoType.ThirdOption.ToString(),
                            UserData.RewardType.ThirdOption.ToString(),
                            1);
                    }
                }, null, null, false);
        }
        else
        {
            Focus(ws);
        }
    }

    void Focus(SelectItem ws)
    {
        curSelect = ws;
        curSelect.OnFocus();
        var data = UserData.Single;
        // The double button comes back only if the next choice (ChooseId + 1) of this level has
        // already been passed.
        doubleBtn.gameObject.SetActive(Define.Speed_x2 == 1 && data.CheckChooseIDIsPass(data.currLevel,data.ChooseId+1));
        if (data.ChooseId >= ActionMap.selectionCnt - 1)
        {
            skipBtn.gameObject.SetActive(false);
        }
        var act = ActionMap.Ins.currSelectAction.act;
        // If act has no entry for this index, the item stays focused and curSelect stays set, but
        // no action is recorded or played.
        if (act.Count > ws.index)
        {
            ActionMap.itemIndex = ws.index;
            // The same one-element list is handed to BeginRecord and then to Action, so recording
            // starts before the action runs.
            ActionMap.Ins.BeginRecord(new List<int>{act[ws.index]});
            ActionMap.Action(new List<int>{act[ws.index]});
            Common.PlaySoundEffect("Common:button");
        }
    }

    void OnDouble(bool isDouble)
    {
    }

    void OnDoubleDown(GameObject go)
    {
        // A one-way switch: after the first press, later presses return here until Init clears
        // isClickDown.
        if (isClickDown) return;
        isClickDown = !isClickDown;
        OnDouble(isClickDown);
    }
    void OnSelectErr()
    {
        if (curSelect == null)
        {
            return;
        }

        doubleBtn.gameObject.SetActive(false);
        OnDouble(false);
        lp.progressAdd = false;
        curSelect.isSelectOk = false;
        // In edit mode only a message box is shown. The return skips the sound, GameOverView and
        // Hide, so curSelect stays set.
        if (ActionMap.isEdit)
        {
            MessageBox.Create("GAME OVER！");
            return;
        }
        
        Common.PlaySoundEffect("SFX:wrong");
        UIManager.OpenWindow<GameOverView>();
        StartCoroutine("Hide");
    }

    void OnSelectOK()
    {
        if (curSelect == null)
        {
            return;
        }
        
        Common.PlayUIImpactFeedback(2);
        lp.progressAdd = true;
        Common.PlaySoundEffect("SFX:right");
        curSelect.isSelectOk = true;
        StartCoroutine("Hide");
    }

    void OnResetMark()
    {
        lp.ProgressReduce();
    }

    void OnLevelEnd()
    {
        doubleBtn.gameObject.SetActive(false);
        // Hides the progress bar, skip and double buttons, then opens the result view, or in edit
        // mode only a message box.
        lp.trs.gameObject.SetActive(false);
        skipBtn.gameObject.SetActive(false);
        if (!ActionMap.isEdit)
        {
            UIManager.OpenWindow<ResultCView>();
        }
        else
        {
            MessageBox.Create("完成关卡！");
        }
    }

    IEnumerator Hide()
    {
        // Gives 0.5 s before the close animation and 1.5 s more before DoHide, so a new choice is
        // accepted 2 s after the outcome.
        yield return new WaitForSeconds(0.5f);
        ani.SetTrigger("close");
        yield return new WaitForSeconds(1.5f);
        DoHide();
    }

    void DoHide()
    {
        // Fires "close" again and turns the container off at once, which cuts short any animation
        // when called from ShowAction.
        ani.SetTrigger("close");
        actions.gameObject.SetActive(false);
        curSelect = null;
    }
}
