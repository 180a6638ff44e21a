/*
 * Turns an object off, or destroys it, once a chosen condition is met, and can scale a target
 * transform and fade a sprite's alpha as that point nears. Update adds frame time and, for TIME
 * and ANI, computes a progress where 1 means finished. PARTICLE, SCREEN and GROUND (through
 * collisions) call Disable with no gradual effect. Awake stores the original scale, rotation,
 * target scale and colour. OnEnable resets the timer, target scale and colour so a pooled object
 * starts fresh, and Disable restores all stored values before deactivating or destroying.
 */
using UnityEngine;

namespace Evdanix
{
    public class AutoDisableObject : MonoBehaviour
    {
        public enum Type
        {
            TIME = 0,
            ANI,
            PARTICLE,
            SCREEN,
            GROUND,
        }

        public Type type;
        public Animator targetAnimator;
        public ParticleSystem targetParticleSystem;
        public float disableTime = 1.0f;
        public bool destroy = false;
        public float padding = 100f;
        public string groundTagName = "Ground";


        public bool enableScale = false;
        public Transform targetTransform;
        [Range(0.0f, 1.0f)]
        public float effectValue = 0.5f;
        public Vector3 scale = Vector3.one;
        protected Vector3 _originalTargetScale = Vector3.one;

        public bool enableAlpha = false;
        public SpriteRenderer targetSpriteRenderer;
        public float alpha = 1.0f;
        protected Color _originalTargetColor = Color.white;


        protected float _activeTime = 0.0f;

        /// <summary>
        /// 원래 Scale 값
        /// </summary>
        protected Vector3 _originalScale = Vector3.one;

        /// <summary>
        /// 원래 Rotation 값
        /// </summary>
        protected Quaternion _originalRotation = Quaternion.identity;


        protected virtual void Awake()
        {
            if (enableScale == true)
            {
                // With enableScale set, targetTransform must be assigned, since it is used here
                // and in later steps with no null check; the same holds for targetSpriteRenderer
                // with enableAlpha.
                _originalTargetScale = targetTransform.localScale;
            }

            if (enableAlpha == true)
            {
                _originalTargetColor = targetSpriteRenderer.color;
            }

            _originalScale = transform.localScale;
            _originalRotation = transform.rotation;
        }

        protected virtual void OnEnable()
        {
            _activeTime = 0.0f;

            if (enableScale == true)
            {
                targetTransform.localScale = _originalTargetScale;
            }

            if (enableAlpha == true)
            {
                targetSpriteRenderer.color = _originalTargetColor;
            }
        }

        protected virtual void OnDisable()
        {
            // With destroy set, the object is also destroyed when other code deactivates it, not
            // only through Disable.
            if (destroy == true)
            {
                Destroy(gameObject);
            }
        }

        protected virtual void Update()
        {
            _activeTime += Time.deltaTime;

            float effectProgress = 0.0f;
            if (type == Type.TIME)
            {
                // With disableTime 2 and 1.5 seconds elapsed, progress is 0.75. With disableTime
                // 0, any positive elapsed time gives infinity, which falls into the finishing
                // branch on the first frame.
                effectProgress = _activeTime / disableTime;
            }
            else if (type == Type.ANI)
            {
                AnimatorStateInfo state = targetAnimator.GetCurrentAnimatorStateInfo(0);
                // A zero-length or looping state leaves progress at 0, so the object never
                // finishes through this type.
                if (state.length == 0.0f ||
                    state.loop == true)
                {
                    // 에러
                }
                else
                {
                    effectProgress = state.normalizedTime;
                    // Treating 0.99 as finished lets the finishing branch run even when the last
                    // frame samples just below 1.0.
                    if (effectProgress >= 0.99f)
                    {
                        // Normalize rounding 하는 방법 => 0.99가 되는 시점이 1.0이 되는 시점이 되도록 강제로 바꿔줌
                        effectProgress = 1.0f;
                    }
                }
            }
            else if (type == Type.PARTICLE)
            {
                if (targetParticleSystem.isPlaying == false)
                {
                    Disable();
                }
            }
            else if (type == Type.SCREEN)
            {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
                // The screen rectangle is widened by padding pixels on every side. With padding
                // 100 on a 1920x1080 screen, it spans x from -100 to 2020 and y from -100 to 1180.
                if (new Rect(-padding, -padding, Screen.width + padding * 2.0f, Screen.height + padding * 2.0f).Contains(screenPos) == false)
                {
                    Disable();
                }
            }

            if (effectProgress > effectValue &&
                effectProgress < 1.0f)
            {
                // Remaps the span from effectValue to 1 onto 0 to 1. With effectValue 0.5 and
                // progress 0.75, this gives 0.5, halfway between the original and the target
                // values.
                float progress = (effectProgress - effectValue) / (1.0f - effectValue);

                if (enableScale == true)
                {
                    targetTransform.localScale = Vector3.Lerp(_originalTargetScale, scale, progress);
                }

                if (enableAlpha == true)
                {
                    targetSpriteRenderer.color = Color.Lerp(_originalTargetColor, new Color(_originalTargetColor.r, _originalTargetColor.g, _originalTargetColor.b, alpha), progress);
                }
            }
            else if (effectProgress >= 1.0f)
            {
                if (enableScale == true)
                {
                    targetTransform.localScale = scale;
                }

                if (enableAlpha == true)
                {
                    targetSpriteRenderer.color = new Color(_originalTargetColor.r, _originalTargetColor.g, _originalTargetColor.b, alpha);
                }

                Disable();
            }
        }


        /// <summary>
        /// Ground 충돌시 비활성화 처리를해준다. (구름 IDLE 상태에서)
        /// </summary>
        /// <param name="collision_"></param>
        protected virtual void OnCollisionEnter2D(Collision2D collision_)
        {
            if (type != Type.GROUND)
            {
                return;
            }

            string tagName = collision_.gameObject.tag;
            if (tagName == groundTagName)
            {
                Disable();
            }
        }


        private void Disable()
        {
            if (enableScale == true)
            {
                targetTransform.localScale = _originalTargetScale;
            }

            if (enableAlpha == true)
            {
                targetSpriteRenderer.color = _originalTargetColor;
            }

            transform.localScale = _originalScale;
            transform.rotation = _originalRotation;

            if (destroy == true)
            {
                Destroy(gameObject);
            }
            else
            {
                // Deactivating keeps the instance for reuse, and OnEnable then resets its timer
                // and target state.
                gameObject.SetActive(false);
            }
        }
    }
}
