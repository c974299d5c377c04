// Replacement of the Infinite Runner Engine asset's event system (MoreMountains.Tools): MMEventManager, EventRegister, MMGameEvent, MMEventListenerBase.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
    public interface MMEventListenerBase { }

    public struct MMGameEvent
    {
        public string EventName;

        public MMGameEvent(string newName)
        {
            EventName = newName;
        }
    }

    public static class MMEventManager
    {
        private static Dictionary<Type, List<MMEventListenerBase>> _subscribersList = new Dictionary<Type, List<MMEventListenerBase>>();

        public static void AddListener<MMEvent>(MMEventListener<MMEvent> listener) where MMEvent : struct
        {
            if (!_subscribersList.ContainsKey(typeof(MMEvent)))
            {
                _subscribersList[typeof(MMEvent)] = new List<MMEventListenerBase>();
            }
            if (!_subscribersList[typeof(MMEvent)].Contains(listener))
            {
                _subscribersList[typeof(MMEvent)].Add(listener);
            }
        }

        public static void RemoveListener<MMEvent>(MMEventListener<MMEvent> listener) where MMEvent : struct
        {
            if (_subscribersList.ContainsKey(typeof(MMEvent)))
            {
                _subscribersList[typeof(MMEvent)].Remove(listener);
            }
        }

        // Walks the list backwards so a listener may stop listening while it handles the event.
        public static void TriggerEvent<MMEvent>(MMEvent newEvent) where MMEvent : struct
        {
            List<MMEventListenerBase> list;
            if (!_subscribersList.TryGetValue(typeof(MMEvent), out list))
            {
                return;
            }
            for (int i = list.Count - 1; i >= 0; i--)
            {
                (list[i] as MMEventListener<MMEvent>).OnMMEvent(newEvent);
            }
        }
    }

    public static class EventRegister
    {
        public static void MMEventStartListening<EventType>(this MMEventListener<EventType> caller) where EventType : struct
        {
            MMEventManager.AddListener<EventType>(caller);
        }

        public static void MMEventStopListening<EventType>(this MMEventListener<EventType> caller) where EventType : struct
        {
            MMEventManager.RemoveListener<EventType>(caller);
        }
    }
}
