/*
 * Spawns a particle effect wherever the screen is first touched while IsOpen is true. On each
 * Update it checks only the first touch and acts on the frame it begins. The screen point becomes
 * a world point through the UI camera, an effect asset loaded by id is created under a shared
 * "ScreenClick" container, and the effect plays there. Shut destroys that container.
 */
using System;
using GameMain;
using UnityEngine;
using GameFramework;

namespace HotFix
{
    /// <summary>
    /// 屏幕点击组件，打开时生效
    /// </summary>
    public class ScreenClickBv : CNodeBehaviour
    {
        private GameObject m_Go;
        private Camera UICamera
        {
            get
            {
                return Singleton<CameraManagerComponent>.Instance.UI_Camera;
            }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        public GameObject ClickGo
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed object as null, so after
                // Shut a later access creates a fresh container.
                if (m_Go == null)
                {
                    m_Go = new GameObject("ScreenClick");
                }
                
                return m_Go;
            }
        }

        public bool IsOpen { get; set; }

        public override bool Init()
        {
            return base.Init();
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
            // When closed, touches are ignored, but the base Update still runs.
            if (!IsOpen) return;
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    Vector3 pos = UICamera.ScreenToWorldPoint(Input.GetTouch(0).position);
                    // ScreenToWorldPoint gets a depth of 0 from the 2D touch position, so the
                    // result lies at the camera's z; resetting z to 0 places the effect on the z =
                    // 0 plane.
                    pos.z = 0;
                    ClickAct(pos);
                }
            }
        }
        private void ClickAct(Vector3 v3)
        {
            var go = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<GameObject>(4013);
            //生成特效
            GameObjectUtility.CreateAndGetComponent<PtcEftShow_AutoDel>(ClickGo,go).PlayEft(v3);
        }
        private void ClickAct2(Vector3 v3)
        {

        }

        public override bool Shut()
        {
            // Every effect spawned under the container is destroyed along with it.
            UnityEngine.Object.Destroy(ClickGo);
            return base.Shut();
        }
    }
}
