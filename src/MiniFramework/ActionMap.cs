/*
 * Loads a level's camera settings, state names and entities from JSON, then runs entity chains by
 * id. Entities named Begin, End, Fail and Right have special meaning, RoleAction entities animate
 * roles, and SelectAction entities show a choice. Mutable static fields such as isPlay, isGameover
 * and selectionCnt carry game state for other classes. A snapshot flow lets a wrong choice be
 * retried: BeginRecord starts it, Record captures each role the first time it acts, a SelectAction
 * stops it, and ResetToMark restores the roles and the camera and replays the key list that held
 * the choice.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MiniFramework
{
    public class ActionMap : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. The static methods reach actionDic, begin and the recording state through
        /// it, so an ActionMap must have woken first.
        /// </summary>
        public static ActionMap Ins = null;
        public static bool isEdit;
        public static bool isPlay;
        public static bool isGameover;
        public static int level;
        public static int selectionCnt = 0;
        public static int itemIndex = 0;

        public EntityLogic currSelectAction = null;

        private static Transform _sceneRoot;
        public Dictionary<int, EntityLogic> actionDic;
        public Dictionary<string, Role.StateName> stateNameDic;
        public EntityLogic begin;
        private Dictionary<string, Role> relifeDic;

        private bool isRecord;
        private List<int> selectskeys;
        private void Awake()
        {
            Ins = this;
            actionDic = new Dictionary<int, EntityLogic>();
        }

        /// <summary>
        /// Finds the object tagged "SceneRoot" on first use and caches its transform.
        /// </summary>
        public static Transform sceneRoot
        {
            get
            {
                if (null == _sceneRoot)
                {
                    _sceneRoot = GameObject.FindGameObjectWithTag("SceneRoot").transform;
                }
                return _sceneRoot;
            }
        }

        public static void Load(string json)
        {
            // Clearing first keeps entities from a previous level from staying reachable by id.
            Ins.actionDic.Clear();
            CreateByJson(json, sceneRoot, null, false);

        }

        /// <summary>
        /// "info" holds the CameraData that is applied to the camera and then fitted to the screen
        /// with Adatp. The optional "stateName" array fills stateNameDic keyed by each state's id,
        /// and the "enties" array builds the entities.
        /// </summary>
        public static ActionMap CreateByJson(string json, Transform parent, UnityEngine.Events.UnityAction<EntityLogic> createEntityCallFun = null, bool isEdit = false)
        {
            if (string.Empty != json)
            {
                selectionCnt = 0;
                JsonData jd = JsonMapper.ToObject(new JsonReader(json));


                CameraData cameraData = JsonMapper.ToObject<CameraData>(new JsonReader((jd["info"]).ToJson()));
                CameraController.Instanse.SetJson(cameraData);
                CameraController.Instanse.Adatp();

                JsonData subJd = null;
                JsonData subInnerJd = null;

                if (jd.Keys.Contains("stateName"))
                {
                    subJd = jd["stateName"];
                    Ins.stateNameDic = new Dictionary<string, Role.StateName>();
                    for (int i = 0; i < subJd.Count; i++)
                    {
                        Role.StateName state = JsonUtility.FromJson<Role.StateName>(subJd[i].ToJson());
                        Ins.stateNameDic[state.id] = state;
                    }
                }

                subJd = jd["enties"];
                EntityLogic entityLogic = null;
                {
                    string typeName;
                    for (var i = 0; i < subJd.Count; i++)
                    {
                        subInnerJd = subJd[i];
                        // The integer "t" indexes Def.EntityMapping to get a type name. "None"
                        // falls back to the base EntityLogic, and JsonUtility fills that type's
                        // fields from the same entry.
                        typeName = Def.EntityMapping[(int)subInnerJd["t"]];
                        entityLogic = JsonUtility.FromJson(subInnerJd.ToJson(),
                            System.Type.GetType(typeName == "None" ? "MiniFramework.EntityLogic" : typeName)) as EntityLogic;
                        if (null != createEntityCallFun)
                        {
                            createEntityCallFun(entityLogic);
                        }
                        // A repeated Id overwrites the earlier entry.
                        Ins.actionDic[entityLogic.Id] = entityLogic;
                        if ("Begin" == entityLogic.n)
                        {
                            Ins.begin = entityLogic;
                        }
                        else if (entityLogic.t == EntityTag.SelectAction)
                        {
                            selectionCnt++;
                        }
                    }
                }
            }

            return null;
        }

        public void OnStartGame()
        {
            isPlay = true;
        }

        public Vector3 WorldPosToUiPos(Vector3 worldPos)
        {
            // Projects through the game camera to screen space, then back through the UI camera,
            // and flattens the result to z 0.
            Vector3 result = UIManager.UiCamera.ScreenToWorldPoint(CameraController.Instanse.mycamera.WorldToScreenPoint(worldPos));
            result.z = 0;
            return result;
        }

        public void RunAction()
        {
            if (Ins.begin != null)
            {
                isGameover = false;
                Action(Ins.begin.act);
            }


            if (Map.currRoomId == 1006)
            {
                CameraController.Instanse.Near(() =>
                {
                    MaskView.ShowMask(() =>
                    {
                        CameraController.Instanse.Reset(false);
                        CameraController.Instanse.Adatp();
                    });
                });
            }
        }

        /// <summary>
        /// Handles each id in keys in list order; a key missing from actionDic makes the indexer
        /// throw. The loop keeps going after a choice is shown, so later ids in the same list still
        /// run.
        /// </summary>
        public static void Action(List<int> keys)
        {
            if (null != Ins)
            {
                bool isEnd = false;

                for (int i = 0; i < keys.Count; i++)
                {
                    int key = keys[i];
                    EntityLogic el = Ins.actionDic[key];

                    if ("End" == el.n)
                    {
                        MsgHandle.Instance.Dispatcher(Define.Msg.Speed, false);
                        // isGameover makes success or failure get reported once per run, even if
                        // several End entities fire; RunAction and ResetToMark clear it.
                        if (!isGameover)
                        {
                            isGameover = true;
                            UserData.Single.SeneGameEndMt(UserData.GameEndType.SUCCESS, true, MainView.isSpeed, MainView.speedTime);
                            if (Map.currRoomId == 1002)
                            {
                                Common.ShowFirstTimeRate();
                            }
                            else if (Map.currRoomId == 1004)
                            {
                                Common.ShowNotification();
                            }
                            MsgHandle.Instance.Dispatcher(Define.Msg.LEVEL_END);
                        }

                        isEnd = true;
                    }
                    else if ("Fail" == el.n)
                    {
                        if (!isGameover)
                        {
                            isGameover = true;
                            UserData.Single.SendChooseEndMT(itemIndex, false);
                            MsgHandle.Instance.Dispatcher(Define.Msg.SELECT_ERROR);
                            UserData.Single.SeneGameEndMt(UserData.GameEndType.FAIL, false, MainView.isSpeed, MainView.speedTime);
                        }
                    }
                    else if ("Right" == el.n)
                    {
                        UserData.Single.SendChooseEndMT(itemIndex, true);
                        MsgHandle.Instance.Dispatcher(Define.Msg.SELECT_OK);
                    }
                    else if (el.t == EntityTag.RoleAction)
                    {
                        Ins.Record(el as RoleAction);
                        Role.ActiveAction(el as RoleAction);
                    }
                    else if (el.t == EntityTag.SelectAction)
                    {
                        MsgHandle.Instance.Dispatcher(Define.Msg.Speed, false);
                        // Choices are separated by '#', so "a#b" shows two icons.
                        string[] icons = (el as SelectAction).icons.Split('#');
                        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_ACTION, icons);
                        Ins.currSelectAction = el;
                        // The whole key list is kept so ResetToMark can replay it and bring the
                        // same choice back.
                        Ins.selectskeys = keys;
                        Ins.EndRecord();
                    }
                }
                // TalkView closes only after the loop, so the rest of the list still runs first.
                if (isEnd)
                {
                    UIManager.CloseWindow<TalkView>();
                }
            }
        }

        /// <summary>
        /// Drops roles recorded earlier and marks the camera. From now on, Record stores each role
        /// that a RoleAction touches.
        /// </summary>
        public void BeginRecord(List<int> keys)
        {
            if (relifeDic == null)
                relifeDic = new Dictionary<string, Role>();
            else
                relifeDic.Clear();

            MapCamera.Ins.Mark();
            isRecord = true;
        }

        public void Record(RoleAction ra)
        {
            // Only the first action per role key is captured, so the snapshot holds each role's
            // state from before it first moved.
            if (isRecord && !relifeDic.ContainsKey(ra.k))
            {
                Role role = null;
                if (Role.TryGet(ra, out role))
                {
                    role.Mark();
                    relifeDic.Add(ra.k, role);
                }
            }
        }

        public void EndRecord()
        {
            isRecord = false;
        }

        /// <summary>
        /// Restores every captured role and the camera, clears the end flag, and then replays the
        /// saved key list from its start, which shows the choice again.
        /// </summary>
        public void ResetToMark()
        {
            if (relifeDic != null)
            {
                foreach (var role in relifeDic.Values)
                {
                    role.ResetToMark();
                }
                relifeDic.Clear();
            }

            MapCamera.Ins.ResetToMark();

            isRecord = false;
            isGameover = false;
            MsgHandle.Instance.Dispatcher(Define.Msg.RESET_MARK);

            Action(selectskeys);
        }
    }
}
