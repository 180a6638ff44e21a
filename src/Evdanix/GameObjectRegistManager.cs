using UnityEngine;
using System.Collections.Generic;

namespace Evdanix
{
    /// <summary>
    /// GameObject Regist 관리하는 곳
    /// </summary>
    public class GameObjectRegistManager : MonoBehaviour
    {
        public static GameObjectRegistManager I
        {
            get
            {
                return GetInstance();
            }
        }

        /// <summary>
        /// Instance
        /// </summary>
        protected static GameObjectRegistManager _instance = null;



        /// <summary>
        /// object regist 리스트
        /// </summary>
        public List<GameObject> objectList = new List<GameObject>();

        /// <summary>
        /// objectRegist 리스트 딕셔너리
        /// </summary>
        public Dictionary<string, GameObject> objectDic = new Dictionary<string, GameObject>();

        /// <summary>
        /// GameObjectRegistManager Instance
        /// </summary>
        /// <returns>Instance 정보</returns>
        protected static GameObjectRegistManager GetInstance()
        {
            // Searches for an existing manager and never creates one. Returns null when the scene
            // has none. The result is cached once found.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameObjectRegistManager>();
            }
            return _instance;
        }


        private void Awake()
        {
            for (int i = 0; i < objectList.Count; ++i)
            {
                // Keyed by object name at Awake. Duplicate names make Add throw, and renames made
                // later are not reflected.
                objectDic.Add(objectList[i].name, objectList[i]);
            }
        }


        /// <summary>
        /// GameObject 얻기
        /// </summary>
        /// <param name="object_name">object 이름</param>
        /// <returns>타겟 GameObject</returns>
        public GameObject GetGameObject(string object_name)
        {
            // Unknown names give null.
            if(objectDic.ContainsKey(object_name) == true)
            {
                return objectDic[object_name];
            }

            return null;
        }
    }
}
