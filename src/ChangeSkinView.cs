using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// New outfit from the win screen's gift box: args[0] is the ItemTemplate offered. A rewarded
/// video gives and equips it; No thanks leaves it unowned. Closing hands back to the win screen.
/// </summary>
public class ChangeSkinView : BaseView
{
    private ItemTemplate item;
    private Image icon;
    private bool isClick;

    private void Awake()
    {
        icon = transform.Find("Icon").GetComponent<Image>();
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("btns/Reward"), OnReward);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("btns/NoThanks"), OnNoThanks);
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        item = args[0] as ItemTemplate;
        icon.sprite = Resources.Load<Sprite>("UI/Texture/" + item.Icon);
        isClick = false;
        UserData.Single.SendNewOutfifMT(UserData.NewOutfif.Show);
    }

    private void OnReward(GameObject go)
    {
        // Locked while the video is pending, so a second tap cannot start another one.
        if (isClick)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        isClick = true;
        UserData.Single.SendNewOutfifMT(UserData.NewOutfif.Reward);
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.GetSkin_levelEnd, (bool success) =>
        {
            if (success)
            {
                var data = UserData.Single;
                // UnLock owns, equips and saves the item.
                data.UnLock(item);
                data.SendNewOutfifMT(UserData.NewOutfif.RewardSuccess);
                if (item.DressType == 1)
                {
                    data.SendGetSkin(item.key, item.BuyType, UserData.SkinSource.SETTLEMENT);
                }
                else
                {
                    data.SendGetFurniture(item.key, item.BuyType, UserData.SkinSource.SETTLEMENT);
                }
                DeltaDNAEventHelper.TrackRewardedVideoEvent(RenveVanHelper.Level, AdsManager.ERewardVideoType.GetSkin_levelEnd.ToString(),
                    (item.DressType == 1 ? UserData.RewardType.Skin : UserData.RewardType.Furniture).ToString(), 1);
                Back();
            }
            else
            {
                MessageBox.Create(Common.GetString("10026"));
                isClick = false;
            }
        }, () => { isClick = false; }, null, true);
    }

    private void OnNoThanks(GameObject go)
    {
        if (isClick)
        {
            return;
        }
        UserData.Single.SendNewOutfifMT(UserData.NewOutfif.NoThanks);
        Back();
    }

    /// <summary>
    /// The win screen left its buttons hidden for this window; they come back here and its
    /// cross-promo is shown again.
    /// </summary>
    private void Back()
    {
        Close();
        var resultB = UIManager.GetWindow<ResultBView>();
        if (resultB && resultB.gameObject.activeSelf) resultB.ShowBtns(true);
        var resultC = UIManager.GetWindow<ResultCView>();
        if (resultC && resultC.gameObject.activeSelf) resultC.ShowBtns(true);
        var resultD = UIManager.GetWindow<ResultDView>();
        if (resultD && resultD.gameObject.activeSelf) resultD.ShowBtns(true);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_RESULT_CROSS);
    }
}
