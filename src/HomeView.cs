/*
 * Builds the home screen. Awake caches child transforms by path, wires click handlers and toggle
 * listeners, then shows or hides buttons by platform, purchase state, region package, GDPR region
 * and notch. Clicks open other windows through UIManager, change settings stored in Voice and
 * UserData, or start purchases. A purchase or restore that succeeds is broadcast as
 * On_PAI_SUCCESS, which this view subscribes to in Awake and removes in OnDestroy, and it hides
 * the store buttons in response. Settings-panel visibility is mirrored to the gold display and
 * guide through the SHOW_OR_SHIDE_GOLD and GUIDE_SHOW messages, which LevelView also sends when it
 * opens and closes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class HomeView : BaseView
{
    private Transform settingCon;
    private Transform leftUp;
    private Transform logoCon;
    private Transform upCon;
    /// <summary>
    /// Home animation widget created on this transform; OnPlayAni forwards its flag to the widget's
    /// Open, and LevelView calls that with false on Init and true on close.
    /// </summary>
    private Widget.HomeAni ani;

    private Transform isNoADSBtn;
    private Transform plotBtn;

    private Transform restoreToggle;
    private Toggle musicToggle;
    private Toggle voiceToggle;
    private Toggle shakeToggle;

    private Toggle gdprToggle;


    //皮肤装饰
    private Transform dressBtn;
    private Transform decorationBtn;

    private Transform levelBtn;

    private Transform oppo;
    private Text vivoTex;
    private Text levelTex;


    private void Awake()
    {
        var tr = transform;
        settingCon = tr.Find("SettingCon");
        logoCon = tr.Find("logoCon");
        leftUp = tr.Find("LeftUp");
        upCon = tr.Find("SettingCon/Up");
        ani = Widget.HomeAni.Create(tr);

        voiceToggle = tr.Find("SettingCon/Up/Voice").GetComponent<Toggle>();
        musicToggle = tr.Find("SettingCon/Up/Music").GetComponent<Toggle>();
        shakeToggle = tr.Find("SettingCon/Up/Snake").GetComponent<Toggle>();
        gdprToggle = tr.Find("SettingCon/Up/Gdpr").GetComponent<Toggle>();
        restoreToggle = tr.Find("SettingCon/Up/Restore");
        isNoADSBtn = tr.Find("NoAds");

        vivoTex = tr.Find("SettingCon/Vivo").GetComponent<Text>();

        levelTex = tr.Find("LevelTex").GetComponent<Text>();

        oppo = tr.Find("Oppo");


        dressBtn = tr.Find("DressButton");
        decorationBtn = tr.Find("DecorationButton");

        levelBtn = tr.Find("Level");
        plotBtn = tr.Find("Plot");


        // Every handler is bound to a transform looked up by path, so these paths must keep
        // matching the prefab hierarchy.
        EventHandle.RegistEvent<EventHandle.Click>(tr.Find("ClickArea"), OnStartGame);
        EventHandle.RegistEvent<EventHandle.Click>(tr.Find("LeftUp/Setting"), OnSetting);
        EventHandle.RegistEvent<EventHandle.Click>(tr.Find("LeftUp/Rank"), OnRank);
        EventHandle.RegistEvent<EventHandle.Click>(tr.Find("LeftUp/Share"), OnShare);
        EventHandle.RegistEvent<EventHandle.Click>(levelBtn, OnLevel);
        EventHandle.RegistEvent<EventHandle.Click>(plotBtn, OnPlot);
        EventHandle.RegistEvent<EventHandle.Click>(tr.Find("SettingCon/Close"), OnCloseSetting);
        EventHandle.RegistEvent<EventHandle.Click>(restoreToggle, OnRestore);
        EventHandle.RegistEvent<EventHandle.Click>(isNoADSBtn, OnNoAds);
        EventHandle.RegistEvent<EventHandle.Click>(dressBtn, OnDress);
        EventHandle.RegistEvent<EventHandle.Click>(decorationBtn, OnDecoration);
        
        var trans = tr.Find("SettingCon/Url");
        // Every child of SettingCon/Url gets the same handler; OnOpenUrl tells them apart only by
        // the clicked child's name.
        for (var i = 0; i < trans.childCount; i++)
        {
            EventHandle.RegistEvent<EventHandle.Click>(trans.GetChild(i), OnOpenUrl);
        }

        MsgHandle.Instance.Add(Define.Msg.On_PAI_SUCCESS, OnPAISuccess);

        voiceToggle.onValueChanged.AddListener(OnVoice);
        musicToggle.onValueChanged.AddListener(OnMusic);
        shakeToggle.onValueChanged.AddListener(OnSnake);
        
        gdprToggle.onValueChanged.AddListener(OnGdpr);

        // A toggle that is on means the feature is off, hence the negations. The listeners are
        // attached first, so any assignment that changes a toggle's state fires its handler and
        // syncs the background image.
        musicToggle.isOn = !Voice.GetMusic();
        voiceToggle.isOn = !Voice.GetVoice();
        shakeToggle.isOn = !UserData.Single.isShake;

        RefreshLevel();
        
        if (WJUtils.IsIPad())
        {
            shakeToggle.gameObject.SetActive(false);
        }

        // 办证商店隐藏按钮
        if (Application.platform == RuntimePlatform.WP8Player || UserData.Single.isNoADS || Common.IsIapDisabled())
        {
            // Store buttons are hidden when the platform is WP8, no-ads is already owned, or IAP
            // is disabled. Otherwise the no-ads button is forced visible, while the restore toggle
            // keeps its prefab state.
            restoreToggle.gameObject.SetActive(false);
            isNoADSBtn.gameObject.SetActive(false);
        }
        else if (!UserData.Single.isNoADS)
        {
            isNoADSBtn.gameObject.SetActive(true);
        }

        //刘海屏
        if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            // On notched screens the top-left buttons and the logo both move down by 85 local
            // units to clear the notch.
            var pos = leftUp.localPosition;
            leftUp.localPosition = new Vector3(pos.x, pos.y - 85, pos.z);

            pos = logoCon.localPosition;
            logoCon.localPosition = new Vector3(pos.x, pos.y - 85, pos.z);
        }

        //国内办证商店去除分享
        if (Common.IsDomesticAdPackage())
        {
            tr.Find("LeftUp/Share").gameObject.SetActive(false);
            tr.Find("SettingCon/Tip").gameObject.SetActive(false); //只有gdpr没有tip，对应的调成正常
            tr.Find("LeftUp/Rank").gameObject.SetActive(false); //显示国内页面的重构，将gdpr向上移动
            // With Rank and Tip hidden, the toggle row is reset to its parent's origin so that the
            // GDPR toggle sits where the removed items were.
            upCon.transform.localPosition = Vector3.zero;
            gdprToggle.gameObject.SetActive(true);
        }
        else if(Gdpr.IsEu())
        {
            gdprToggle.gameObject.SetActive(true);
        }
        else
        {
            gdprToggle.gameObject.SetActive(false);
            
        }

        // The plot button appears only when Define.isPlot is exactly 1.
        plotBtn.gameObject.SetActive(Define.isPlot == 1);

        oppo.gameObject.SetActive(false);
        vivoTex.gameObject.SetActive(false);


        GoldView.Show();
        // The guide window opens only when both conditions hold. For example, 199 gold never
        // triggers it, and 250 gold triggers it only while GuideActive is still true.
        if (UserData.Single.gold >= 200 && UserData.Single.GuideActive)
        {
            UIManager.OpenWindow<GuidView>();
        }

        if (Common.IsDomesticAdPackage())
        {
            var supportCon = tr.Find("SettingCon/Url");
            supportCon.gameObject.SetActive(false);
        }
    }

    

    protected override void Start()
    {
        // When UserData.isBranchMap is set, the stories window opens on top of home as soon as the
        // view starts.
        if (UserData.isBranchMap)
        {
            UIManager.OpenWindow<StoriesView>();
        }
    }

    private static bool IsFirstShow = true;

    public void RefreshLevel()
    {
        // Level ids are offset by 1000, and LevelView numbers its cells from 1001. For example,
        // currLevel 1005 is passed as 5 into the localized format string "10037".
        LocalizatioTex.SetTex(levelTex, string.Format(Common.GetString("10037"), UserData.Single.currLevel - 1000));
    }


    protected override void OnDestroy()
    {
        MsgHandle.Instance.Remove(Define.Msg.On_PAI_SUCCESS, OnPAISuccess);
        base.OnDestroy();
    }

    public void OnPlayAni(bool isSHow)
    {
        ani.Open(isSHow);
    }

    private void OnDress(GameObject go)
    {
        // Leaving home for dress-up hides the guide and banner and closes this window before
        // DressUpView opens with DressType 1. OnDecoration runs the same flow with 2 and also ends
        // the guide.
        MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, false);
        API.ShowOrHideBanner(false);
        UIManager.CloseWindow<HomeView>();
        DressUpView.DressType = 1;
        UIManager.OpenWindow<DressUpView>();
        CameraController.Instanse.MoveCamera();
    }

    private void OnDecoration(GameObject go)
    {
        // Clearing GuideActive also stops Awake from reopening the guide on later visits, since it
        // checks that flag.
        if (UserData.Single.GuideActive)
        {
            UserData.Single.GuideActive = false;
            UIManager.CloseWindow<GuidView>();
        }

        API.ShowOrHideBanner(false);
        UIManager.CloseWindow<HomeView>();
        DressUpView.DressType = 2;
        UIManager.OpenWindow<DressUpView>();
        CameraController.Instanse.MoveCamera();
    }

    private void OnStartGame(GameObject go)
    {
        // The current level's resources are checked and loaded first. The game scene loads only
        // when that succeeds; on failure the player simply stays on the home screen.
        Map.CheckAndLoadRes(UserData.Single.currLevel, succ =>
        {
            if (succ)
            {
                API.LoadSceneAnysc(API.Scene.GAMESCENE, API.LoadNormalLevel);
            }
        });
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1f);
        Close();
    }

    private void OnSetting(GameObject g)
    {
        // Toggles the settings panel; gold and guide are hidden while it is open and shown again
        // when this button closes it.
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, settingCon.gameObject.activeSelf);
        settingCon.gameObject.SetActive(!settingCon.gameObject.activeSelf);
        MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, !settingCon.gameObject.activeSelf);
    }

    private void OnCloseSetting(GameObject g)
    {
        // Unlike OnSetting, which toggles the panel, the close button always hides the panel and
        // always restores the gold display and guide.
        settingCon.gameObject.SetActive(false);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
        MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, true);
    }

    private void OnVoice(bool isOn)
    {
        // The background image is shown only while the toggle is off, meaning sound is enabled.
        // The click sound plays only when voice is re-enabled, after SetVoice, so that it can be
        // heard.
        voiceToggle.transform.Find("Background").GetComponent<Image>().enabled = !isOn;
        Voice.SetVoice(!isOn);
        if (!isOn)
        {
            Common.PlaySoundEffect("Common:button");
        }
    }

    private void OnMusic(bool isOn)
    {
        musicToggle.transform.Find("Background").GetComponent<Image>().enabled = !isOn;
        // Music uses the same inverted mapping; the extra true argument is passed to
        // Voice.SetMusic as given.
        Voice.SetMusic(!isOn, true);
    }

    private void OnSnake(bool isOn)
    {
        shakeToggle.transform.Find("Background").GetComponent<Image>().enabled = !isOn;
        // Shake is stored directly on UserData. Impact feedback with strength 2 fires only when
        // shake is turned back on.
        UserData.Single.isShake = !isOn;
        if (!isOn)
        {
            Common.PlayUIImpactFeedback(2);
        }
    }
    
    private void OnGdpr(bool isOn)
    {
        // The toggle's new value is ignored. Domestic packages open the URL held in string
        // "10029"; other builds hide TopGdprTips and hand control to Gdpr.ChangeToThis.
        if (Common.IsDomesticAdPackage())
        {
            WJUtils.OpenURL(Common.GetString("10029"), true);
        }
        else
        {
            TopGdprTips.isshow = false;
            Gdpr.ChangeToThis(3, API.StartGame, API.GDPR_MT);
        }
    }

    private void OnLevel(GameObject g)
    {
        UIManager.OpenWindow<LevelView>();
    }

    private void OnPlot(GameObject g)
    {
        UIManager.OpenWindow<StoriesView>();
    }

    private void OnRank(GameObject g)
    {
        // Opens the leaderboard through Unity's Social API.
        Social.ShowLeaderboardUI();
    }

    private void OnPAISuccess()
    {
        // The `this != null` check uses Unity's destroyed-object comparison, so the handler does
        // nothing once the view's object has been destroyed.
        if (this != null && isNoADSBtn != null && restoreToggle != null)
        {
            isNoADSBtn.gameObject.SetActive(false);
            restoreToggle.gameObject.SetActive(false);
        }
    }

    private void OnNoAds(GameObject g)
    {
        // Buys quantity 1 of the "NoAds" store entry. The success callback broadcasts
        // On_PAI_SUCCESS, which reaches OnPAISuccess here and any other subscriber.
        var temp = StoreTemplate.Tem("NoAds");
        UserData.Single.Buy(temp.key, UserData.IapType.NoAds, temp.IapId, 1, () =>
        {
            MsgHandle.Instance.Dispatcher(Define.Msg.On_PAI_SUCCESS);
        });
    }

    private void OnRestore(GameObject go)
    {
        // A successful restore broadcasts the same message as a purchase, so both paths hide the
        // store buttons.
        UserData.Single.RestorePurchase(() =>
        {
            MsgHandle.Instance.Dispatcher(Define.Msg.On_PAI_SUCCESS);
        });
    }

    private void OnShare(GameObject g)
    {
        // The share icon is written to disk once, from the ShareIcon texture in Resources encoded
        // as PNG. The texture is then unloaded, and later shares reuse the file.
        if (!File.Exists(Common.GetShareIconPath()))
        {
            var tex = Resources.Load<Texture2D>("ShareIcon");
            File.WriteAllBytes(Common.GetShareIconPath(), tex.EncodeToPNG());
            Resources.UnloadAsset(tex);
        }

        NCUtils.ShareMore(Common.GetString("10025"), "market://details?id=com.example.savethegirl.cn", Common.GetShareIconPath());
    }

    private void OnOpenUrl(GameObject g)
    {
        // Define.Url is indexed by the clicked object's name, so each child under SettingCon/Url
        // must be named after one of its keys.
        Application.OpenURL(Define.Url[g.name]);
    }

    private void OnOppoTip(GameObject go)
    {
    }

    public void LoadingCloseShowCrossPromo()
    {
    }
}
