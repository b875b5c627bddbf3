/*
 * Carries one analytics event: a name, a caller-supplied property dictionary, an optional client
 * timestamp and an optional extra ID. The three subclasses each fix EventType in their
 * constructor. The updatable and overwritable ones take the ID as a constructor argument, while
 * the first-event one receives it later through SetFirstCheckId. EventTime, ExtraId and EventType
 * keep public setters after construction.
 */
using System;
using System.Collections.Generic;

namespace ThinkingAnalytics
{
    public class ThinkingAnalyticsEvent
    {
        /// <summary>
        /// 触发 Track 事件时的时间戳。
        /// 如果 # time 属性已设置，则该属性将被覆盖。
        /// </summary>
        /// <value>由客户端设置的时间值。</value>
        public DateTime EventTime { set; get; }

        /// <summary>
        /// 可以设置 ExtraID
        /// </summary>
        /// <value>自定义主键</value>
        public string ExtraId { set; get; }

        /** 以下属性不可修改。 */

        /// <summary>
        /// 自定义事件名称
        /// </summary>
        /// <value>自定义事件名称。</value>
        public string EventName { get; }

        /// <summary>
        /// 自定义属性
        /// </summary>
        /// <value>自定义属性。</value>
        public Dictionary<string, object> Properties { get; }

        public enum Type
        {
            /// <summary>
            /// 首次事件
            /// </summary>
            FIRST,
            /// <summary>
            /// 可更新事件
            /// </summary>
            UPDATABLE,
            /// <summary>
            /// 覆盖事件
            /// </summary>
            OVERWRITABLE,
        }

        /// <summary>
        /// Stays null unless a subclass constructor or a caller sets it, so a plain
        /// ThinkingAnalyticsEvent carries no type.
        /// </summary>
        public Type? EventType { set; get; }

        public ThinkingAnalyticsEvent(string eventName, Dictionary<string, object> properties)
        {
            EventName = eventName;
            // The dictionary reference is stored as given, so later changes the caller makes to it
            // are visible through Properties.
            Properties = properties;
        }
    }

    /// <summary>
    /// 首次事件
    /// </summary>
    public class TDFirstEvent : ThinkingAnalyticsEvent
    {
        public TDFirstEvent(string eventName, Dictionary<string, object> properties) : base(eventName, properties)
        {
            EventType = Type.FIRST;
        }

        /// <summary>
        /// 设置首次事件检查ID
        /// </summary>
        public void SetFirstCheckId(string firstCheckId)
        {
            // Writes the shared ExtraId slot, so calling this again replaces the earlier check ID.
            ExtraId = firstCheckId;
        }
    }

    /// <summary>
    /// 可更新事件
    /// </summary>
    public class TDUpdatableEvent : ThinkingAnalyticsEvent
    {
        public TDUpdatableEvent(string eventName, Dictionary<string, object> properties, string eventId) : base(eventName, properties)
        {
            EventType = Type.UPDATABLE;
            // The event ID lands in the same ExtraId property that first events use for their
            // check ID.
            ExtraId = eventId;
        }
    }

    /// <summary>
    /// 可重写事件
    /// </summary>
    public class TDOverWritableEvent : ThinkingAnalyticsEvent
    {
        public TDOverWritableEvent(string eventName, Dictionary<string, object> properties, string eventId) : base(eventName, properties)
        {
            EventType = Type.OVERWRITABLE;
            ExtraId = eventId;
        }
    }
}
