/*
 * Wraps one named engine shared-object file with typed reads and writes. Reads go through GetData,
 * which on first use copies every top-level key of the engine's data into a private cache object;
 * later reads are served from that cache. Writes acquire the engine data and set the key there. If
 * the cache has been built, they mirror the key into it, then release the data back to the engine.
 * The cache is rebuilt only after Delete clears it, so an instance whose cache already exists does
 * not see changes made to the same file by other means.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using System.Runtime.CompilerServices;
using engine.core;

namespace game.core
{
    public class RxSharedObjectFile : _root.Object
    {
        // dynamic access sites

        private static readonly PSGetIndex s_getBooleanSite = new PSGetIndex();
        private static readonly PSGetIndex s_getNumberSite = new PSGetIndex();
        private static readonly PSGetIndex s_getIntSite = new PSGetIndex();
        private static readonly PSGetIndex s_getStringSite = new PSGetIndex();
        private static readonly PSSetIndex s_setBooleanSite = new PSSetIndex();
        private static readonly PSSetIndex s_setBooleanCacheSite = new PSSetIndex();
        private static readonly PSSetIndex s_setIntSite = new PSSetIndex();
        private static readonly PSSetIndex s_setIntCacheSite = new PSSetIndex();
        private static readonly PSSetIndex s_setNumberSite = new PSSetIndex();
        private static readonly PSSetIndex s_setNumberCacheSite = new PSSetIndex();
        private static readonly PSSetIndex s_setStringSite = new PSSetIndex();
        private static readonly PSSetIndex s_setStringCacheSite = new PSSetIndex();
        private static readonly PSSetIndex s_copySetSite = new PSSetIndex();
        private static readonly PSGetIndex s_copyGetSite = new PSGetIndex();

        // private vars

        private object m_data;
        private string m_fileName;

        // constructors

        public RxSharedObjectFile(string fileName) : base()
        {
            m_fileName = fileName;
        }

        // public and internal functions

        public virtual bool GetBoolean(string key)
        {
            // Returns false when the key is absent, as the other getters fall back to 0, 0.0 or
            // null. Only own properties count, so a key reached through the prototype is treated
            // as missing.
            object data = GetData();
            bool ret = false;
            if (PSConverter.ToBoolean(data) && Dynamic.hasOwnProperty(data, key))
                ret = s_getBooleanSite.GetIndexImplicitToBoolean(data, key);
            return ret;
        }

        public virtual double GetNumber(string key)
        {
            object data = GetData();
            double ret = 0.0;
            if (PSConverter.ToBoolean(data) && Dynamic.hasOwnProperty(data, key))
                ret = s_getNumberSite.GetIndexToNumber(data, key);
            return ret;
        }

        public virtual int GetInt(string key)
        {
            object data = GetData();
            int ret = 0;
            if (PSConverter.ToBoolean(data) && Dynamic.hasOwnProperty(data, key))
                ret = s_getIntSite.GetIndexToInt(data, key);
            return ret;
        }

        public virtual string GetString(string key)
        {
            object data = GetData();
            string ret = null;
            if (PSConverter.ToBoolean(data) && Dynamic.hasOwnProperty(data, key))
                ret = s_getStringSite.GetIndexImplicitToString(data, key);
            return ret;
        }

        public virtual void SetBoolean(string key, bool value)
        {
            // Writes go to the engine's data first, not to the cache. If AcquireData yields null,
            // the call is dropped and neither storage nor cache changes.
            object data = engine.core.RxSharedObject.AcquireData(m_fileName, false);
            if (data != null)
            {
                s_setBooleanSite.SetIndexToBoolean(data, key, value);
                // The cache is updated only if it already exists. If it does not, the next GetData
                // builds it from storage, which already holds the new value.
                if (PSConverter.ToBoolean(m_data))
                    s_setBooleanCacheSite.SetIndexToBoolean(m_data, key, value);
                // The data is released right after each write, so every SetX call makes one
                // acquire-and-release round trip.
                engine.core.RxSharedObject.ReleaseData(m_fileName, null, 0, true);
            }
        }

        public virtual void SetInt(string key, int value)
        {
            object data = engine.core.RxSharedObject.AcquireData(m_fileName, false);
            if (data != null)
            {
                s_setIntSite.SetIndexToInt(data, key, value);
                if (PSConverter.ToBoolean(m_data))
                    s_setIntCacheSite.SetIndexToInt(m_data, key, value);
                engine.core.RxSharedObject.ReleaseData(m_fileName, null, 0, true);
            }
        }

        public virtual void SetNumber(string key, double value)
        {
            object data = engine.core.RxSharedObject.AcquireData(m_fileName, false);
            if (data != null)
            {
                s_setNumberSite.SetIndexToNumber(data, key, value);
                if (PSConverter.ToBoolean(m_data))
                    s_setNumberCacheSite.SetIndexToNumber(m_data, key, value);
                engine.core.RxSharedObject.ReleaseData(m_fileName, null, 0, true);
            }
        }

        public virtual void SetString(string key, string value)
        {
            object data = engine.core.RxSharedObject.AcquireData(m_fileName, false);
            if (data != null)
            {
                s_setStringSite.SetIndexToString(data, key, value);
                if (PSConverter.ToBoolean(m_data))
                    s_setStringCacheSite.SetIndexToString(m_data, key, value);
                engine.core.RxSharedObject.ReleaseData(m_fileName, null, 0, true);
            }
        }

        public virtual bool HasKey(string key)
        {
            // Like the getters, this checks the cached copy built by GetData rather than the
            // engine's data.
            object data = GetData();
            bool ret = false;
            if (data != null)
                ret = Dynamic.hasOwnProperty(data, key);
            return ret;
        }

        public virtual object GetData()
        {
            // PSConverter.ToBoolean treats null as false, so this branch runs on first use and
            // again after Delete.
            if (!PSConverter.ToBoolean(m_data))
            {
                m_data = _root.Object_fn.Object();
                object data = engine.core.RxSharedObject.GetData(m_fileName);
                string key;
                // Walks every key of the engine data and transfers each key with its value into
                // the new object. For example, engine data with keys volume and name yields a
                // cache with the same two keys.
                IEnumerator values = Dynamic.GetKeyEnumerator(data);
                while (values.MoveNext())
                {
                    key = PSConverter.ToString(values.Current);
                    s_copySetSite.SetIndexToObject(m_data, key, s_copyGetSite.GetIndexToUntyped(data, key));
                }
            }
            return m_data;
        }

        public virtual void Delete()
        {
            // Clearing m_data after the engine delete makes the next read rebuild the cache from
            // whatever the engine then returns.
            engine.core.RxSharedObject.Delete(m_fileName);
            m_data = null;
        }
    }
}
