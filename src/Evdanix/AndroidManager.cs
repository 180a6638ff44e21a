/*
 * Gives one shared access point to the current Android activity and forwards Java method calls to
 * it. GetInstance uses an AndroidManager already in the scene or creates a new GameObject carrying
 * one, then Init reads the UnityPlayer class's static currentActivity on Android and stores null
 * on any other platform. All four Call and CallStatic forwarders do nothing when no activity is
 * held, so the generic ones return default(T) outside Android.
 */
using UnityEngine;

namespace Evdanix
{
    public class AndroidManager : MonoBehaviour
    {
        protected static AndroidManager _instance = null;

        private AndroidJavaObject currentActivity;

        public static AndroidManager I
        {
            get
            {
                return GetInstance();
            }
        }

        

        protected static AndroidManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<AndroidManager>();
                if (_instance == null)
                {
                    var createObj = new GameObject("AndroidManager", new System.Type[1] { typeof(AndroidManager) });
                    createObj.transform.position = Vector3.zero;
                    _instance = createObj.GetComponent<AndroidManager>();
                }
                _instance.Init();
            }
            return _instance;
        }


        private void Awake()
        {
            Object.DontDestroyOnLoad(this);
        }



        public void Init()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            }
            else
            {
                currentActivity = null;
            }
        }


        public AndroidJavaObject GetActivity()
        {
            return currentActivity;
        }


        public void Call(string funcName, params object[] args)
        {
            if (currentActivity != null)
                currentActivity.Call(funcName, args);
        }
        public T Call<T>(string funcName, params object[] args)
        {
            T ret = default(T);
            if (currentActivity != null)
                ret = currentActivity.Call<T>(funcName, args);
            return ret;
        }

        /// <summary>
        /// The static call goes through the activity object, so it reaches static methods of the
        /// activity's Java class.
        /// </summary>
        public void CallStatic(string funcName, params object[] args)
        {
            if (currentActivity != null)
                currentActivity.CallStatic(funcName, args);
        }
        public T CallStatic<T>(string funcName, params object[] args)
        {
            T ret = default(T);
            if (currentActivity != null)
                ret = currentActivity.CallStatic<T>(funcName, args);
            return ret;
        }
    }
}
