using UnityEngine;

namespace Evdanix
{
    /// <summary>
    /// Animation Auto Start
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AutoStartAnimation : MonoBehaviour
    {
        /// <summary>
        /// Animator 컴포넌트
        /// </summary>
        public Animator animator { get; private set; }

        /// <summary>
        /// State 이름
        /// </summary>
        public string stateName;

        /// <summary>
        /// Layer
        /// </summary>
        public int layer = 0;

        /// <summary>
        /// 시작 시간 랜덤 여부
        /// </summary>
        public bool randomStartTime = false;


        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            // Default 시작 시간
            float startTime = 0.0f;

            // 시작 시간이 랜덤인 경우 따로 처리해줌.
            if (randomStartTime == true)
            {
                // The integer Range excludes 100, so the start time is between 0.00 and 0.99 in
                // steps of 0.01.
                startTime = Random.Range(0, 100) * 0.01f;
            }

            // Runs on every enable, so an object that is reactivated restarts the state.
            animator.Play(stateName, layer, startTime);
        }
    }
}
