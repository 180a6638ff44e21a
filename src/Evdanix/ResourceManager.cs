/*
 * Caches assets loaded from Resources under a name the caller chooses, so repeated loads return
 * the same object. It unloads them one at a time, or all at once when the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evdanix
{
    public class ResourceManager : MonoBehaviour
    {
        protected static ResourceManager _instance = null;
        public static ResourceManager I { get { return GetInstance(); } }
        protected static ResourceManager GetInstance()
        {
            if ( _instance == null)
            {
                _instance = FindObjectOfType<ResourceManager>();
            }
            return _instance;
        }

        public Dictionary<string, UnityEngine.Object> objectDic = new Dictionary<string, Object>();

        #region LoadingObject
        public T LoadObject<T>(string name_, string path_) where T : Object
        {
            // Once a name is cached, later calls return that object whatever path or type is asked
            // for, and a different type makes the cast throw. A failed load is not cached, so it
            // is retried next time.
            if (!objectDic.ContainsKey(name_))
            {
                var _object = Resources.Load<T>(path_);
                if (_object == null) return null;

                objectDic.Add(name_, _object);
            }
            return (T)objectDic[name_];
        }
        public T LoadObject<T>(string path_) where T : Object
        {
            // The path doubles as the cache key.
            return LoadObject<T>(path_, path_);
        }
        public void UnloadObject(string name_)
        {
            if(objectDic.ContainsKey(name_))
            {
                Resources.UnloadAsset(objectDic[name_]);
                objectDic.Remove(name_);
            }
        }
        public void UnloadAll()
        {
            foreach(var _obj in objectDic)
            {
                Resources.UnloadAsset(_obj.Value);
            }
            // Cleared after the loop, because removing entries inside the foreach would break the
            // enumeration.
            objectDic.Clear();
        }
        #endregion

        private void OnDisable()
        {
            UnloadAll();
        }
    }
}
