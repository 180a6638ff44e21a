/*
 * Plays background music and one-shot effects, looked up by group name and clip name in
 * GameSoundGroup components. Awake indexes the groups, so groups added to the list after Awake are
 * not found. Music goes through bgmAudio with a stop-then-play switch. Effects go through
 * soundAudio.PlayOneShot, gated by the static enable flags and each clip's overlap cap.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evdanix
{
    [RequireComponent(typeof(AudioSource))]
    public class GameSoundManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so these switches hold for every manager and survive scene changes. Clearing
        /// them blocks new plays but does not stop audio already playing.
        /// </summary>
        public static bool enableBGM = true;
        public static bool enableSound = true;

        public AudioSource bgmAudio;
        public AudioSource soundAudio;

        public List<GameSoundGroup> soundGroupList = new List<GameSoundGroup>();
        public Dictionary<string, GameSoundGroup> soundGroupDic = new Dictionary<string, GameSoundGroup>();

        protected static GameSoundManager _instance;
        public static GameSoundManager I { get { return GetInstance(); } }
        protected static GameSoundManager GetInstance()
        {
            if ( _instance == null)
            {
                // Found lazily and cached; this is null if no manager is in the scene.
                _instance = FindObjectOfType<GameSoundManager>();
            }
            return _instance;
        }

        void Awake()
        {
            for (int i = 0; i < soundGroupList.Count; ++i)
            {
                // A duplicate groupName makes Add throw.
                soundGroupDic.Add(soundGroupList[i].groupName, soundGroupList[i]);
            }
        }

        // 배경음 재생
        public void PlayBGM( string group_sound_name )
        {
            // Expects "group/clip". Text after a second slash is ignored, and a name with no slash
            // is dropped without a message.
            string[] _splitName = group_sound_name.Split('/');
            if (_splitName.Length < 2) return;

            PlayBGM(_splitName[0], _splitName[1]);
        }
        public void PlayBGM(string group_name, string bgm_name)
        {
            if (!soundGroupDic.ContainsKey(group_name)) return;
            if (!soundGroupDic[group_name].soundDataDic.ContainsKey(bgm_name)) return;

            StopBGM();
            // The clip and volume are assigned even when enableBGM is off, so a later
            // parameterless PlayBGM can start it.
            bgmAudio.clip = soundGroupDic[group_name].soundDataDic[bgm_name].clip;
            bgmAudio.volume = soundGroupDic[group_name].soundDataDic[bgm_name].volume;
            PlayBGM();
        }
        public void PlayBGM()
        {
            if (!GameSoundManager.enableBGM) return;
            if (bgmAudio.clip == null) return;

            bgmAudio.Play();
        }
        public void StopBGM()
        {
            bgmAudio.Stop();
        }

        // 효과음 재생
        public void PlaySound(string group_sound_name)
        {
            string[] _splitName = group_sound_name.Split('/');
            if (_splitName.Length < 2) return;

            PlaySound(_splitName[0], _splitName[1]);
        }
        public void PlaySound(string group_name, string sound_name)
        {
            if (!GameSoundManager.enableSound) return;
            if (!soundGroupDic.ContainsKey(group_name)) return;
            if (!soundGroupDic[group_name].soundDataDic.ContainsKey(sound_name)) return;

            GameSoundGroup.SoundData _soundData = soundGroupDic[group_name].soundDataDic[sound_name];
            if (!_soundData.EnablePlay()) return;
            soundAudio.PlayOneShot(_soundData.clip, _soundData.volume);
            // Recorded only after a play that went through, so the cap counts this play for the
            // clip's full length.
            _soundData.AddPlayList();
        }
    }
}
