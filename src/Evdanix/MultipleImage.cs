/*
 * Shows on a UI Image one sprite chosen by integer id from an inspector list, optionally a random
 * one at Start. The list is copied into an id lookup lazily, so SetImage works even before Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// 여러 개의 이미지중 하나를 보여주는 이미지
namespace Evdanix
{
    public class MultipleImage : MonoBehaviour
    {
        public Image image;

        [System.Serializable]
        public class SpriteData
        {
            public int id;
            public Sprite sprite;
        }
        public List<SpriteData> spriteList = new List<SpriteData>();
        public Dictionary<int, SpriteData> spriteDic = new Dictionary<int, SpriteData>();
        public int currentId { get; private set; }

        public bool randomStart;

        void Awake()
        {
            Init();
        }
        void Start()
        {
            if (randomStart)
            {
                int _randidx = Random.Range(0, spriteList.Count);
                SetImage(spriteList[_randidx].id);
            }
        }

        public void SetImage(int id_)
        {
            // Called again here so that a call coming before Awake still finds the lookup filled.
            Init();
            try
            {
                // An unknown id throws KeyNotFoundException, which is logged with the object name
                // and rethrown; by then currentId already holds the bad id.
                currentId = id_;
                image.sprite = spriteDic[currentId].sprite;
            }
            catch (System.Exception e)
            {
                Debug.Log("Exception : " + id_ + " " + gameObject.name + " - " + e);
                throw;
            }
        }

        void Init()
        {
            // Only a change in count triggers a rebuild; duplicate ids make Add throw.
            if (spriteDic.Count != spriteList.Count)
            {
                spriteDic.Clear();
                for (int i = 0; i < spriteList.Count; ++i)
                {
                    spriteDic.Add(spriteList[i].id, spriteList[i]);
                }
            }
        }
    }
}
