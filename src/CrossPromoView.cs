/*
 * Exposes a persistent singleton that shows and hides a cross-promotion feed list through native
 * action calls, swapping it with the ad banner. Init creates the object; its Start then installs
 * the one implementation, CrossPromoViewToutiao. Until that Start has run, IsReady returns false
 * and Show and Hide do nothing.
 */
using UnityEngine;

public class CrossPromoView : MonoBehaviour
{ 
    /// <summary>
    /// Action ids passed to WJUtils.CallAction_Void to show or hide the feed list.
    /// </summary>
    private static readonly int ACTION_SHOW_FEEDLIST = 7000;
    private static readonly int ACTION_HIDE_FEEDLIST = 7001;
    public static CrossPromoView _instance;
    private CrossPromoInterface _crossPromoImpl;
    private abstract class CrossPromoInterface
    {
        public abstract bool IsReady();
        public abstract void Show(float x, float y, float width, float height, float rotation);
        public abstract void Hide();
        public abstract void ShowFeedList(float x, float y, float width, float height, string titleFontColor);
        public abstract void HideFeedList();
    }

    /// <summary>
    /// Show and Hide are empty here, so only the feed-list path has any visible effect.
    /// </summary>
    private class CrossPromoViewToutiao : CrossPromoInterface
    {
        public CrossPromoViewToutiao()
        {
            Debug.Log("Toutiao FeedList View Start.");
        }

        public override bool IsReady()
        {
            return true;
        }

        public override void Hide()
        {
            
        }

        public override void Show(float x, float y, float width, float height, float rotation)
        {
            
        }

        /// <summary>
        /// Takes x and y as screen fractions for the list's centre, with y counted from the bottom,
        /// and sends a top-left pixel origin. For example, on a 1080x1920 screen, x=0.5, y=0.25,
        /// width=600, height=300 gives realX=540-300=240 and realY=1440-150=1290, sent as
        /// "240,1290,600,300".
        /// </summary>
        public override void ShowFeedList(float x, float y, float width, float height, string titleFontColor)
        {
            float realX = Screen.width * x - width / 2f;
            float realY = Screen.height * (1 - y) - height / 2f;
            string param = System.Convert.ToInt32(realX).ToString() + "," + System.Convert.ToInt32(realY).ToString() + "," + System.Convert.ToInt32(width).ToString() + "," + System.Convert.ToInt32(height).ToString();

            // The colour is appended as a fifth field only when non-empty; otherwise four fields
            // are sent.
            if (titleFontColor.Length > 0)
            {
                param = param + "," + titleFontColor;
            }

            WJUtils.CallAction_Void(ACTION_SHOW_FEEDLIST, param);
        }

        public override void HideFeedList()
        {
            WJUtils.CallAction_Void(ACTION_HIDE_FEEDLIST, string.Empty);
        }
    }

    public static void Init()
    {
        // Repeat calls reuse the existing object, so only one instance exists and it survives
        // scene loads.
        if (!_instance)
        {
            _instance = new GameObject("CrossPromoObj").AddComponent<CrossPromoView>();
            DontDestroyOnLoad(_instance.gameObject);
        }
    }

    private void Start()
    {
        // Created in Start rather than Init, so calls made in the same frame as Init still see a
        // null implementation.
        _crossPromoImpl = new CrossPromoViewToutiao();
    }

    private void Update()
    {
        
    }

    public bool IsReady()
    {
        if (_crossPromoImpl == null)
        {
            return false;
        }

        return _crossPromoImpl.IsReady();
    }

    public void Show(float x, float y, float width, float height, float rotation, bool feedList = false, string titleFontColor = "")
    {
        if (_crossPromoImpl == null)
        {
            return;
        }

        // Showing the feed list hides the banner first; Hide with feedList true shows it again, so
        // the two calls must be paired.
        if (feedList)
        {
            _crossPromoImpl.ShowFeedList(x, y, width, height, titleFontColor);
            API.ShowOrHideBanner(false);
        }
        else
        {
            _crossPromoImpl.Show(x, y, width, height, rotation);
        }
    }

    public void Hide(bool feedList = false)
    {
        if (_crossPromoImpl == null)
        {
            return;
        }

        if (feedList)
        {
            // The banner is shown again before the native list is hidden.
            API.ShowOrHideBanner(true);
            _crossPromoImpl.HideFeedList();
        }
        else 
        {
            _crossPromoImpl.Hide();
        }
    }
}
