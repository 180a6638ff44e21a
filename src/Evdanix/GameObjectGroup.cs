using UnityEngine;
using System.Collections.Generic;
using System;

namespace Evdanix
{
    /// <summary>
    /// GameObject 그룹
    /// </summary>
    public class GameObjectGroup : MonoBehaviour
    {
        /// <summary>
        /// Each entry's key is the prefab's name, except for entries added through AddObject, which
        /// use the given object_name.
        /// </summary>
        [Serializable]
        public class ObjectData
        {
            /// <summary>
            /// 오브젝트
            /// </summary>
            public GameObject gameObject;

            /// <summary>
            /// pooling 대상 여부
            /// </summary>
            public bool pooling = true;
        }

        /// <summary>
        /// 그룹명
        /// </summary>
        public string groupName;

        /// <summary>
        /// 파괴 여부
        /// </summary>
        [ExecuteInEditMode]
        public bool destroyFlag;

        /// <summary>
        /// 그룹에 속할 ObjectData 리스트
        /// </summary>
        public List<ObjectData> objectDataList = new List<ObjectData>();

        /// <summary>
        /// 그룹에 속할 ObjectData 딕셔너리
        /// </summary>
        public Dictionary<string, ObjectData> objectDataDic = new Dictionary<string, ObjectData>();

        /// <summary>
        /// Pooling 대상 리스트 딕셔너리
        /// </summary>
        private Dictionary<string, List<GameObject>> _poolingGameObjectListDic = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// Two entries with the same prefab name make Dictionary.Add throw. Pool lists exist only
        /// for pooling entries.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < objectDataList.Count; ++i)
            {
                objectDataDic.Add(objectDataList[i].gameObject.name, objectDataList[i]);

                if (objectDataList[i].pooling == true)
                {
                    _poolingGameObjectListDic.Add(objectDataList[i].gameObject.name, new List<GameObject>());
                }
            }
        }


        /// <summary>
        /// objectData 추가
        /// </summary>
        /// <param name="object_name">오브젝트명</param>
        /// <param name="object_path">오브젝트 경로</param>
        /// <param name="pooling_">Pooling 여부</param>
        /// <returns>True면 성공, False이면 실패</returns>
        public bool AddObject(string object_name, string object_path, bool pooling_)
        {
            // A duplicate name is rejected before anything is loaded.
            if (objectDataDic.ContainsKey(object_name) == true)
            {
                return false;
            }

            // The path is relative to a Resources folder and has no file extension. Returns false
            // when nothing loads.
            GameObject targetObject = Resources.Load<GameObject>(object_path);
            if (targetObject == null)
            {
                return false;
            }

            ObjectData objectData = new ObjectData();
            objectData.gameObject = targetObject;
            objectData.pooling = pooling_;
            objectDataList.Add(objectData);
            objectDataDic.Add(object_name, objectData);

            if (pooling_ == true)
            {
                _poolingGameObjectListDic.Add(object_name, new List<GameObject>());
            }

            return true;
        }


        /// <summary>
        /// Object 생성
        /// </summary>
        /// <param name="object_name">object_name</param>
        /// <returns>생성된 GameObject</returns>
        public GameObject CreateObject(string object_name)
        {
            GameObject retGameObject = null;
            // An unknown name throws KeyNotFoundException. GameObjectManager checks the name
            // before calling.
            if (objectDataDic[object_name].pooling == true)
            {
                List<GameObject> fGameObjectList = _poolingGameObjectListDic[object_name];
                for (int i = 0; i < fGameObjectList.Count; ++i)
                {
                    // Pooling 된 것중 사용이 안된거는 리턴처리
                    if (fGameObjectList[i].activeSelf == false)
                    {
                        return fGameObjectList[i];
                    }
                }

                // 사용 가능한 Pooling 오브젝트가 없으면 여기서 생성 처리
                retGameObject = Instantiate<GameObject>(objectDataDic[object_name].gameObject);
                // A pooled instance is returned inactive. Until the caller activates it, later
                // calls return the same instance.
                retGameObject.SetActive(false);
                fGameObjectList.Add(retGameObject);
            }
            else
            {
                // Non-pooled instances keep the prefab's active state and are not tracked here.
                retGameObject = Instantiate<GameObject>(objectDataDic[object_name].gameObject);
            }

            return retGameObject;
        }
    }
}
