using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;

namespace Evdanix
{
    /// <summary>
    /// 상황에 맞게 함수를 실행시켜주는 클래스, with UnityEventSystem
    /// </summary>
    public class ExecuteFunction : MonoBehaviour
    {
        /// <summary>
        /// 함수 실행 데이타
        /// </summary>
        [Serializable]
        public class ExecuteFuctionData
        {
            /// <summary>
            /// 실행 시킬 신호를 보낼 대상
            /// </summary>
            public GameObject gameObject;

            /// <summary>
            /// 실행 시킬 신호를 보낼 대상
            /// </summary>
            public Component component;

            /// <summary>
            /// 파라미터 전달 int
            /// </summary>
            public int intParameter;

            /// <summary>
            /// 파라미터 전달 float
            /// </summary>
            public float floatParameter;

            /// <summary>
            /// 파라미터 전달 bool
            /// </summary>
            public bool boolParameter;

            /// <summary>
            /// 파라미터 전달 string
            /// </summary>
            public string stringParameter = string.Empty;

            /// <summary>
            /// 실행시킬 함수명
            /// </summary>
            public string functionName = string.Empty;

            /// <summary>
            /// 파라미터 형식 이름...(ex : System.Int32, System.Boolean, System.String)
            /// </summary>
            public string parameterTypeName = string.Empty;
        }


        /// <summary>
        /// 처음 함수 실행 가능 여부
        /// </summary>
        public bool startActive = false;

        /// <summary>
        /// 실행 시킬 함수 리스트
        /// </summary>
        public List<ExecuteFuctionData> fuctionDataList = new List<ExecuteFuctionData>();

        /// <summary>
        /// 함수 실행 가능 상태여부
        /// </summary>
        public bool active { get; private set; }


        /// <summary>
        /// With startActive off, all Execute calls are refused until the end of the first frame.
        /// </summary>
        private void Start()
        {
            if (startActive == true)
            {
                active = true;
            }
            else
            {
                active = false;

                StartCoroutine(ActiveCoroutine());
            }
        }


        private IEnumerator ActiveCoroutine()
        {
            yield return new WaitForEndOfFrame();

            active = true;
        }

        /// <summary>
        /// 등록된 함수를 실행합니다.
        /// </summary>
        public void ExcuteAll()
        {
            if (active == false)
            {
                return;
            }

            // Entries run in list order.
            for (int i = 0; i < fuctionDataList.Count; ++i)
            {
                Execute(i);
            }
        }


        /// <summary>
        /// 원하는 함수만 실행시켜줍니다.
        /// </summary>
        /// <param name="index_"></param>
        public void Execute(int index_)
        {
            if (active == false)
            {
                return;
            }

            // Indexes past the end are ignored.
            if (index_ >= fuctionDataList.Count)
            {
                return;
            }

            ExecuteFuctionData fFunctionData = fuctionDataList[index_];

            System.Object targetObject = null;
            // When a component is set, it takes precedence over gameObject.
            if (fFunctionData.component == null)
            {
                targetObject = fFunctionData.gameObject;
            }
            else
            {
                targetObject = fFunctionData.component;
            }

            Type targetType = Type.GetType(fFunctionData.parameterTypeName);

            MethodInfo targetMethodInfo = null;
            // An empty type name means the method is looked up by name alone. GetMethod(string)
            // only searches public methods.
            if (fFunctionData.parameterTypeName == string.Empty)
            {
                targetMethodInfo = targetObject.GetType().GetMethod(fFunctionData.functionName);
                targetMethodInfo.Invoke(targetObject, null);
            }
            else
            {
                // Looks up a method that takes exactly one parameter of the named type. Only int,
                // float, bool and string are passed. Any other type skips the call.
                if (targetType == null)
                {
                    return;
                }
                targetMethodInfo = targetObject.GetType().GetMethod(fFunctionData.functionName, new Type[1] { targetType });
                if (targetType.Equals(typeof(int)))
                {
                    targetMethodInfo.Invoke(targetObject, new System.Object[1] { fFunctionData.intParameter });
                }
                else if (targetType.Equals(typeof(float)))
                {
                    targetMethodInfo.Invoke(targetObject, new System.Object[1] { fFunctionData.floatParameter });
                }
                else if (targetType.Equals(typeof(bool)))
                {
                    targetMethodInfo.Invoke(targetObject, new System.Object[1] { fFunctionData.boolParameter });
                }
                else if (targetType.Equals(typeof(string)))
                {
                    targetMethodInfo.Invoke(targetObject, new System.Object[1] { fFunctionData.stringParameter });
                }
                else
                {
                    return;
                }
            }

        }
    }
}
