/*
 * Runs the level-win result screen. Init plays the win sound, credits the fixed level gold and
 * then either plays a skin-unlock box animation or shows a partial skin progress bar with the
 * buttons. It also advances the player's level before any button is pressed. The flags isClick,
 * isClickDouble, isDoubled, isClickHome and isClickReset block repeated taps, and Update clears
 * isClickDouble after a short timeout. A cross-promo panel, chosen by device type, is moved to the
 * UI root in OnEnable, shown after a delay, hidden on disable and destroyed with the view.
 */
using DG.Tweening;
using MiniFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultCView : BaseView
{
    private Text goldTex;

    private Text doubleValueTex;

    private Text doubleCntTex;

    private Image skinProgress;

    private Text skinProgressTex;

    private Transform doubleBtn;

    private Transform contiune;

    private Transform boxEff;

    private Transform reset;

    private RectTransform CrossPromo;

    private RectTransform CrossPromoViewipad;

    private RectTransform CrossPromoViewiponeX;

    private Transform CrossPromoa;

    private Transform CrossPromob;

    private Transform CrossPromoc;

    private Transform CrossPromoViewipada;

    private Transform CrossPromoViewipadb;

    private Transform CrossPromoViewipadc;

    private Transform CrossPromoViewiponeXa;

    private Transform CrossPromoViewiponeXb;

    private Transform CrossPromoViewiponeXc;

    private bool isClick = false;

    private bool isClickHome = false;

    /// <summary>
    /// Gold credited on every win. A successful double pays this times Define.Vedio_Double minus
    /// the base already paid, so 50 with a multiplier of 3 adds 100.
    /// </summary>
    private int pass_Level_Gold = 50;

    /// <summary>
    /// Seconds left before Update clears isClickDouble. Only OnDouble sets it.
    /// </summary>
    private float time;

    private bool isClickDouble;

    /// <summary>
    /// Set when the reward ad succeeds, which blocks further doubling until the next Init.
    /// </summary>
    private bool isDoubled;

    private bool isClickReset;

    /// <summary>
    /// Awake runs once per instance, so it does the lookups and event registrations, and Init
    /// resets the per-show state.
    /// </summary>
    private void Awake()
    {
        closeIsDestroy = false;
        // Only one of the three panels is used, picked by device: iPad, notch or default. Its
        // children a, b and c are passed to the cross-promo API in ShowCross.
        CrossPromo = transform.Find("CrossPromoView").GetComponent<RectTransform>();
        CrossPromoa = CrossPromo.Find("a");
        CrossPromob = CrossPromo.Find("b");
        CrossPromoc = CrossPromo.Find("c");
        CrossPromoViewipad = transform.Find("CrossPromoViewipad").GetComponent<RectTransform>();
        CrossPromoViewipada = CrossPromoViewipad.Find("a");
        CrossPromoViewipadb = CrossPromoViewipad.Find("b");
        CrossPromoViewipadc = CrossPromoViewipad.Find("c");
        CrossPromoViewiponeX = transform.Find("CrossPromoViewiponeX").GetComponent<RectTransform>();
        CrossPromoViewiponeXa = CrossPromoViewiponeX.Find("a");
        CrossPromoViewiponeXb = CrossPromoViewiponeX.Find("b");
        CrossPromoViewiponeXc = CrossPromoViewiponeX.Find("c");
        boxEff = transform.Find("libao");
        doubleBtn = transform.Find("btns/Double");
        goldTex = transform.Find("Gold/Text").GetComponent<Text>();
        doubleCntTex = transform.Find("btns/Double/cnt/Text").GetComponent<Text>();
        doubleValueTex = transform.Find("btns/Double/value").GetComponent<Text>();
        contiune = transform.Find("btns/Continue");
        reset = transform.Find("btns/Reset");
        skinProgress = transform.Find("skinProgress/Image").GetComponent<Image>();
        skinProgressTex = transform.Find("skinProgress/Text").GetComponent<Text>();
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Home"), OnHome);
        EventHandle.RegistEvent<EventHandle.Click>(contiune, OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(reset, OnReset);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("SingleContinue"), OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDouble);
        // Handling SHOW_RESULT_CROSS with OnEnable lets that message re-run the reparenting and
        // the delayed ShowCross. OnDestroy removes the handler.
        MsgHandle.Instance.Add(Define.Msg.SHOW_RESULT_CROSS, OnEnable);
        // Endless linear spin that adds 360 degrees on Z every 3 seconds, looping forever.
        transform.Find("goldBg").DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        Common.PlaySoundEffect("SFX:win");
        GoldView.Show();
        // All action buttons start hidden and return through ShowBtns. On the skin-unlock path
        // Init never calls ShowBtns itself.
        doubleBtn.gameObject.SetActive(false);
        contiune.gameObject.SetActive(false);
        reset.gameObject.SetActive(false);
        skinProgress.transform.parent.gameObject.SetActive(true);
        // The box starts where the progress bar sits and later slides to x = 0.
        boxEff.localPosition = skinProgress.transform.parent.localPosition;
        boxEff.gameObject.SetActive(false);
        int currLevel = UserData.Single.currLevel;
        // With new placement 0 the interstitial shows on the win itself. With placement 1 it moves
        // to Continue and Reset instead.
        if (UserData.Single.isCheckIns && Define.interstitial_newPlacement == 0)
        {
            StartCoroutine(DelayIns());
        }
        bool isHasItem = UserData.Single.CheckActiveItem();
        // The unlock fires on every third level counted from 1000 (1000, 1003, 1006…), but only on
        // a first pass and only when an active item exists.
        if ((currLevel - 1000) % 3 == 0 && UserData.Single.IsFirstPass(currLevel) && isHasItem)
        {
            ItemTemplate it = UserData.Single.GetActiveItem();
            skinProgress.fillAmount = 1f;
            skinProgressTex.text = "100%";
            // After 0.5 s the box appears and the bar hides. After a further 0.5 s the box slides
            // to x = 0 over 0.8 s, plays its animation, and ChangeSkinView opens 1.3 s later.
            StaticUtils.DelayToDo(this, 0.5f, delegate
            {
                boxEff.gameObject.SetActive(true);
                skinProgress.transform.parent.gameObject.SetActive(false);
                boxEff.DOLocalMoveX(0f, 0.8f).OnComplete(delegate
                {
                    boxEff.GetComponent<Animator>().Play("animation");
                    StartCoroutine(DelaySkin(it));
                }).SetDelay(0.5f);
            });
        }
        else
        {
            boxEff.gameObject.SetActive(false);
            if (isHasItem)
            {
                // Steps past the last unlock. maxUnlockLevel 1005 gives 4 % 3 = 1, so 33% and fill
                // 0.33. 1006 gives 66%, and 1004 gives 0, which hides the bar.
                int showSkinLevel = (UserData.Single.maxUnlockLevel - 1001) % 3;
                if (showSkinLevel == 0)
                {
                    skinProgress.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    skinProgress.fillAmount = showSkinLevel * 0.33f;
                    skinProgressTex.text = showSkinLevel * 33 + "%";
                }
            }
            else
            {
                skinProgress.transform.parent.gameObject.SetActive(false);
            }
            ShowBtns();
        }
        // The flags are cleared here because the same instance is shown again and Awake does not
        // re-run.
        isClick = false;
        isClickDouble = false;
        isDoubled = false;
        isClickHome = false;
        isClickReset = false;
        // The base gold is paid at once. A later double adds only the difference.
        GoldView.AddGold(pass_Level_Gold, goldTex.transform.parent.GetComponent<RectTransform>(), UserData.CoinChange.GameSuccess);
        // Removes the grey that a previous successful double left on the button.
        Utils.SetUIGrey(transform.Find("btns/Double"), false, true);
        goldTex.text = pass_Level_Gold.ToString();
        doubleCntTex.text = "x" + Define.Vedio_Double;
        doubleValueTex.text = (pass_Level_Gold * Define.Vedio_Double).ToString();
        // Progress advances when the result is shown, not on Continue. Branch maps record the pass
        // without touching currLevel. Once maxUnlockLevel - 1000 exceeds maxLevelCnt, the next
        // level is random.
        UserData userData = UserData.Single;
        if (UserData.isBranchMap)
        {
            userData.PassBranch(UserData.currBranchTemplete, Map.currRoomId);
        }
        else if (userData.maxUnlockLevel - 1000 > userData.maxLevelCnt)
        {
            userData.currLevel = GetRandomLevel();
        }
        else
        {
            userData.currLevel++;
        }
    }

    /// <summary>
    /// Pass true to also hide the skin progress bar.
    /// </summary>
    public void ShowBtns(bool isHideSkinBtn = false)
    {
        if (isHideSkinBtn)
        {
            skinProgress.transform.parent.gameObject.SetActive(false);
        }
        StartCoroutine(DelayShowBtn());
    }

    /// <summary>
    /// The double button shows at once, while Continue and Reset wait 2.5 s.
    /// </summary>
    private IEnumerator DelayShowBtn()
    {
        doubleBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        contiune.gameObject.SetActive(true);
        reset.gameObject.SetActive(true);
    }

    private IEnumerator DelayIns()
    {
        yield return new WaitForSeconds(0.3f);
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin, null);
    }

    /// <summary>
    /// skinId is the ItemTemplate from GetActiveItem and is passed on as the window argument.
    /// </summary>
    private IEnumerator DelaySkin(object skinId)
    {
        yield return new WaitForSeconds(1.3f);
        UIManager.OpenWindow<ChangeSkinView>(-1, skinId);
    }

    private void OnContinue(GameObject go)
    {
        // Refused while a double ad is pending. isClick is cleared only in Init, so one scene load
        // happens per showing.
        if (!isClick && !isClickDouble)
        {
            isClick = true;
            if (Define.interstitial_newPlacement == 1)
            {
                AdsManager.ShowInterstitialAds(AdsManager.EInserType.NextLevel, null);
            }
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        }
    }

    private void OnHome(GameObject go)
    {
        if (!isClickHome)
        {
            isClickHome = true;
            // Shows gold, closes every window, opens home, then resets the map.
            MsgHandle.Instance.Dispatcher<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
            UIManager.CloseAllWindows();
            UIManager.OpenWindow<HomeView>();
            Map.Ins.Reset();
        }
    }

    private void Update()
    {
        // Counts down only after OnDouble sets time. Clearing isClickDouble here re-enables the
        // double (until it has paid once), Continue and Reset buttons.
        if (time > 0f)
        {
            time -= Time.deltaTime;
            if (time < 0f)
            {
                isClickDouble = false;
            }
        }
    }

    private void OnDouble(GameObject go)
    {
        if (!isClickDouble && !isDoubled)
        {
            // If no ad callback arrives, Update clears isClickDouble after 1.1 s so Double,
            // Continue and Reset don't stay locked.
            time = 1.1f;
            isClickDouble = true;
            AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
            AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin, delegate (bool isSuccess)
            {
                if (isSuccess)
                {
                    isDoubled = true;
                    // The extra gold flies from the double button's Gold child. The button is then
                    // greyed and the reward tracked.
                    GoldView.AddGold(pass_Level_Gold * (Define.Vedio_Double - 1), transform.Find("btns/Double/Gold").GetComponent<RectTransform>(), UserData.CoinChange.CoinDouble);
                    Utils.SetUIGrey(transform.Find("btns/Double"), true, true);
                    DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level, AdsManager.ERewardVideoType.LevelWin.ToString(), UserData.RewardType.Coins.ToString(), pass_Level_Gold * (Define.Vedio_Double - 1));
                }
                else
                {
                    // A failed or closed ad clears the flag at once so the player can retry. A
                    // success sets isDoubled instead, and the button is greyed.
                    isClickDouble = false;
                }
            }, delegate
            {
                // The second callback clears the flag so the player can retry.
                isClickDouble = false;
            }, null, true);
        }
        else
        {
            // Taps while pending, or after the reward was paid, show the "10000" text instead.
            MessageBox.Create(Common.GetString("10000"));
        }
    }

    private void OnReset(GameObject go)
    {
        // isClickReset is cleared only in Init, and a pending double also blocks Reset.
        if (!isClickReset && !isClickDouble)
        {
            if (Define.interstitial_newPlacement == 1)
            {
                AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelReplay, null);
            }
            isClickReset = true;
            UIManager.CloseAllWindows();
            // Replays by Map.currRoomId, not currLevel. It then hides the gold, signals a
            // SUCCESS_RESET start and tracks the replay.
            Map.Ins.LoadRoom(Map.currRoomId, true);
            MsgHandle.Instance.Dispatcher<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
            MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_RESET);
            DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
            UserData.Single.SendGameStartMt(0);
        }
    }

    /// <summary>
    /// Builds ten candidates 11 to 20 levels ahead. Past 1000 + maxLevelCnt they wrap back by
    /// maxLevelCnt, and wrapped results at or below 1005 gain 5. With maxLevelCnt 50 and currLevel
    /// 1044, i = 1 gives 1055, then 1005, then 1010, while i = 2 gives 1006. The int overload of
    /// Random.Range excludes 9, so indices 0 to 8 are picked.
    /// </summary>
    private int GetRandomLevel()
    {
        UserData userData = UserData.Single;
        List<int> list = new List<int>();
        int maxLevelCnt = userData.maxLevelCnt;
        int currLevel = userData.currLevel;
        int maxLevel = 1000 + maxLevelCnt;
        int top = 10;
        int lastLevel = 0;
        for (int i = 1; i <= 10; i++)
        {
            lastLevel = currLevel + i + top;
            if (lastLevel > maxLevel)
            {
                lastLevel -= maxLevelCnt;
                if (lastLevel <= 1005)
                {
                    lastLevel += 5;
                }
            }
            list.Add(lastLevel);
        }
        return list[UnityEngine.Random.Range(0, 9)];
    }

    public void OnEnable()
    {
        // Device checks run in the same order here, in OnDestroy and in ShowCross, so the panel
        // moved, shown and destroyed is always the same one.
        if (WJUtils.IsIPad())
        {
            // Reparenting takes the panel out of this view's hierarchy, so OnDestroy must destroy
            // it explicitly.
            CrossPromoViewipad.SetParent(UIManager.UiRoot);
        }
        else if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            CrossPromoViewiponeX.SetParent(UIManager.UiRoot);
        }
        else
        {
            CrossPromo.SetParent(UIManager.UiRoot);
        }
        // Invoked by name, and OnDisable cancels it, so a view hidden within 0.5 s shows nothing.
        Invoke("ShowCross", 0.5f);
    }

    private void OnDisable()
    {
        CancelInvoke("ShowCross");
        API.HideNewCrossHop(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandle.Instance.Remove(Define.Msg.SHOW_RESULT_CROSS, OnEnable);
        if (WJUtils.IsIPad())
        {
            UnityEngine.Object.Destroy(CrossPromoViewipad.gameObject);
        }
        else if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            UnityEngine.Object.Destroy(CrossPromoViewiponeX.gameObject);
        }
        else
        {
            UnityEngine.Object.Destroy(CrossPromo.gameObject);
        }
    }

    private void ShowCross()
    {
        // Skipped while the view is inactive or the skin window is open.
        if (gameObject.activeSelf && !UIManager.IsActiveWindow<ChangeSkinView>())
        {
            if (WJUtils.IsIPad())
            {
                API.ShowNewCrossForCenterBottomHop(2, CrossPromoViewipad, CrossPromoViewipada, CrossPromoViewipadb, CrossPromoViewipadc, true);
            }
            else if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
            {
                API.ShowNewCrossForCenterBottomHop(2, CrossPromoViewiponeX, CrossPromoViewiponeXa, CrossPromoViewiponeXb, CrossPromoViewiponeXc, true);
            }
            else
            {
                API.ShowNewCrossForCenterBottomHop(2, CrossPromo, CrossPromoa, CrossPromob, CrossPromoc, true);
            }
        }
    }
}
