/*
 * Shows the failure screen for two seconds, then either loads the dress scene or opens RelifeView
 * and closes. The dress scene route is taken only off the branch map with ChooseId at most 1, and
 * it shows an interstitial ad first when UserData.isCheckIns is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniFramework;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// 游戏界面失败
/// </summary>
public class GameOverView : BaseView
{
    private void Awake()
    {
        StartCoroutine(Delay());
    }

    private IEnumerator Delay()
    {
        yield return new WaitForSeconds(2f);
        if (!UserData.isBranchMap && UserData.Single.ChooseId <= 1)
        {
            ReturnHome();
        }
        else
        {
            UIManager.OpenWindow<RelifeView>();
            Close();
        }

    }

    private void ReturnHome()
    {
        if(UserData.Single.isCheckIns)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelFail, null);
        }
        API.LoadSceneAnysc(API.Scene.DRESSSCENE,API.LoadDress);
    }
}
