/*
 * Holds a named set of clips with per-clip volume and an optional cap on overlapping plays. Each
 * frame it counts down the time left on every tracked play, so callers check EnablePlay before
 * playing and call AddPlayList after.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evdanix
{
    public class GameSoundGroup : MonoBehaviour
    {
        public string groupName; // 그룹 이름

        [System.Serializable]
        public class SoundData
        {
            public AudioClip clip;          // 사운드 클립
            public float volume;            // 사운드 크기 볼륨
            public int limitPlayCount = 0;  // 해당 동시 플레이 사운드 제한 개수 ( 0 이면 제한 안함 )
            /// <summary>
            /// Seconds left for each play still sounding, one entry per play; it only fills when
            /// limitPlayCount is above zero.
            /// </summary>
            public List<float> playList = new List<float>();
            public void Update()
            {
                for (int i = 0; i < playList.Count; ++i)
                {
                    playList[i] -= Time.deltaTime; // 남은 진행 시간
                    if (playList[i] <= 0)
                    {
                        playList.RemoveAt(i);
                        // Steps back so the element shifted into slot i is not skipped.
                        --i;
                    }
                }
            }
            public void AddPlayList()
            {
                if (limitPlayCount == 0) return;

                playList.Add(clip.length);
            }
            public bool EnablePlay()
            {
                if (limitPlayCount == 0) return true;

                // Example: with a limit of 2 and a 1.5 s clip, two quick plays fill the list and a
                // third is refused until an entry counts down past zero.
                if (playList.Count < limitPlayCount) return true;
                return false;
            }
        }
        public List<SoundData> soundDataList = new List<SoundData>();
        public Dictionary<string, SoundData> soundDataDic = new Dictionary<string, SoundData>();

        [ExecuteInEditMode]
        public bool destroyFlag;

        void Awake()
        {
            for (int i = 0; i < soundDataList.Count; ++i)
            {
                // Keyed by clip name; a duplicate name makes Add throw, and a null clip throws on
                // .name.
                soundDataDic.Add(soundDataList[i].clip.name, soundDataList[i]);
            }
        }

        void Update()
        {
            for (int i = 0; i < soundDataList.Count; ++i)
            {
                soundDataList[i].Update();
            }
        }
    }
}
