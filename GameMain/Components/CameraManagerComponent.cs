/*
 * Lazily creates the UI and main cameras, each on its own new GameObject, the first time its
 * property is read.
 */
using GameFramework;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 相机：界面相机与主相机，第一次使用时各建一个带 Camera 的 GameObject。
    /// </summary>
    public class CameraManagerComponent : Singleton<CameraManagerComponent>
    {
        private Camera m_UI_Camera;
        private Camera m_Main_Camera;

        public Camera UI_Camera
        {
            get
            {
                // Unity's overloaded null check is also true after the camera is destroyed, so a
                // destroyed camera is replaced by a fresh one on the next read.
                if (m_UI_Camera == null)
                {
                    m_UI_Camera = new GameObject("UI_Camera").AddComponent<Camera>();
                }
                return m_UI_Camera;
            }
        }

        public Camera Main_Camera
        {
            get
            {
                if (m_Main_Camera == null)
                {
                    m_Main_Camera = new GameObject("Main_Camera").AddComponent<Camera>();
                }
                return m_Main_Camera;
            }
        }
    }
}
