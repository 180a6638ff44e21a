using UnityEngine;

/// <summary>
/// ESC 키 입력시마다 실행되야할기능을 넣은 스크립트
/// </summary>
public class EscapeKeyProcess : MonoBehaviour
{
    /// <summary>
    /// Static, 모든 EscapeKeyProcess가 이 값에다가 셋팅함.
    /// </summary>
    protected static GameObject _targetGameObject = null;

    /// <summary>
    /// Static, 현재 ESC 키가 눌려서 설정할 타겟을 임시로 든 변수
    /// </summary>
    protected static GameObject _gameObject = null;



    /// <summary>
    /// ESC 실행을 Enable/Disable 할항목
    /// </summary>
    public bool enableEscapeKey = true;


    /// Update is called once per frame
    protected virtual void Update()
    {
        // The handler fires one frame after the press. Update records the press, LateUpdate
        // promotes it, and the next Update runs it. If several instances see the press, the last
        // Update wins.
        if (_targetGameObject == gameObject)
        {
            OnEscapeKeyClick();
            _targetGameObject = null;
        }

        if (enableEscapeKey == true)
        {
            if (Input.GetKeyDown(KeyCode.Escape) == true)
            {
                _gameObject = gameObject;
            }
        }
    }


    /// <summary>
    /// Static 처리를 위하여 LateUpdate에서 타겟 설정
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (_gameObject == null)
        {
            return;
        }

        // Promoting in LateUpdate means every Update of the press frame has finished before the
        // target is chosen.
        _targetGameObject = _gameObject;
        _gameObject = null;
    }


    /// <summary>
    /// 실행되야 할 메쏘드
    /// </summary>
    protected virtual void OnEscapeKeyClick()
    {

    }
}
