/*
 * Subclasses IToggleGroup without changes, so it behaves exactly like the base group.
 */
using GameMain;
using UnityEngine;

namespace HotFix
{
    public class SelectMode_Group : IToggleGroup
    {
    }
}
