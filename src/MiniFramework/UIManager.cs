/*
 * Opens and closes window prefabs that carry a BaseView component under one UI root that survives
 * scene loads, and tracks them in a static list. A window is found either by its exact component
 * type or by its GameObject name with "(Clone)" removed. A found window whose closeIsDestroy is
 * false is reactivated and re-initialised; otherwise a new copy of UI/Prefab/<name> is
 * instantiated and added. Closing calls BaseView.Close. The view leaves the list only when
 * closeIsDestroy is set, so kept windows stay available for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniFramework
{
    public class UIManager
    {
        private static List<BaseView> viewList = new List<BaseView>();

        static Camera _uiCamera = null;
        public static Camera UiCamera
        {
            get
            {
                if (null == _uiCamera)
                {
                    // The UiRoot prefab must have a direct child named "Camera" with a Camera
                    // component.
                    _uiCamera = UiRoot.Find("Camera").GetComponent<Camera>();
                }
                return _uiCamera;
            }
        }

        private static Transform _uiRoot = null;
        public static Transform UiRoot
        {
            get
            {
                if (null == _uiRoot)
                {
                    // The first read of UiRoot creates the root, so any window or dialog creation
                    // can trigger it.
                    GameObject uiRoot = MonoBehaviour.Instantiate(Resources.Load<GameObject>("UI/Prefab/UiRoot"));
                    MonoBehaviour.DontDestroyOnLoad(uiRoot);
                    _uiRoot = uiRoot.transform;
                }
                return _uiRoot;
            }
        }

        public static void RemoveView(BaseView v)
        {
            viewList.Remove(v);
        }

        #region 判断是否打开
        public static bool IsActiveWindow<T>() where T : BaseView
        {
            // The types must match exactly, so a subclass of T is not found. Unity's bool test
            // also treats a destroyed view as absent.
            var view = viewList.Find(o => (o).GetType() == typeof(T)) as T;
            return view ? true : false;
        }

        /// <summary>
        /// 向下转型获取窗口对象
        /// </summary>
        public static T GetWindow<T>() where T : BaseView
        {
            return viewList.Find(o => (o).GetType() == typeof(T)) as T;
        }
        #endregion

        #region 打开关闭窗口
        public static T OpenWindow<T>(int siblingIndex = -1, params object[] args) where T : BaseView
        {
            var view = viewList.Find(o => (o).GetType() == typeof(T)) as T;

            //窗口已存在
            if (view && !view.closeIsDestroy)
            {
                view.gameObject.SetActive(true);
                view.Init(args);
                //调整到最顶层.
                view.transform.SetAsLastSibling();
            }          
            else    //窗口不存在，动态加载UI
            {
                // The prefab file must be named exactly like the class T.
                GameObject uiObj = MonoBehaviour.Instantiate(Resources.Load("UI/Prefab/" + typeof(T).Name), UiRoot) as GameObject;
                if (siblingIndex >= 0)
                {
                    uiObj.transform.SetSiblingIndex(siblingIndex);
                }
                // The T component has to be on the prefab's root object.
                view = uiObj.GetComponent<T>();
                view.Init(args);
                viewList.Add(view);
            }
            return view;
        }

        public static BaseView OpenWindow(string viewName, int siblingIndex = -1, params object[] args)
        {
            // Names are compared after removing the "(Clone)" suffix that Instantiate adds, so
            // viewName is the prefab name.
            BaseView v = viewList.Find(o => o.name.Replace("(Clone)", string.Empty) == viewName);
            //窗口已存在
            if (v && !v.closeIsDestroy)
            {
                v.gameObject.SetActive(true);
                v.Init(args);
            }
            else    //动态加载UI
            {
                GameObject res = Resources.Load<GameObject>("UI/Prefab/" + viewName);
                if (res == null)
                {
                    // Unlike the generic overload, a missing asset returns null after logging.
                    MonoBehaviour.print(string.Format("can't find the asset [{0}]", "UI/Prefab/" + viewName));
                    return null;
                }
                GameObject uiObj = MonoBehaviour.Instantiate(res, UiRoot);
                if (siblingIndex >= 0)
                {
                    uiObj.transform.SetSiblingIndex(siblingIndex);
                }
                v = uiObj.GetComponent<BaseView>();
                v.Init(args);
                viewList.Add(v);
            }
            return v;
        }

        public static void CloseWindow<T>() where T : BaseView
        {
            var v = viewList.Find(o => (o).GetType() == typeof(T)) as T;

            if (v)
            {
                if (v.closeIsDestroy)
                {
                    // The view is taken out of the list before Close, so it cannot be found again
                    // while it is being destroyed.
                    RemoveView(v);
                }
                v.Close();
            }
        }

        public static void CloseWindow(string viewName)
        {
            BaseView v = viewList.Find(o => o.name.Replace("(Clone)", string.Empty) == viewName);
            if (v)
            {
                if (v.closeIsDestroy)
                {
                    RemoveView(v);
                }
                v.Close();
            }
        }

        public static void CloseAllWindows()
        {
            BaseView v = null;

            // The loop runs backwards because RemoveView shrinks the list while it is walked.
            for (int i = viewList.Count - 1; i >= 0; i--)
            {
                v = viewList[i];

                // Views without isEscrowOn stay open.
                if (v != null && v.isEscrowOn)
                {
                    if (v.closeIsDestroy)
                    {
                        RemoveView(v);
                    }
                    v.Close();
                }
            }
        }
        #endregion
    }
}
