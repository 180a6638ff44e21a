using UnityEngine;
using System.Collections.Generic;

namespace Evdanix
{
    /// <summary>
    /// GameObject 생성을 관리하는 곳
    /// </summary>
    public class GameObjectManager : MonoBehaviour
    {
        public static GameObjectManager I
        {
            get
            {
                return GetInstance();
            }
        }

        /// <summary>
        /// Instance
        /// </summary>
        protected static GameObjectManager _instance = null;



        /// <summary>
        /// object group 리스트
        /// </summary>
        public List<GameObjectGroup> objectGroupList = new List<GameObjectGroup>();

        /// <summary>
        /// objectGroup 리스트 딕셔너리
        /// </summary>
        public Dictionary<string, GameObjectGroup> objectGroupDic = new Dictionary<string, GameObjectGroup>();

        /// <summary>
        /// GameObjectManager Instance
        /// </summary>
        /// <returns>Instance 정보</returns>
        protected static GameObjectManager GetInstance()
        {
            // Only searches and never creates, so this returns null when the scene has none. The
            // search repeats on every access while nothing is found.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameObjectManager>();
            }
            return _instance;
        }

        private void OnDestroy()
        {
            // Clearing the cache lets the next access find the manager in a new scene.
            _instance = null;
        }


        private void Awake()
        {
            // groupName values must be unique, because a duplicate makes Add throw. Only groups
            // listed before Awake can be reached.
            for (int i = 0; i < objectGroupList.Count; ++i)
            {
                objectGroupDic.Add(objectGroupList[i].groupName, objectGroupList[i]);
            }
        }


        /// <summary>
        /// GameObject 생성
        /// </summary>
        /// <param name="group_name">groupName 이름</param>
        /// <param name="object_name">object 이름</param>
        /// <returns>생성된 GameObject</returns>
        public GameObject CreateGameObject(string group_name, string object_name)
        {
            // An unknown group or object gives null instead of throwing.
            if (objectGroupDic.ContainsKey(group_name) == false)
            {
                return null;
            }

            if (objectGroupDic[group_name].objectDataDic.ContainsKey(object_name) == false)
            {
                return null;
            }

            return objectGroupDic[group_name].CreateObject(object_name);
        }


        /// <summary>
        /// GameObject 추가
        /// </summary>
        /// <param name="group_name">groupName 이름</param>
        /// <param name="object_name">object 이름</param>
        /// <param name="object_path">object 경로</param>
        /// <param name="pooling_">pooling 여부</param>
        /// <returns>성공여부</returns>
        public bool AddGameObject(string group_name, string object_name, string object_path, bool pooling_)
        {
            if (objectGroupDic.ContainsKey(group_name) == false)
            {
                return false;
            }

            // Returns false for an unknown group, a duplicate object name or a failed load.
            return objectGroupDic[group_name].AddObject(object_name, object_path, pooling_);
        }
    }
}
