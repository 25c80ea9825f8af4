/*
 * On a click that m_canTouch allows, runs the base effect and then broadcasts eventType with one
 * payload, chosen in this order: eventEnum if defined, else eventIdExt if positive, else
 * touchObject if set, else no argument. Listeners must register with the matching argument type.
 * The sound plays before the broadcast whenever soundName is non-empty.
 */
using Game.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Proj.Manager;

namespace Game.Proj.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class ButtonClick : ButtonEffect
    {
        public EventDefine eventType = EventDefine.NoEvent; // 具体事件类型

        public CommonEventEnum eventEnum = CommonEventEnum.NoDefine; // 具体消息ID
        
        /// <summary>
        /// Zero or negative counts as no payload, and the click falls through to touchObject or to
        /// a broadcast with no argument.
        /// </summary>
        public int eventIdExt = 0; // 具体消息的扩散info
        public GameObject touchObject = null; // 使用哪个模型的点击

        public string soundName = "Button";

        public override void OnPointerClick(PointerEventData eventData)
        {
            // When touch is off, neither the base effect nor the event runs.
            if (!m_canTouch) return;

            base.OnPointerClick(eventData);

            // The base effect still runs for NoEvent; only the event and sound are skipped.
            if (eventType == EventDefine.NoEvent) // 没有定义的
                return;
            if (eventEnum != CommonEventEnum.NoDefine)
            {
                // An empty soundName makes the click silent; the event is still broadcast.
                if (soundName.Length > 0)
                {
                    SoundManager.instance.PlaySound(soundName);
                }
                EventCenter.Broadcast<CommonEventEnum>((int)eventType, eventEnum);
            }
            else if (eventIdExt > 0)
            {
                if (soundName.Length > 0)
                {
                    SoundManager.instance.PlaySound(soundName);
                }
                EventCenter.Broadcast<int>((int)eventType, eventIdExt);
            }
            else if (touchObject != null)
            {
                if (soundName.Length > 0)
                {
                    SoundManager.instance.PlaySound(soundName);
                }
                EventCenter.Broadcast<GameObject>((int)eventType, touchObject);
            }
            else
            {
                if (soundName.Length > 0)
                {
                    SoundManager.instance.PlaySound(soundName);
                }
                EventCenter.Broadcast((int)eventType);
            }
        }
    }
}
