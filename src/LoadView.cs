/*
 * Shows a timed progress bar and finishes at most once. It finishes either when the ABTest_Init
 * message arrives or when the coroutine sees both initialization flags set. Finishing runs the
 * callback passed to Create and destroys the view 0.1 s later. If neither happens within the bar's
 * time, the bar stays full and the view waits for the message.
 */
using System.Collections;
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadView : BaseView
{
    private Image progressImg;
    private UnityAction callBack;
    private RectTransform women;
    private float width;
    private bool isFinish;

    public static void Create(UnityAction call)
    {
        var load = UIManager.OpenWindow<LoadView>();
        load.callBack = call;
    }

    private void Awake()
    {
        isEscrowOn = false;
        MsgHandle.Instance.Add(Define.Msg.ABTest_Init,OnFinish);
        progressImg = transform.Find("Progress").GetComponent<Image>();
        width =progressImg.preferredWidth;
        // The travel width of the marker is scaled by the same width-to-height ratio that
        // LevelView uses.
        width *= (float)Screen.width / Screen.height / 0.55979455f;
        women = transform.Find("Progress/Women").GetComponent<RectTransform>();
        StartCoroutine(ProgressHandle());
    }

    private IEnumerator ProgressHandle()
    {
        var time = 3.2f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
            // The loop runs for 3.2 s but fills over 3 s, and fillAmount clamps to 0..1, so the
            // bar stays empty for about 0.2 s. At time 1.5 the fill is 0.5 and the marker sits at
            // the centre, moving from -width/2 to +width/2.
            progressImg.fillAmount = 1 - time / 3f;
            women.anchoredPosition = Vector3.right * width * (progressImg.fillAmount - 0.5f);
            //国际初始化成功 GDPR成功跳转
            if (RenveVanHelper.inited && GdprInit.GDPRChecked)
            {
                OnFinish();
            }
        }
    }

    protected override void OnDestroy()
    {
        var homeView = UIManager.GetWindow<HomeView>();
        if (homeView)
        {
            homeView.LoadingCloseShowCrossPromo();
        }

        MsgHandle.Instance.Remove(Define.Msg.ABTest_Init,OnFinish);

    }

    private void OnFinish()
    {
        // This guard stops a repeat finish, since the coroutine keeps checking the flags every
        // frame after the first one.
        if (isFinish)
        {
            return;
        }

        isFinish = true;
        callBack?.Invoke();
        
        Invoke("Destr",0.1f);
    }

    private void Destr()
    {
        DestroyObject(this.gameObject);
    }
}
