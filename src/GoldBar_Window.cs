/*
 * Shows the player's gold and diamond counts and plays a reward animation. Twenty coin or diamond
 * copies fly along short random paths to the counter icon, and each arrival moves the shown number
 * one step toward the new total. Gold_Action and Diamond_Action are coroutines; each raises a
 * shared reference count at the start and lowers it at the end, and the window closes itself when
 * the count reaches zero, so both can run at once. When an animation ends, the final total is
 * written into SyncData's bag value and its change callback is fired.
 */
using DG.Tweening;
using GameMain;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix
{
    public class GoldBar_Window : UIWindowBase
    {
         /// <summary>
         /// Built in OnInitUI and set to null in OnDestoryUI; the actions and RefreshData all go
         /// through it, so they need the window initialised and not yet destroyed.
         /// </summary>
         Gold_Bar_Eft m_gold_bar ;

        GameObject m_go_obtains ;
        GameObject m_go_obtain_gold;
        GameObject m_go_gold;
        GameObject m_go_obtain_diamond;
        GameObject m_go_diamond;

        /// <summary>
        /// Number of Gold_Action or Diamond_Action coroutines still running; CheckIRef closes the
        /// window when it drops to zero.
        /// </summary>
        private int m_IRef = 0 ;

        UnityEngine.UI.Image m_img_gold;
        UnityEngine.UI.Image m_img_diamond;


        /// <summary>
        /// Seconds waited after the last piece is launched before the total is stored and the
        /// window may close; each flight lasts 1 second.
        /// </summary>
        const float T_Delay_Close = 2.5f;

        //! 收集金币 Waypoint Manager
        GameObject m_go_wpmg;

        List<SWS.PathManager> m_path_gold = new List<SWS.PathManager>();

        public override void OnInitUI(GameObject go, uint id, GameMain.UI.UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);

            GameObject go_gold = UIGo.FindChild("go_gold");
            GameObject go_diamond = UIGo.FindChild("go_diamond");
            m_gold_bar = new Gold_Bar_Eft(go_gold, go_diamond); 
            m_img_gold = go_gold.GetComponentInChildren<UnityEngine.UI.Image>("img_gold");
            // The diamond icon is found under the child name img_gold inside the diamond group;
            // these two icons are the end points of the flight paths.
            m_img_diamond = go_diamond.GetComponentInChildren<UnityEngine.UI.Image>("img_gold");

            m_go_obtains = UIGo.FindChild("go_obtain");

            m_go_obtain_gold = m_go_obtains.FindChild("go_obtain_gold");
            m_go_gold       = m_go_obtain_gold.FindChild("img_gold");
            m_go_obtain_diamond = m_go_obtains.FindChild("go_obtain_diamond");
            m_go_diamond = m_go_obtain_diamond.FindChild("img_diamond");

            // These single pieces are templates: they stay hidden, and each action clones one of
            // them twenty times.
            m_go_diamond.SetActive(false);
            m_go_gold.SetActive(false);

            m_go_wpmg = m_go_obtains.FindChild("Waypoint Manager");

            m_path_gold.Add(m_go_wpmg.GetComponentInChildren<SWS.PathManager>("jinbi1"));
            m_path_gold.Add(m_go_wpmg.GetComponentInChildren<SWS.PathManager>("jinbi2"));

            m_IRef = 0;
        }

        /// <summary>
        /// Builds a three-point path: the piece's current position, one of two fixed mid points
        /// chosen with equal odds (Random.Range(0, 2) returns 0 or 1), and the gold icon's
        /// position.
        /// </summary>
        Vector3[] GetGold_Path(GameObject go)
        {
            List<Vector3> ls = new List<Vector3>();
            ls.Add(go.transform.position);
            if (Random.Range(0, 2) == 0)
            {
                ls.Add(new Vector3(-0.8f, 3.5f, 0));
            }
            else
            {
                ls.Add(new Vector3(2.0f, 2.4f, 0));
            }

            ls.Add(m_img_gold.transform.position);
            return ls.ToArray();
        }

        /// <summary>
        /// Same as GetGold_Path, but with its own two mid points and ending at the diamond icon.
        /// </summary>
        Vector3[] GetDiamond_Path(GameObject go)
        {
            List<Vector3> ls = new List<Vector3>();
            ls.Add(go.transform.position);
            if (Random.Range(0, 2) == 0)
            {
                ls.Add(new Vector3(3.5f, 2.5f, 0));
            }
            else
            {
                ls.Add(new Vector3(6.0f, 3.5f, 0));
            }

            ls.Add(m_img_diamond.transform.position);
            return ls.ToArray();
        }

        /// <summary>
        /// inub1 is the count shown when the animation starts and inub2 the count it ends on.
        /// </summary>
        public IEnumerator Gold_Action(int inub1, int inub2)
        {
            AddIRef();
            m_go_obtain_gold.SetActive(true);
            m_gold_bar.SetGoldAct(inub1);
            List<GameObject> ls_tmpgo = new List<GameObject>();

            // Spawns 20 clones of the hidden template. Each is offset by up to 0.3 on x and y from
            // the template, and its x and y scale get one shared random value between 0.3 and 1.
            for (int i = 0; i < 20; i++)
            {
                GameObject tmpGo = GameObjectUtility.CreateGameObject(m_go_gold, m_go_obtain_gold);
                tmpGo.transform.position = m_go_gold.transform.position;
                tmpGo.transform.position += new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
                float f = Random.Range(0.3f, 1.0f);
                tmpGo.transform.localScale = new Vector3(f, f, Random.Range(0.5f, 1f));
                tmpGo.SetActive(true);
                ls_tmpgo.Add(tmpGo);
            }

            // Pieces rest for one second; then the icon starts its scale pulse and the pieces
            // leave one by one, 0 to 0.1 seconds apart.
            yield return new WaitForSeconds(1.0f);
            m_gold_bar.ScaleAct(m_gold_bar.m_img_gold.gameObject);
            for (int i = 0; i < ls_tmpgo.Count; i++)
            {
                GameObject tmp_gold = ls_tmpgo[i];
                tmp_gold.transform.DOPath(GetGold_Path(tmp_gold), 1f).onComplete = () =>
                {
                    // The shown number depends on the piece's list index. With inub1 100, inub2
                    // 300 and 20 pieces, index 9 gives Lerp at 10/20 = 0.5, so 200, and the last
                    // piece gives 300. IndexOf keeps working because destroyed pieces are never
                    // removed from the list.
                    int inub = (int)Mathf.Lerp(inub1, inub2, (float)(ls_tmpgo.IndexOf(tmp_gold) + 1) / (float)ls_tmpgo.Count);
                    m_gold_bar.SetGoldAct(inub);
                    PlaySoundEft(6316);
                    Object.Destroy(tmp_gold);
                    m_gold_bar.PlayGoldEft();
                };

                yield return new WaitForSeconds(Random.Range(0f, 0.1f));
            }
            yield return new WaitForSeconds(T_Delay_Close);
            // Stores the final total in the shared bag value and fires ValueChangeAct so its
            // listeners see the new gold amount.
            TInstance<SyncData>.Instance.m_VBag_Msg.Value.Gold = inub2;
            TInstance<SyncData>.Instance.m_VBag_Msg.ValueChangeAct();
            // Releases this action's reference; the window closes only if no other action is still
            // running.
            CheckIRef();
            yield return null;
        }

        protected void AddIRef()
        {
            m_IRef++;
        }

        /// <summary>
        /// With a gold and a diamond action both running, m_IRef goes from 2 to 1 when the first
        /// ends, which keeps the window open, and to 0 when the second ends, which closes it.
        /// Clamping at zero stops an extra call from making the count negative.
        /// </summary>
        protected void CheckIRef()
        {
            m_IRef--;
            if (m_IRef <= 0)
            {
                m_IRef = 0;
                Close();
            }
        }

        /// <summary>
        /// Same flow as Gold_Action, but it uses the diamond template, path and counter and stores
        /// the total as Diamond.
        /// </summary>
        public IEnumerator Diamond_Action(int inub1, int inub2)
        {
            AddIRef();
            m_go_obtain_diamond.SetActive(true);
            m_gold_bar.SetDiamondAct(inub1);
            List<GameObject> ls_tmpgo = new List<GameObject>();

            for (int i = 0; i < 20; i++)
            {
                GameObject tmpGo = GameObjectUtility.CreateGameObject(m_go_diamond, m_go_obtain_diamond);
                tmpGo.transform.position = m_go_diamond.transform.position;
                tmpGo.transform.position += new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
                float f = Random.Range(0.3f, 1.0f);
                tmpGo.transform.localScale = new Vector3(f, f, Random.Range(0.5f, 1f));
                tmpGo.SetActive(true);
                ls_tmpgo.Add(tmpGo);
            }

            yield return new WaitForSeconds(1.0f);
            m_gold_bar.ScaleAct(m_gold_bar.m_img_diamond.gameObject);
            for (int i = 0; i < ls_tmpgo.Count; i++)
            {
                GameObject tmp_diamond = ls_tmpgo[i];
                tmp_diamond.transform.DOPath(GetDiamond_Path(tmp_diamond), 1f).onComplete = () =>
                {
                    int inub = (int)Mathf.Lerp(inub1, inub2, (float)(ls_tmpgo.IndexOf(tmp_diamond) + 1) / (float)ls_tmpgo.Count);
                    m_gold_bar.SetDiamondAct(inub);
                    PlaySoundEft(6316);
                    Object.Destroy(tmp_diamond);
                    m_gold_bar.PlayDiamondEft();
                };

                yield return new WaitForSeconds(Random.Range(0f, 0.1f));
            }
            yield return new WaitForSeconds(T_Delay_Close);
            TInstance<SyncData>.Instance.m_VBag_Msg.Value.Diamond = inub2;
            TInstance<SyncData>.Instance.m_VBag_Msg.ValueChangeAct();
            CheckIRef();
            yield return null;
        }

        /// <summary>
        /// Copies the current bag gold and diamond values straight into the counter texts, with no
        /// animation.
        /// </summary>
        public void RefreshData()
        {
            m_gold_bar.m_text_gold.text = TInstance<SyncData>.Instance.m_VBag_Msg.Value.Gold.ToString();
            m_gold_bar.m_text_diamond.text = TInstance<SyncData>.Instance.m_VBag_Msg.Value.Diamond.ToString() ;
        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
            // Both obtain groups start hidden each time the window opens; an action turns its own
            // group back on.
            m_go_obtain_gold.SetActive(false);
            m_go_obtain_diamond.SetActive(false);
        }

        public override void OnDestoryUI()
        {
            base.OnDestoryUI();
            m_gold_bar = null ;
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }

        //////////////////////////////////////////////////////////////////////////
        protected class Gold_Bar_Eft
        {
            public GameObject m_go_gold;
            public GameObject m_go_diamond;
            public UnityEngine.UI.Text m_text_gold;
            public UnityEngine.UI.Image m_img_gold;

            /// <summary>
            /// Particle templates, hidden in the constructor. PlayGoldEft and PlayDiamondEft clone
            /// one and play the clone at the template's local position, so the template itself is
            /// never played.
            /// </summary>
            GameMain.PtcEftShow_AutoDel m_ptc_jinbi ;
            GameMain.PtcEftShow_AutoDel m_ptc_diamond ;

            public UnityEngine.UI.Text m_text_diamond;
            public UnityEngine.UI.Image m_img_diamond;

            public Gold_Bar_Eft(GameObject go_gold, GameObject go_diamond)
            {
                m_go_gold = go_gold;
                m_go_diamond = go_diamond;
                m_text_gold = m_go_gold.GetComponentInChildren<UnityEngine.UI.Text>("text_gold");
                m_img_gold = m_go_gold.GetComponentInChildren<UnityEngine.UI.Image>("img_gold");
                // The diamond group uses the same child names, text_gold and img_gold, as the gold
                // group.
                m_text_diamond = m_go_diamond.GetComponentInChildren<UnityEngine.UI.Text>("text_gold");
                m_img_diamond = m_go_diamond.GetComponentInChildren<UnityEngine.UI.Image>("img_gold");

                m_ptc_jinbi = m_go_gold.GetComponentInChildren<PtcEftShow_AutoDel>("part_jinbi");
                m_ptc_jinbi.SetActive(false);

                m_ptc_diamond = m_go_diamond.GetComponentInChildren<PtcEftShow_AutoDel>("part_jinbi");
                m_ptc_diamond.SetActive(false);
            }

            public void PlayGoldEft()
            {
                PtcEftShow_AutoDel ptc = m_go_gold.CreateAndGetComponent<PtcEftShow_AutoDel>(m_ptc_jinbi.gameObject);
                ptc.PlayEft(m_ptc_jinbi.transform.localPosition);
            }

            public void PlayDiamondEft()
            {
                PtcEftShow_AutoDel ptc = m_go_diamond.CreateAndGetComponent<PtcEftShow_AutoDel>(m_ptc_diamond.gameObject);
                ptc.PlayEft(m_ptc_diamond.transform.localPosition);
            }

            public void SetGoldAct(int igold)
            {
                m_text_gold.text = igold.ToString();
            }

            public void SetDiamondAct(int idiamond)
            {
                m_text_diamond.text = idiamond.ToString();
            }

            public void ScaleAct(GameObject go)
            {
                // The pulse built by Scale2Act starts after 0.8 seconds and runs three loops; each
                // action starts it once, just before its pieces begin to fly.
                Sequence s = HotFixCommon.Instance.Scale2Act(go, HotFixCommon.V3_SCALE2,0.03f, Vector3.one, 0.02f);
                s.SetDelay(0.8f);
                s.SetLoops(3);
            }

          
        }
    }
}
