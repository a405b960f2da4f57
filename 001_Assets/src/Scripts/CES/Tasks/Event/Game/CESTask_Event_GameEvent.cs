/*
 * Triggers the parent CES2Event when the global GameEventManager raises the one GameEvent chosen
 * in m_gameEvent. Init subscribes for events from any source, Term unsubscribes, and the handler
 * filters by event value and by the parent's active state.
 */
using MIVIRO;
using UnityEngine;

namespace MIVIRO
{
    public class CES2EventTaskGameEvent : CESEventTask
    {
        public GameEvent m_gameEvent;

        public override EventTaskType GetTaskType()
        {
            return EventTaskType.GameEvent;
        }

        public override string GetTaskIconPath()
        {
            return "Assets/Gizmos/CES/ces_event_gameevent.png";
        }

        public static string GetCategorizedType()
        {
            return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.GameEvent);
        }

        public override void Init(CES2Event parent)
        {
            base.Init(parent);
            // The subscription takes every source, so the sender is never checked; only the event
            // value in the handler decides.
            GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
        }

        public override void Term()
        {
            base.Term();
            GameEventManager.Instance.Unsubscribe(OnGameEvent);
        }

        private void OnGameEvent(GameEvent e, GameObject sender, GameEventArgs args)
        {
            if (m_parent.IsSystemActive && m_parent.IsActivated && e == m_gameEvent)
            {
                m_parent.EventTriggered = true;
            }
        }
    }
}
