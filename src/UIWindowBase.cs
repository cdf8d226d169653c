/*
 * Common base for windows. It holds the Canvas, the UI type that also sets sortingOrder, and
 * per-window records of TCP and KCP message handlers so they can be unregistered together.
 * UIManager calls OnInitUI after instantiating the GameObject, OnOpenUI and OnCloseUI toggle
 * visibility, and OnDestoryUI removes the network handlers before the GameObject is destroyed.
 * Tween helpers, text lookup by id and one-shot sound playback are shared with subclasses.
 */
using Google.Protobuf;
using GameFramework;
using GameMain;
using GameMain.Net;
using GameMain.Table;
using GameMain.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace HotFix
{
    public class UIWindowBase : UIBase
    {
        protected UIType m_UI_Type;
        protected Canvas m_Canvas;
        protected CanvasGroup m_CanvasGroup;

        public UIType UI_Type { get => m_UI_Type; set => m_UI_Type = value; }
        public Canvas Canvas {
            get
            {
                if(m_Canvas == null)
                {
                    // Fetched from UIGo on first access when OnInitUI has not already set it.
                    m_Canvas = UIGo.GetComponent<Canvas>();
                }
                return m_Canvas;
            } 
        }
        public CanvasGroup CanvasGroup
        {
            get
            {
                if(m_CanvasGroup == null)
                {
                    // Reads m_Canvas directly, so OnInitUI must have assigned the canvas first.
                    m_CanvasGroup = m_Canvas.GetComponent<CanvasGroup>();
                }
                return m_CanvasGroup;
            }
        }

        /// <summary>
        /// Reads m_Canvas directly, so it needs OnInitUI to have run.
        /// </summary>
        public int SortingOrder => m_Canvas.sortingOrder;

        protected TcpPeer TcpPeer
        {
            get
            {
                return Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.TcpPeer;
            }
        }
        protected KcpPeer KcpPeer
        {
            get
            {
                return Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.KcpPeer;
            }
        }
        public Text_Table Text_Table
        {
            get
            {
                return Singleton<UIManagerComponent>.Instance.UIManager.Text_Table;
            }
        }
        #region Message

        protected string GetText(int id)
        {
            Text_Row row = Text_Table.GetRowById(id);
            if (row != null)
            {
                return row.text;
            }
            // Unknown ids give an empty string rather than null.
            return string.Empty;
        }
        #endregion
        #region 动画  
        protected void MoveToAct(GameObject go,Vector3 vstart,Vector3 vend)
        {
            // The object jumps to the start position first, then tweens to vend over 0.3 seconds.
            go.transform.localPosition = vstart;
            go.transform.DOLocalMove(vend, 0.3f);
        }
        protected void MoveToAct2(GameObject go,Vector3  vstart1,Vector3 v31, Vector3 v32, Vector3 v33)
        {
            go.transform.localPosition = vstart1;
            var seq = DOTween.Sequence();
            // Three steps, 0.15 + 0.1 + 0.1 = 0.35 seconds, with only the first step eased.
            seq.Append(go.transform.DOLocalMove(v31, 0.15f).SetEase(Ease.InCubic));

            seq.Append(go.transform.DOLocalMove(v32, 0.1f));

            seq.Append(go.transform.DOLocalMove(v33, 0.1f));

        }
        protected void MoveUpToDown(GameObject go,Vector3 vstart1,Vector3 vend)
        {
            // With vend (0, 0, 0) the object moves to (0, -20, 0), back up to (0, 5, 0), then
            // settles at (0, 0, 0), overshooting before it lands.
            var v02 = vend + new Vector3(0f, -20f, 0f);
            var v03 = vend + new Vector3(0f, 5f, 0f);

            MoveToAct2(go, vstart1, v02, v03, vend);
        }
        protected Tweener AlphaAct(CanvasGroup cg,float fs,float fe)
        {
            // Alpha is set to fs at once, then tweened to fe over 0.2 seconds; the Tweener is
            // returned for chaining.
            cg.alpha = fs;
            return DOTween.To(() => cg.alpha, (ft) =>
            {
                cg.alpha = ft;
            }, fe, 0.2f);
        }
        #endregion
        #region NET
        /// <summary>
        /// Each map keeps the handlers this window registered, keyed by message id, so OnDestoryUI
        /// can remove them from the shared pools.
        /// </summary>
        private Dictionary<uint, EventAction<MsgBase,object> > m_Dict_Tcp_Evts = new Dictionary<uint, EventAction<MsgBase, object>>();
        private Dictionary<uint, EventAction<MsgBase, object>> m_Dict_Kcp_Evts = new Dictionary<uint, EventAction<MsgBase, object>>();
      
        #endregion

        public virtual void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, UIName);
            m_Canvas = UIGo.GetComponent<Canvas>();
            if (m_Canvas == null)
                DebugHandler.LogError("Null Canvas");
            m_UI_Type = uitp;
            // The enum value becomes the canvas sortingOrder; an enum member with value N sorts at
            // N.
            SetSortOrder((int)m_UI_Type);
            // Handler records are cleared at init so a window starts with none registered.
            m_Dict_Tcp_Evts.Clear();
            m_Dict_Kcp_Evts.Clear();
        }

        public void SetUIType(UIType uitp)
        {
            m_UI_Type = uitp;
            SetSortOrder((int)m_UI_Type);
        }

        public void AddTcpEvent(NetMsgEnum netMsgEnum, EventAction<MsgBase,object> evt)
        {
            // Dictionary.Add throws on a repeated id before the pool call runs, so each window can
            // register one TCP handler per message id.
            m_Dict_Tcp_Evts.Add((uint)netMsgEnum, evt);
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)netMsgEnum, evt);
        }

        public void AddKcpEvent(NetMsgEnum netMsgEnum, EventAction<MsgBase,object> evt)
        {
            // Same one-handler-per-id rule as the TCP map.
            m_Dict_Kcp_Evts.Add((uint)netMsgEnum, evt);
            Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.EventMsgPool.AddEvent((uint)netMsgEnum, evt);
        }

        public override void OnDestoryUI()
        {

            // Each recorded handler is removed from its pool before the maps are cleared, then the
            // base teardown runs.
            m_Dict_Tcp_Evts.Dict_Foreach((uid, eact) =>
            {
                Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.
                EventMsgPool.RemoveEvent(uid, eact);
            });
            m_Dict_Kcp_Evts.Dict_Foreach((uid, eact) =>
            {
                Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.
                EventMsgPool.RemoveEvent(uid, eact);
            });
            m_Dict_Tcp_Evts.Clear();
            m_Dict_Kcp_Evts.Clear();
            base.OnDestoryUI();
        }
        public virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        public void SetSortOrder(int iorder)
        {
            // Needs m_Canvas, which OnInitUI sets.
            m_Canvas.sortingOrder = iorder;
        }
        public void SetZPos(float z)
        {
            // x and y are reset to 0 along with the new z.
            UIGo.transform.localPosition = new Vector3(0, 0, z);
        }

        //后面的一些操作的抽象，比如渐显渐隐之类的
        public virtual void OnOpenUI()
        {
            SetActive(true);
        }
        public virtual void OnCloseUI()
        {
            SetActive(false);
        }

        public GameObject FindGameObject(string path)
        {
            // Transform.Find returns null for a missing path, so reading gameObject then throws.
            return UIGo.transform.Find(path).gameObject;
        }
  
        public T GetGameObjectCom<T>(string path)
        {
            return FindGameObject(path).GetComponent<T>();
        }

        public virtual void Close()
        {
            // Goes through UIManager, so closing an already inactive window does nothing.
            UIManager.Instance.CloseUIWindow(this, null);
        }
        #region Sound
        public void PlayAniu1_1_Sound()
        {
            PlaySoundEft(6300);
        }
        public void PlayAniu1_2_Sound()
        {
            PlaySoundEft(6301);
        }
        public void PlaySoundEft(int id)
        {
            // Each helper only forwards a fixed sound id to the cached one-shot player.
            Singleton<SoundManagerComponent>.Instance.SoundEft_Cache.PlayOneShot(id);
        }
        //装入炮弹音效
        public void Play_Charu_Sound()
        {
            PlaySoundEft(6314);
        }
        public void Play_Fanshu_Sound()
        {
            PlaySoundEft(6304);
        }
        #endregion
    }
}
