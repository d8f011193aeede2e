/*
 * Groups nested view helpers for UI. The plain classes are made by a static Create that looks up
 * fixed child names under the given transform, then write to those children through property
 * setters or Refresh. The two MonoBehaviours, a self-destroying effect and a clickable option,
 * instead set themselves up in Unity's Awake and Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Widget
{
    #region HomeAni
    public class HomeAni
    {
        Animator logoAni, startAni, leftUpAni, levelAni, noAdsAni, levelTexAni, decorationAni, dressAni;

        /// <summary>
        /// Each of the eight named children must exist and carry an Animator.
        /// </summary>
        public static HomeAni Create(Transform trs)
        {
            HomeAni home = new HomeAni();
            home.logoAni = trs.Find("logoCon").GetComponent<Animator>();
            home.startAni = trs.Find("Start").GetComponent<Animator>();
            home.leftUpAni = trs.Find("LeftUp").GetComponent<Animator>();
            home.levelAni = trs.Find("Level").GetComponent<Animator>();
            home.noAdsAni = trs.Find("NoAds").GetComponent<Animator>();
            home.levelTexAni = trs.Find("LevelTex").GetComponent<Animator>();
            home.decorationAni = trs.Find("DecorationButton").GetComponent<Animator>();
            home.dressAni = trs.Find("DressButton").GetComponent<Animator>();
            return home;
        }

        /// <summary>
        /// isShow true plays reset and false plays start, each from the beginning on layer 0;
        /// children that are inactive are skipped.
        /// </summary>
        public void Open(bool isShow)
        {
            if (logoAni.gameObject.activeSelf) { logoAni.Play(isShow ? "reset" : "start", 0, 0f); }
            if (startAni.gameObject.activeSelf) { startAni.Play(isShow ? "reset" : "start", 0, 0f); }
            if (leftUpAni.gameObject.activeSelf) { leftUpAni.Play(isShow ? "reset" : "start", 0, 0f); }
            if (levelAni.gameObject.activeSelf) { levelAni.Play(isShow ? "reset" : "start", 0, 0f); }
            if (noAdsAni.gameObject.activeSelf) { noAdsAni.Play(isShow ? "reset" : "start", 0, 0f); }
            if (levelTexAni.gameObject.activeSelf) { levelTexAni.Play(isShow ? "reset" : "start", 0, 0f); }
            if (decorationAni.gameObject.activeSelf) { decorationAni.Play(isShow ? "reset" : "start", 0, 0f); }
            if (dressAni.gameObject.activeSelf) { dressAni.Play(isShow ? "reset" : "start", 0, 0f); }
        }
    }
    #endregion

    #region LevelProgress
    public class LevelProgress
    {
        public Transform trs;
        private Text currTex, nextTex;
        private RectTransform proItem;
        private Transform proCon;
        private int _cnt, _pro;
        private float initWidth;

        /// <summary>
        /// initWidth is read from the value child's width; item is a template cloned once per
        /// segment by cnt, and bg is the parent of those clones.
        /// </summary>
        public static LevelProgress Create(Transform trs)
        {
            LevelProgress lp = new LevelProgress();
            lp.trs = trs;
            lp.currTex = trs.Find("curr/Text").GetComponent<Text>();
            lp.nextTex = trs.Find("next/Text").GetComponent<Text>();
            lp.proItem = trs.Find("item").GetComponent<RectTransform>();
            lp.proCon = trs.Find("bg");
            lp.initWidth = trs.Find("value").GetComponent<RectTransform>().sizeDelta.x;
            return lp;
        }

        public int level
        {
            set
            {
                // Branch maps show the branch key and the 1-based position of the current branch
                // level, so a current level equal to begin shows 1. Main levels show value minus
                // 1000 and the next number, e.g. 1007 shows 7 and 8, or - in both once
                // maxUnlockLevel minus 1000 exceeds maxLevelCnt.
                UserData ud = UserData.Single;

                if (UserData.isBranchMap)
                {
                    currTex.text = UserData.currBranchTemplete.key;
                    nextTex.text = (ud.GetBranchCurrLevel(UserData.currBranchTemplete) - UserData.currBranchTemplete.begin + 1).ToString();
                }
                else
                {
                    currTex.text = (ud.maxUnlockLevel - 1000) > ud.maxLevelCnt ? "-" : (value - 1000).ToString();
                    nextTex.text = (ud.maxUnlockLevel - 1000) > ud.maxLevelCnt ? "-" : (value - 1000 + 1).ToString();
                }
            }
        }

        public int cnt
        {
            get { return _cnt; }
            set
            {
                // Setting cnt resets progress and rebuilds the segments, so set it before
                // progressAdd.
                _cnt = value;
                _pro = 0;
                Utils.RemoveAllChildren(proCon);

                for (int i = 1; i <= _cnt; i++)
                {
                    RectTransform item = UnityEngine.Object.Instantiate(proItem, proCon);
                    item.gameObject.SetActive(true);
                    // Each width leaves 10 units for each of the cnt-1 gaps: initWidth 400 and cnt
                    // 3 give (400-20)/3, about 126.7.
                    item.sizeDelta = new Vector2((initWidth - (_cnt - 1) * 10f) / _cnt, item.sizeDelta.y);
                }
            }
        }

        public bool progressAdd
        {
            set
            {
                // Each set fills the next segment, green for true and red for false; segment
                // _pro-1 must exist, so call it at most cnt times after setting cnt.
                _pro++;
                proCon.GetChild(_pro - 1).Find(value ? "green" : "red").gameObject.SetActive(true);
            }
        }

        public void ProgressReduce()
        {
            // Clears both marks on the last filled segment and steps back; it needs at least one
            // filled segment.
            proCon.GetChild(_pro - 1).Find("red").gameObject.SetActive(false);
            proCon.GetChild(_pro - 1).Find("green").gameObject.SetActive(false);

            _pro--;
        }
    }
    #endregion

    #region Effect
    public class Effect : MonoBehaviour
    {
        /// <summary>
        /// Seconds left before the object is destroyed; 60 unless the duration setter changes it.
        /// </summary>
        private float _duration = 60f;
        private void Awake()
        {
            StartCoroutine(DestroySelf());
        }

        private IEnumerator DestroySelf()
        {
            // The remaining time is read every frame, so setting duration after Awake, even
            // mid-countdown, replaces the time left.
            while (_duration > 0f)
            {
                yield return null;
                _duration -= Time.deltaTime;
            }

            Destroy(gameObject);
        }

        public float duration
        {
            set { _duration = value; }
        }
    }
    #endregion

    #region SignItem
    public class SignItem
    {
        public enum State
        {
            HasAward,
            Award,
            UnAward
        }

        public Transform icon;
        private Transform mask, curr;
        private Text goldTex, dayTex;

        public static SignItem Create(Transform trs)
        {
            SignItem item = new SignItem();
            item.icon = trs.Find("Image");
            item.mask = trs.Find("Mask");
            item.curr = trs.Find("Curr");
            item.goldTex = trs.Find("gold").GetComponent<Text>();
            item.dayTex = trs.Find("Day").GetComponent<Text>();
            return item;
        }

        public float gold
        {
            set { goldTex.text = value.ToString(); }
        }

        public State state
        {
            set
            {
                // HasAward shows the mask, Award shows the current-day marker, and UnAward hides
                // both.
                mask.gameObject.SetActive(State.HasAward == value);
                curr.gameObject.SetActive(State.Award == value);
            }
        }

        public int day
        {
            // The day number fills the localized format string under key 10028.
            set { dayTex.text = string.Format(Common.GetString("10028"), value); }
        }
    }
    #endregion

    #region StoriesItem
    public class StoriesItem
    {
        public BranchTemplate bt;
        private Text name, daZTex;
        private Transform video, daZ, gold, daZImg;
        private Image proValue;

        public static StoriesItem Create(Transform trs)
        {
            StoriesItem item = new StoriesItem();
            item.name = trs.Find("Name").GetComponent<Text>();
            item.video = trs.Find("Video");
            item.daZ = trs.Find("DaZ");
            item.daZTex = trs.Find("DaZ/Text").GetComponent<Text>();
            item.gold = trs.Find("Gold");
            item.daZImg = trs.Find("DaZImg");
            item.proValue = trs.Find("pro/Value").GetComponent<Image>();
            return item;
        }

        public void Refresh(int id)
        {
            // id is one less than the template id, so row 0 shows template 1.
            bt = BranchTemplate.Tem(id + 1);
            name.text = bt.name;
            proValue.fillAmount = UserData.Single.GetBranchProcess(bt);

            // Type 1 shows a video marker while the first branch level, begin, is still locked,
            // and hides all price marks; other types show the discounted price, value times
            // discount, with its marker when discount is above 0, else the gold marker.
            if (bt.type == 1)
            {
                video.gameObject.SetActive(!UserData.Single.CheckBranchLevelUnlokck(bt, bt.begin));
                daZ.gameObject.SetActive(false);
                gold.gameObject.SetActive(false);
                daZImg.gameObject.SetActive(false);
            }
            else
            {
                this.video.gameObject.SetActive(false);
                if (bt.discount > 0)
                {
                    daZ.gameObject.SetActive(true);
                    daZTex.text = (bt.value * bt.discount).ToString();
                    gold.gameObject.SetActive(false);
                    daZImg.gameObject.SetActive(true);
                }
                else
                {
                    daZ.gameObject.SetActive(false);
                    gold.gameObject.SetActive(true);
                    daZTex.text = bt.value.ToString();
                    daZImg.gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion

    #region LevelStar
    public class LevelStar
    {
        private RectTransform trs;
        private Transform finish;
        private Animator ani;
        private float parentWidth;
        float p;

        public static LevelStar Create(Transform trs)
        {
            LevelStar ls = new LevelStar();
            // The parent width is read once here, so progress keeps using that width even if the
            // parent is resized later.
            ls.parentWidth = trs.parent.GetComponent<RectTransform>().sizeDelta.x;
            ls.trs = trs.GetComponent<RectTransform>();
            ls.ani = trs.Find("star").GetComponent<Animator>();
            ls.finish = trs.Find("finish");
            return ls;
        }

        public float progress
        {
            get { return p; }
            set
            {
                p = value;
                // progress is a fraction of the parent width: parentWidth 600 and progress 0.5 put
                // the star at x 300.
                trs.anchoredPosition = Vector3.right * parentWidth * p;
            }
        }

        public bool isFinish
        {
            set
            {
                // The finish child is shown while not finished; a finished star plays Idle, an
                // unfinished one xingxing.
                finish.gameObject.SetActive(!value);

                if (value) { ani.Play("Idle"); }
                else { ani.Play("xingxing"); }
            }
        }
    }
    #endregion

    #region Select
    public class SelectItem : MonoBehaviour
    {
        /// <summary>
        /// Set by Init, which must run before Start since Start reads index and act.
        /// </summary>
        public int index = -1;
        private string act = string.Empty;
        private Image img;
        private Text text;
        private Transform shine, newBg, video;
        UnityAction<SelectItem> call;

        void Awake()
        {
            img = transform.Find("Image").GetComponent<Image>();
            text = transform.Find("Text").GetComponent<Text>();
            shine = transform.Find("shine");
            newBg = transform.Find("newBg");
            video = transform.Find("video");

            EventHandle.RegistEvent<EventHandle.Click>(transform, OnClick);
        }

        void Start()
        {
            // act is a sprite name, optionally followed by ':' and a text part; text after '$' is
            // shown as is, otherwise the part is a localized string key. E.g. icon:key_a shows
            // GetString("key_a"), icon:x$Hi shows Hi, and icon alone clears the text.
            string[] arr = act.Split(':');
            img.sprite = Utils.GetSprite(arr[0]);

            if (arr.Length > 1)
            {
                string[] str = arr[1].Split('$');

                if (str.Length > 1)
                {
                    text.text = str[1];
                }
                else
                {
                    text.text = Common.GetString(str[0]);
                }
            }
            else { text.text = string.Empty; }

            // The first two options, index 0 and 1, have no shine, new background or video; later
            // ones show the video marker until CheckThirdOption passes for the current level and
            // choice, and spin the shine forever.
            if (index < 2)
            {
                shine.gameObject.SetActive(false);
                newBg.gameObject.SetActive(false);
                video.gameObject.SetActive(false);
            }
            else
            {
                UserData ud = UserData.Single;
                video.gameObject.SetActive(!ud.CheckThirdOption(ud.currLevel, ud.ChooseId));
                shine.DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            }
        }

        private void OnClick(GameObject go)
        {
            call?.Invoke(this);
        }

        /// <summary>
        /// Greys the option and its image, hides the shine and new background, and greys the video
        /// marker.
        /// </summary>
        public void OnFocus()
        {
            Utils.SetUIGrey(transform, true, false);
            Utils.SetUIGrey(img.transform, true, false);
            shine.gameObject.SetActive(false);
            newBg.gameObject.SetActive(false);
            Utils.SetUIGrey(video, true, false);
        }

        public void Init(int index, string act, UnityAction<SelectItem> call)
        {
            this.index = index;
            this.act = act;
            this.call = call;
        }

        /// <summary>
        /// Only turns the ok or fail mark on; neither value hides a mark already shown.
        /// </summary>
        public bool isSelectOk
        {
            set
            {
                if (value)
                {
                    transform.Find("ok").gameObject.SetActive(true);
                }
                else
                {
                    transform.Find("fail").gameObject.SetActive(true);
                }
            }
        }
    }
    #endregion
}
