/*
 * Runs the ButtonEffect press handling, then broadcasts one event through EventCenter keyed by
 * eventType, with a payload chosen from the inspector fields below and a sound played first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Base;
using Game.Proj.Manager;

namespace Game.Proj.UI
{
    /// <summary>
    /// Same payload order as ButtonClick, but fires on press rather than click.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]

    // 按下触发事件
    public class ButtonDown : ButtonEffect
    {
        public EventDefine eventType = EventDefine.NoEvent; // 具体事件类型

        public CommonEventEnum eventEnum = CommonEventEnum.NoDefine; // 具体消息ID

        /// <summary>
        /// Only values above 0 are sent; 0 or less falls through to touchObject or a broadcast with
        /// no payload.
        /// </summary>
        public int eventIdExt = 0; // 具体消息的扩散info
        public GameObject touchObject = null; // 使用哪个模型的点击
        public string soundName = "Button";

        public override void OnPointerDown(PointerEventData eventData)
        {
            // With touch disabled, neither the base press effect nor any event runs.
            if (!m_canTouch) return;
            base.OnPointerDown(eventData);
            // For NoEvent the base effect still runs, but no sound plays and nothing is sent.
            if (eventType == EventDefine.NoEvent) // 没有定义的
                return;

            // A set eventEnum wins, so eventIdExt and touchObject are then ignored.
            if (eventEnum != CommonEventEnum.NoDefine)
            {
                // Unlike ButtonClick, the sound plays even when soundName is empty.
                SoundManager.instance.PlaySound(soundName);
                EventCenter.Broadcast<CommonEventEnum>((int)eventType, eventEnum);
            }
            else if (eventIdExt > 0)
            {
                SoundManager.instance.PlaySound(soundName);
                EventCenter.Broadcast<int>((int)eventType, eventIdExt);
            }
            else if (touchObject != null)
            {
                SoundManager.instance.PlaySound(soundName);
                EventCenter.Broadcast<GameObject>((int)eventType, touchObject);
            }
            else
            {
                SoundManager.instance.PlaySound(soundName);
                EventCenter.Broadcast((int)eventType);
            }
        }
    }
}
