/*
 * Base behaviour for screens. Unity's Awake, Start and OnDestroy forward to virtual Super methods,
 * which subclasses override instead. When ads are on, Start polls every two seconds and shows a
 * banner at mAdPos if none is visible and IsShowBanner allows it. Destroy stops every tween and
 * sound effect, and Escape is passed to WJUtils as action 16.
 */
using UnityEngine;
using MiniFramework;
public class PBase : MonoBehaviour
{
    /// <summary>
    /// Static, so turning it off suppresses the banner poll on every screen at once.
    /// </summary>
    public static bool IsShowBanner = true;
    protected Common.AdsPosition mAdPos = Common.AdsPosition.Bottom;
    private void Awake()
    {
        SuperAwake();
    }

    protected virtual void SuperAwake()
    {

    }

    private void Start()
    {
        SuperStart();
    }

    protected virtual void SuperStart()
    {
        // No-ads users never start the poll, so a subclass overriding SuperStart without calling
        // base shows no banner.
        if (!UserData.Single.isNoADS)
        {
            InvokeRepeating(nameof(OnBannerShow), 0f, 2f);
        }
    }

    private void OnDestroy()
    {
        SuperDestroy();
    }

    protected virtual void SuperDestroy()
    {
        // KillAll stops every DOTween tween in the game, not just this object's.
        DG.Tweening.DOTween.KillAll();
        WJSound2D.StopAllEffect();
    }

    private void LateUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            WJUtils.CallAction_Void(16, string.Empty);
        }
    }

    protected void OnBannerShow()
    {
        if (!WJUtils.IsAdsVisible() && IsShowBanner )
        {
            ShowBanner();
        }
    }

    protected void ShowBanner()
    {
        Common.ShowBanner(mAdPos);
    }

    protected void HideAds()
    {
        WJUtils.HideAds();
    }

    protected void RemoveBanner()
    {
        WJUtils.RemoveAds();
    }
}
