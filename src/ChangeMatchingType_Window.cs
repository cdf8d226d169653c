/*
 * Shows two match-type buttons that report the chosen type through a callback and then close the
 * window; the confirm button only closes it.
 */
using GameFramework;
using GameMain;
using GameMain.UI;
using GameMain.LockStep.Matching;

using UnityEngine.UI;

namespace HotFix
{
    public class ChangeMatchingType_Window : UIWindowBase
    {
        Button m_bt_confirm;

        GameFrameworkAction<int> m_SelectAct;

        Button m_bt_mt1;

        Button m_bt_mt2;

        public override  void OnInitUI(UnityEngine.GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);

            m_bt_confirm = this.GetGameObjectCom<Button>("bt_duihao");

            m_bt_mt1 = this.GetGameObjectCom<Button>("grid/Item1");

            m_bt_mt2 = this.GetGameObjectCom<Button>("grid/Item2");

            m_bt_confirm.onClick.AddListener(delegate {

                Close();

            });

        }


        /// <summary>
        /// Must be called before the type buttons do anything, because their listeners are attached
        /// here. Old listeners are removed first, so repeated calls replace the callback instead of
        /// stacking it. Each button passes its MatchingType as an int.
        /// </summary>
        public void SetMatchingType(GameFrameworkAction<int> selectact)
        {
            m_SelectAct = selectact;

            m_bt_mt1.onClick.RemoveAllListeners();
            m_bt_mt1.onClick.AddListener(delegate
            {
                m_SelectAct.InvokeGracefully((int)MatchingType.PK1V1);

                Close();
            });


            m_bt_mt2.onClick.RemoveAllListeners();
            m_bt_mt2.onClick.AddListener(delegate
            {
                m_SelectAct.InvokeGracefully((int)MatchingType.PK3V3);
                Close();
            });
        }

        public  override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            

        }



        public  override void OnOpenUI()
        {
            base.OnOpenUI();


        }


        public  override void OnCloseUI()
        {
            base.OnCloseUI();



        }

      
    }
}
