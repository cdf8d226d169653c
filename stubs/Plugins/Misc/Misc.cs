// Replaces small parts of the plug-ins MEC, SWS (Simple Waypoint System), WELNOLOR.UnityToolKit and DW.UI:
// a small working replacement, written from their callers in src/ (Matching_Window, GoldBar_Window, GoldShop_Window).
using UnityEngine;

namespace MEC
{
    /// <summary>MEC's coroutine runner. src/ only imports the namespace; no member is called.</summary>
    public class Timing : MonoBehaviour
    {
    }
}

namespace SWS
{
    /// <summary>A waypoint path holder; src/ only looks it up.</summary>
    public class PathManager : MonoBehaviour
    {
    }
}

namespace WELNOLOR.UnityToolKit.Upgrade
{
    /// <summary>
    /// Animator 正放 / 倒放一个状态。
    /// </summary>
    public static class AnimatorExtension
    {
        /// <summary>Plays stateName forward from its start.</summary>
        public static void PlayOrder(this Animator animator, string stateName)
        {
            animator.speed = 1f;
            animator.Play(stateName, 0, 0f);
        }

        /// <summary>Plays stateName backward from its end.</summary>
        public static void PlayReverseOrder(this Animator animator, string stateName)
        {
            animator.speed = -1f;
            animator.Play(stateName, 0, 1f);
        }
    }
}

namespace DW.UI
{
    /// <summary>The DW.UI namespace's anchor: GoldShop_Window imports it and uses none of its types.</summary>
    public static class DWUI
    {
    }
}
