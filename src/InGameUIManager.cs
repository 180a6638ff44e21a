/*
 * Keeps scene references to the in-game windows and dialogs. It exposes them through a lazily
 * cached singleton I, which InGameManager uses to drive fades, dialogs and counters.
 */
using UnityEngine;

public class InGameUIManager : MonoBehaviour
{
    static protected InGameUIManager _instance = null;
    public Transform effectRoot;
    public UIGameWindow gameWindow;
    public UICharacterWindow characterWindow;
    public UIGameOverWindow gameOverWindow;
    public UIStageJumpDialog stageJumpDialog;
    public UIStageRestartDialog stageRestartDialog;
    public UIGamePauseDialog gamePauseDialog;
    public UITutorialDialog tutorialDialog;
    public UIFadeWindow fadeWindow;
    public static InGameUIManager I { get { return GetInstance(); } }
    protected static InGameUIManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<InGameUIManager>();
        }
        return _instance;
    }
}
