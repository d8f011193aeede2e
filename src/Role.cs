/*
 * Drives scripted scene actors. Each Role registers itself by GameObject name in a static
 * dictionary during Awake, and a RoleAction's k key finds it there. ActiveAction activates the
 * role if needed and calls PlayAction; that coroutine waits de seconds, then applies the
 * animation, sound, movement, camera scale, shake and tip. Update moves the role for d seconds
 * and, when time runs out, fires the chained action ids through ActionMap and applies the destroy
 * type. Mark and ResetToMark save and restore position, scale, animator state and activity, while
 * ResetInit and ResetAll return roles to their Awake values.
 */
using DG.Tweening;
using MiniFramework;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Role : MonoBehaviour
{
    /// <summary>
    /// 角色存储字典
    /// </summary>
    private static Dictionary<string, Role> roles;

    /// <summary>
    /// 角色唯一ID
    /// </summary>
    private string id=string.Empty;

    /// <summary>
    /// 接触点
    /// </summary>
    private Transform trs;

    /// <summary>
    /// 当前动作
    /// </summary>
    private string curAni = string.Empty;

    /// <summary>
    /// 动画组件
    /// </summary>
    private Animator ani;

    /// <summary>
    /// 事件组件
    /// </summary>
    private EventAction ea;

    /// <summary>
    /// Given weight 1 in Awake and treated as the current layer until the first action.
    /// </summary>
    public int aniDefaultLayer;

    /// <summary>
    /// 持续时长
    /// </summary>
    private float duration = -1;

    /// <summary>
    /// 当前动作对应动画层
    /// </summary>
    private int aniLayer;

    /// <summary>
    /// 速度
    /// </summary>
    private Vector2 speed = Vector2.zero;

    /// <summary>
    /// 相机速度比率
    /// </summary>
    private Vector2 cameraMoveScale = Vector2.zero;

    /// <summary>
    /// 带动作的id
    /// </summary>
    private List<int> actions;

    /// <summary>
    /// 延后移动的时间
    /// </summary>
    private float moveDelay;

    /// <summary>
    /// 提示信息
    /// </summary>
    private string tips=string.Empty;

    /// <summary>
    /// 销毁方式
    /// </summary>
    private RoleAction.DestroyType desType;

    /// <summary>
    /// 初始化坐标
    /// </summary>
    private Vector3 initPos=Vector3.zero;

    /// <summary>
    /// 初始化大小
    /// </summary>
    private Vector3 initScale=Vector3.zero;

    /// <summary>
    /// Only used in Update to test how far the role is behind the camera.
    /// </summary>
    private Vector3 cameraPos;

    /// <summary>
    /// 是否默认状态一开始激活
    /// </summary>
    public bool isActive = true;

    /// <summary>
    /// 循环播放的声音
    /// </summary>
    private List<int> loopSounds = new List<int>();

    /// <summary>
    /// 不循环声音
    /// </summary>
    private List<int> unloopSounds= new List<int>();

    /// <summary>
    /// 粒子停止发射前的初始化数据
    /// </summary>
    private float initRateOverTime;

    /// <summary>
    /// 是否添加到角色字典中
    /// </summary>
    [HideInInspector]
    public bool isAddToDic = true;

    /// <summary>
    /// 标记的数据
    /// </summary>
    private RelifeData markItem;

    /// <summary>
    /// 游戏是否开始
    /// </summary>
    public static bool isGameing = false;
    //------------------------方法-----------------
    void Awake()
    {
        // The GameObject name is the dictionary key; a role whose name is already registered is
        // not added, so TryGet always finds the first one.
        trs = transform;
        id = trs.name;
        initPos = trs.localPosition;
        initScale = trs.localScale;
        ani = GetComponent<Animator>();
        if (null != ani)
        {
            curAni = "default";
            aniLayer = aniDefaultLayer;
            ani.SetLayerWeight(aniDefaultLayer, 1);
        }
        ea = trs.GetComponent<EventAction>();
        ParticleSystem ps = trs.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            // Only the constant part of the emission rate is kept; ResetParticle writes it back.
            initRateOverTime = ps.emission.rateOverTime.constant;
        }
        if (null == roles)
        {
            roles = new Dictionary<string, Role>();
        }
        // Clearing the flag means an object copied from this one carries false and does not
        // register itself.
        if(!roles.ContainsKey(id)&&isAddToDic)
        {
            isAddToDic = false;
            roles[id] = this;
        }
        // An inactive start stops Update until ActiveAction or ResetInit turns the object on.
        gameObject.SetActive(isActive);
    }
    private void Update()
    {

        // Loop sounds stop once the role is more than 20 units left of the camera, e.g. camera x
        // 50 and role x 29 gives 29 < 30, so they stop.
        if (loopSounds.Count > 0)
        {
            cameraPos = CameraController.Instanse.transform.position;
            if (trs.position.x < cameraPos.x - 20)
            {
                ClearLoopSounds(true);
            }
        }


        // Zero or more means an action is running; -1 is idle. The move delay also counts against
        // the duration, so d 2 with mde 0.5 moves for 1.5 seconds.
        if (duration >= 0)
        {
            duration -= Time.deltaTime;
            if(moveDelay>0)
            {
                moveDelay -= Time.deltaTime;
            }
            else
            {
                // Speed is per second. With speed (3,0), camera scale (0.5,0) and a 0.02 s frame,
                // the role moves 0.06 and the camera follows by 0.03.
                offser = speed * Time.deltaTime;
                if (cameraMoveScale.x != 0 || cameraMoveScale.y != 0)
                {
                    space.x = offser.x * cameraMoveScale.x;
                    space.y = offser.y * cameraMoveScale.y;
                    MapCamera.Ins.Follow(space);
                }
                trs.localPosition += offser;

            }


            // Chained actions fire first, then the destroy type applies: DEFAULT stops all sounds
            // and hides the object, PARTICLE stops emission, NONE leaves it. Loop sounds are then
            // stopped in every case.
            if (duration < 0)
            {
                if(null!=actions)
                {
                    ActionMap.Action(actions);
                }
                switch (desType)
                {
                    case RoleAction.DestroyType.DEFAULT:
                        ClearLoopSounds(true);
                        gameObject.SetActive(false);
                        break;
                    case RoleAction.DestroyType.PARTICLE:
                        HideParticle();
                        break;
                }
                ClearLoopSounds(false);
            }
        }
    }

    private void OnDestroy()
    {
        ClearLoopSounds(true);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="action">动作要素</param>
    public void PlayAction(RoleAction action)
    {
        // Fetches the Animator if Awake left it unset.
        if(null==ani)
        {
            ani = GetComponent<Animator>();
        }
        StartCoroutine(Acion(action));
    }

    private IEnumerator Acion(RoleAction action)
    {
        yield return new WaitForSeconds(action.de);
        
        if (null != ani)
        {
            // The old layer is zeroed and its bool cleared, since default and NONE are markers
            // rather than animator parameters. An empty or NONE name leaves no layer weighted.
            ani.SetLayerWeight(aniLayer, 0);
            if (string.Empty != curAni && "NONE" != curAni && "default" != curAni)
            {
                ani.SetBool(curAni, false);
            }
            aniLayer = action.al;
            curAni = action.an;
            if (string.Empty != curAni && "NONE" != curAni)
            {
                ani.SetBool(curAni, true);
                ani.SetLayerWeight(aniLayer, 1);
            }
        }
        else
        {
            curAni = action.an;
        }
        //播放音效
        if (string.Empty!=action.au)
        {
            PlayAudio(action.au);
        }

        // A CustomAction animation hands control to the EventAction component on the same object.
        if ("CustomAction" == curAni)
        {
            ea.PlayAction();
        }
        // Mirroring negates the initial x scale rather than the current one, so repeating re true
        // does not flip the role back.
        trs.localScale = action.re?new Vector3(-initScale.x,initScale.y,initScale.z):initScale;
        actions = action.act;
        duration = action.d;
        moveDelay = action.mde;

        // Speed is "x:y" or "x", e.g. "2:-1" gives (2,-1) and "2" gives (2,0). Invariant culture
        // keeps the decimal point fixed on any device.
        if (action.s!=string.Empty)
        {
            string[] val = action.s.Split(':');
            if(val.Length>1)
            {
                speed = new Vector2(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture));
            }
            else
            {
                speed=new Vector2(float.Parse(val[0], CultureInfo.InvariantCulture),0);
            }
        }
        else
        {
            speed=Vector2.zero;
        }

        // The same format is used for the camera scale; a single value scales only x.
        if(action.cs!=string.Empty)
        {

            string[] val = action.cs.Split(':');
            if (val.Length == 1)
            {        
                cameraMoveScale = Vector2.right * float.Parse(val[0], CultureInfo.InvariantCulture);
            }
            else
            {
                cameraMoveScale = new Vector2(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture));
            }
        }
        else
        {
            cameraMoveScale=Vector2.zero;
        }

        desType = action.dey;
        tips = action.tip;
        if(action.sh)
        {
            MiniFramework.CameraController.Instanse.Shake();
        }
        // The tip text and this transform are passed to the TalkView window.
        if (tips!= string.Empty)
        {
            MiniFramework.UIManager.OpenWindow<TalkView>(-1, new object[] { tips, trs });
        }
        
    }

    /// <summary>
    /// 还原到初始化状态
    /// </summary>
    public void ResetInit()
    {
        // Stopping coroutines drops any pending delayed action or delayed sound.
        StopAllCoroutines();
        trs.localPosition = initPos;
        trs.localScale = initScale;
        if(curAni != string.Empty && null != ani)
        {
            ani.SetLayerWeight(aniLayer, 1);
            ani.SetBool(curAni, false);
        }
        if(null!=ea)
        {
            ea.MyReset();
        }
        // The object is cycled off and then to isActive, matching the state Awake leaves it in.
        gameObject.SetActive(false);
        curAni = string.Empty;
        duration = -1;
        actions = null;
        moveDelay = 0;
        speed = Vector2.zero;
        cameraMoveScale = Vector2.zero;
        gameObject.SetActive(isActive);
        ResetParticle();
        ClearLoopSounds(true);
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="auStr"></param>
    public void PlayAudio(string auStr)
    { 
        // The format is "name" or "name:delay in seconds", and the name is looked up with an SFX:
        // prefix, e.g. "door:0.5" plays SFX:door after 0.5 s. Names with no SoundTemplate are
        // ignored.
        string[] strs = auStr.Split(':');
        string audioName = string.Format("SFX:{0}", strs[0]);
        if (SoundTemplate.Dic().TryGetValue(audioName,out SoundTemplate soundData))
        {
            if(strs.Length>1)
            {
                StartCoroutine(DelayPlayAudio(audioName, float.Parse(strs[1], CultureInfo.InvariantCulture),soundData.IsLoop));
            }
            else
            {
                // The returned id is kept so ClearLoopSounds can stop the sound later.
                int audioId = Common.PlaySoundEffect(audioName);
                if(soundData.IsLoop)
                {
                    loopSounds.Add(audioId);
                }
                else
                {
                    unloopSounds.Add(audioId);
                }
            }
        }
    }

    /// <summary>
    /// 隐藏粒子
    /// </summary>
    private void HideParticle()
    {
        ParticleSystem ps = trs.GetComponent<ParticleSystem>();
        if(null!=ps)
        {
            var emission = ps.emission;
            // ResetParticle puts back the rate taken in Awake. Only new emission stops, so particles
            // already alive play out.
            emission.rateOverTime = 0;
        }
    }

    /// <summary>
    /// 重置粒子系统
    /// </summary>
    private void ResetParticle()
    {
        ParticleSystem ps = trs.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            var emission = ps.emission;

            // Restores the rate read in Awake after HideParticle set it to zero.
            emission.rateOverTime = initRateOverTime;
        }
    }

    /// <summary>
    /// 关闭循环播放的声音
    /// </summary>
    public void ClearLoopSounds(bool isContainsUnloop=true)
    {
        // Loop sounds are always stopped; one-shot sounds stop only when the flag is true, as on
        // the DEFAULT destroy path, reset and destroy.
        if (loopSounds.Count>0)
        {
            for (int i = 0; i < loopSounds.Count; i++)
            {
                Common.StopSoundEffect(loopSounds[i]);
            }
            loopSounds.Clear();
        }
        //循环时间到了，一次性音效也强制结束
        if (isContainsUnloop&&unloopSounds.Count > 0)
        {
            for (int i = 0; i < unloopSounds.Count; i++)
            {
                Common.StopSoundEffect(unloopSounds[i]);
            }
            unloopSounds.Clear();
        }
    }

    /// <summary>
    /// 重置所有角色
    /// </summary>
    public static void ResetAll()
    {
        // Destroyed roles stay in the dictionary until ClearAll, so Unity's null check skips them
        // here.
        if(null!=roles)
        {
            foreach(var item in roles.Values)
            {
                if(null!=item)
                {
                    item.ResetInit();
                }
            }
        }
    }
    /// <summary>
    /// 清空角色字典
    /// </summary>
    public static void ClearAll()
    {
        if (null != roles)
        {
            roles.Clear();
        }
    }

    public static bool TryGet(RoleAction a, out Role role)
    {
        // The dictionary is only created in Awake, so calling this before any Role has awoken
        // throws.
        if(roles.TryGetValue(a.k,out role))
        {
            return true;
        }
        Debug.Log("not find the key:" + a.k);
        return false;
    }

    public static void ActiveAction(RoleAction a)
    {

        Role role = null;
        if (TryGet(a, out role))
        {
            // An inactive role is turned on at (1000,1000,1000) for one frame; Show then puts it
            // back and plays the action.
            if (!role.gameObject.activeSelf)
            {
                var pos = role.trs.localPosition;
                role.trs.localPosition = Vector3.one * 1000;
                role.gameObject.SetActive(true);
                role.StartCoroutine( role.Show(pos,a));
            }
            else
            {
                role.PlayAction(a);
            }
        }
    }

    /// <summary>
    /// 标记状态
    /// </summary>
    public void Mark()
    {
        // The EventAction is marked as well. With an Animator on an active object and state names
        // set up for this id, the first name matching the current state on aniLayer is recorded.
        if (null != ea)
        {
            ea.Mark();
        }
        if(null!=ani&&gameObject.activeSelf)
        {
            //判断是否配置了状态名称，有的就通过状态名称进行响应的恢复
            if(ActionMap.Ins.stateNameDic.ContainsKey(id))
            {
                var names = ActionMap.Ins.stateNameDic[id].states;
                AnimatorStateInfo state = ani.GetCurrentAnimatorStateInfo(aniLayer);
                for (int i = 0; i < names.Length; i++)
                {
                    if (state.IsName(names[i]))
                    { 
                        markItem = new RelifeData(trs.localPosition,trs.localScale,names[i],aniLayer, gameObject.activeSelf);
                        return;
                    }
                }
            }
            else
            {
                Debug.Log(string.Format("<color='red'>不能配置中发现动画状态信息，key：{0}</color>", id));
            }
        }
        // Reached when no Animator, an inactive object or no matching state name; the snapshot
        // then has an empty state.
        markItem = new RelifeData(trs.localPosition, trs.localScale,string.Empty, aniLayer, gameObject.activeSelf);
    }

    /// <summary>
    /// 恢复到标记位
    /// </summary>
    public void ResetToMark()
    {
        // Does nothing until Mark has been called.
        if(null!=markItem)
        {
            trs.localPosition = markItem.pos;    
            trs.localScale = markItem.scale;
            // A non-empty state is only recorded when an Animator was present on an active object,
            // which is active again before Play restarts that state from its start.
            if(string.Empty!=markItem.state)
            {
                gameObject.SetActive(true);
                // The current bool is cleared, the marked state restarts from time 0, and after
                // 0.3 s every other layer is zeroed.
                ani.SetBool(curAni, false);
                ani.SetLayerWeight(markItem.layer, 1);
                
                ani.Play(markItem.state, markItem.layer, 0);
                StaticUtils.DelayToDo(this, 0.3f, () =>
                 {
                     for (int i = 0; i < ani.layerCount; i++)
                     {
                         if (i != markItem.layer)
                         {
                             ani.SetLayerWeight(i, 0);
                         }
                     }

                 }, false);
            }
            if(null!=ea)
            {
                ea.ResetToMark();
            }
            // The object was turned on only so the Animator could play; the marked activity is
            // applied last.
            gameObject.SetActive(markItem.isActive);
        }
    }
    private IEnumerator Show(Vector3 pos,RoleAction a)
    {
        // Waits one frame before putting the role back at its saved position.
        yield return null;
        trs.localPosition = pos;
        PlayAction(a);
    }
    IEnumerator DelayPlayAudio(string name, float delay, bool isLoop)
    {
        yield return new WaitForSeconds(delay);
        int soundId=Common.PlaySoundEffect(name);
        if (isLoop)
        {
            loopSounds.Add(soundId);
        }
        else
        {
            unloopSounds.Add(soundId);
        }
    }
    private IEnumerator AudioFade(int effId,float time, float startVol = 0, float endVol = 1)
    {
        float t = 0f;
        float vol = 0f;
        while(t<=time)
        {
            t += Time.deltaTime * 2;
            vol = startVol + (endVol - startVol) * t / time;
            Common.SetSoundEffectVolume(effId, vol);
            yield return null;
        }
    }

    //------------------------变量-----------------
    Vector3 offser = Vector3.zero;
    Vector3 space = Vector3.zero;

    /// <summary>
    /// Pairs a role id with animator state names.
    /// </summary>
    public class StateName
    { 
        public string[] states;
        public string id=string.Empty;
        public StateName(string id,string[] states)
        {
            this.id = id;
            this.states = states;
        }
    }
    /// <summary>
    /// Snapshot written by Mark and applied by ResetToMark.
    /// </summary>
    class RelifeData
    { 
        public Vector3 pos;
        public Vector3 scale;
        public string state;
        public int layer;
        public bool isActive;
        public RelifeData(Vector3 p,Vector3 sca,string s,int l,bool active)
        {
            pos = p;
            scale = sca;
            state = s;
            layer = l;
            isActive = active;
        }
    }
}
