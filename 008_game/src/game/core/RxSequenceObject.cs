/*
 * Holds the settings of one sequence entry. It has three slots of event-parameter lists (enter,
 * body and exit, indexed by the EVENT_LIST constants), a looping value, and optional group and
 * chain names. Callers fill it through the setters and read it back through the getters, and
 * nothing here interprets the values.
 */
using PlayScript;
using System;
using _root;
using System.Runtime.CompilerServices;

namespace game.core
{
    public class RxSequenceObject : _root.Object
    {
        // enums

        public const uint EVENT_LIST_ENTER = 0;
        public const uint EVENT_LIST_BODY = 1;
        public const uint EVENT_LIST_EXIT = 2;
        public const uint EVENT_LIST_COUNT = 3;

        // private vars

        private int m_looping;
        private string m_group = null;
        private string m_chain = null;
        /// <summary>
        /// Created with EVENT_LIST_COUNT slots, so indices 0 to 2 exist from the start. Each slot
        /// stays null until SetEventParamsArray fills it.
        /// </summary>
        private Vector<Vector<RxSequenceEventParams>> m_eventParamsLists = new Vector<Vector<RxSequenceEventParams>>(EVENT_LIST_COUNT);

        // constructors

        public RxSequenceObject() : base()
        {
            m_looping = 0;
            m_group = null;
            m_chain = null;
        }

        // public and internal functions

        public virtual void SetEventParamsArray(uint type, Vector<RxSequenceEventParams> @params)
        {
            // Because type is unsigned, this one upper-bound check rejects every invalid index;
            // for example, type 3 throws.
            if( type >= EVENT_LIST_COUNT )
                throw new ArgumentError("Invalid event type " + (uint) type);
            m_eventParamsLists[type] = @params;
        }

        public virtual Vector<RxSequenceEventParams> GetEventParamsArray(uint type)
        {
            if( type >= EVENT_LIST_COUNT )
                throw new ArgumentError("Invalid event type " + (uint) type);
            // Returns null for a slot that was never set.
            return m_eventParamsLists[type];
        }

        public virtual void SetLooping(int looping)
        {
            m_looping = looping;
        }

        public virtual int GetLooping()
        {
            return m_looping;
        }

        public virtual void SetGroup(string name)
        {
            m_group = name;
        }

        public virtual string GetGroup()
        {
            return m_group;
        }

        public virtual void SetChain(string name)
        {
            m_chain = name;
        }

        public virtual string GetChain()
        {
            return m_chain;
        }
    }
}
