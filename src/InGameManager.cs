/*
 * Runs one in-game session as a per-frame state machine. Update calls every Update_* handler, and
 * each handler returns at once unless `state` matches its own state. SetState resets `_step` and
 * `_stepTime`, so each state's steps run in order from zero. In WAIT the leader zombie is created.
 * In READY a row of blocks and one swat is spawned, the occupied lanes are moved and a drag is
 * awaited. On release the leader is launched and GAME spawns the rest of the zombies. GAME_END
 * advances the stage and returns to READY. Delayed coroutines share `_coroutineCount`, so a step
 * can wait until all pending spawns and moves have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

using CodeStage.AntiCheat.ObscuredTypes;
using Evdanix;

public class InGameManager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton instance, filled lazily by GetInstance on first access.
    /// </summary>
    static protected InGameManager _instance = null;
    public Transform bgRoot;
    public Transform objectRoot;
    public Transform effectRoot;
    public GuideLine guideLine;
    public LineRenderer mouseLine;
    public InGameBG inGameBg;
    public InGameSetting inGameSetting;
    [HideInInspector]
    public Vector3 zombieCreateLocalPos = new Vector3(240, 20, 0);
    [HideInInspector]
    public Vector3 nextZombieCreateLocalPos = Vector3.zero;
    public State state { get; private set; }
    public ObscuredInt stage { get; private set; }
    public int getGold { get; private set; }
    public int createZombieCount { get; private set; }
    /// <summary>
    /// Zombies still to launch this turn: set to createZombieCount in READY and counted down once
    /// per launch.
    /// </summary>
    public int remainCreateZombieCount { get; private set; }
    /// <summary>
    /// Becomes true at the first launch. The previous-stage restart is offered only while this is
    /// true and alreadyUsedRestartPrevStageFlag is false.
    /// </summary>
    public bool enableRestartPrevStage { get; private set; }
    /// <summary>
    /// Set by RestartPrevStage, so the restart can be used at most once while this manager lives.
    /// </summary>
    public bool alreadyUsedRestartPrevStageFlag { get; private set; }
    public PackageTable.PackageData packageData { get; private set; }
    /// <summary>
    /// Snapshot of the board taken at each launch, used by the previous-stage restart.
    /// </summary>
    public PrevStageInfo prevStageInfo = new PrevStageInfo();
    /// <summary>
    /// Seconds since the last zombie was spawned during GAME.
    /// </summary>
    float _currentZombieCreateTime = 0;
    /// <summary>
    /// Seconds since the leader was launched, checked against stageEndTime to force a stage end.
    /// </summary>
    float _currentStageEndTime = 0;
    /// <summary>
    /// Counts normal blocks since the last id-500 block. With goldBlockCreateCursor 10, ten normal
    /// blocks are made, then one id-500 block, and the count restarts.
    /// </summary>
    int _currentGoldBlockCreateCursor = 0;
    /// <summary>
    /// Number of delayed create or move coroutines still pending. Each coroutine increments it
    /// before waiting and decrements it after acting, so zero means nothing is pending.
    /// </summary>
    int _coroutineCount = 0;
    bool _bestScoreFlag = false;
    /// <summary>
    /// Sub-step within the current state. Both it and _stepTime are reset by SetStep.
    /// </summary>
    int _step = 0;
    float _stepTime = 0;
    /// <summary>
    /// Stage offered by the stage-jump dialog, chosen in Update_Wait from the best stage.
    /// </summary>
    int _jumpStage = 1;
    public static InGameManager I { get { return GetInstance(); } }
    /// <summary>
    /// Searches the scene only while no instance is cached. The result stays null if no
    /// InGameManager exists.
    /// </summary>
    protected static InGameManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<InGameManager>();
        }
        return _instance;
    }
    void Awake()
    {

    }
    void Start()
    {
        packageData = TableManager.packageTable.list.dic[UserInfoManager.packageId];
        // Session starts at stage 1 with one zombie per turn.
        SetStage(1);
        SetCreateZombieCount(1);
        SetGetGold(0);
        SetBG(packageData);
        SetRemainZombieCount(0);
        enableRestartPrevStage = false;
        alreadyUsedRestartPrevStageFlag = false;
        // SetState comes last so that WAIT begins at step 0 with a zeroed step timer.
        SetState(State.WAIT);
        InGameUIManager.I.fadeWindow.Fade(UIFadeWindow.FadeType.FADE_IN);

        UserInfoManager.Analytics_GamePlay();
        GameSoundManager.I.PlayBGM("BGM", "BGM_InGame");
    }
    void OnEnable()
    {
        AdManager.I.CheckAd();
    }
    void Update()
    {
        // Advanced before the handlers run, so the handlers compare against the time that includes
        // this frame.
        _stepTime += Time.deltaTime;

        // Handlers run in this order. A state change made by an earlier handler lets a later one
        // act in the same frame. For example, WAIT switching to READY lets Update_Ready run its
        // step 0 immediately.
        Update_Wait();
        Update_Ready();
        Update_Game();
        Update_GameEnd();
        Update_GameOver();
        Update_JumpStage();
        Update_RestartPrevStage();
    }
    void Update_Wait()
    {
        if (state != State.WAIT) return;
        switch (_step)
        {
            case 0:
                // Half-second pause before the leader zombie appears.
                if (_stepTime >= 0.5f)
                {
                    CreateLeaderZombie();
                    // 튜토리얼 팝업 표시
                    if (UserInfoManager.showTutorialFlag == 0)
                    {
                        InGameUIManager.I.tutorialDialog.Enable(true);
                    }
                    else if (UserInfoManager.bestStage >= 100)
                    {
                        // Thresholds map the best stage to a jump target. For example, a best
                        // stage of 180 fails the 250 and 200 checks and passes 150, so the jump
                        // target is 100.
                        if (UserInfoManager.bestStage >= 250)
                            _jumpStage = 200;
                        else if (UserInfoManager.bestStage >= 200)
                            _jumpStage = 150;
                        else if (UserInfoManager.bestStage >= 150)
                            _jumpStage = 100;
                        else if (UserInfoManager.bestStage >= 100)
                            _jumpStage = 50;
                        else
                            _jumpStage = 1;
                        InGameUIManager.I.stageJumpDialog.Enable(true, _jumpStage);
                    }
                    SetStep(1);
                }
                break;

            case 1:
                // Leaves WAIT only once neither dialog is open.
                if (InGameUIManager.I.tutorialDialog.isEnable == false && InGameUIManager.I.stageJumpDialog.isEnable == false)
                {
                    SetState(State.READY);
                }
                break;
        }
    }
    void Update_Ready()
    {
        if (state != State.READY) return;
        switch (_step)
        {
            case 0:
                // Cleared at the start of each turn, because Update_Game_CheckGameEnd reads this
                // list.
                ZombieBase.notCollisionedZombieList.Clear();
                // Each turn starts with the full zombie count.
                SetRemainZombieCount(createZombieCount);
                Update_Ready_CreateBlock();
                SetStep(1);
                break;

            case 1:
                // Waits until every delayed spawn has run and all blocks and swats report waiting,
                // before the lanes are moved.
                if (_coroutineCount == 0 && BlockBase.IsWaitAll() && SwatBase.IsWaitAll())
                {
                    Update_Ready_MoveBlock();
                    SetStep(2);
                }
                break;

            case 2:
                if (_coroutineCount == 0 && BlockBase.IsWaitAll() && SwatBase.IsWaitAll())
                {
                    // Checked only after the move, so a block that has just been pushed down low
                    // enough ends the game.
                    if (CheckGameOver())
                    {
                        SetState(State.GAME_OVER);
                    }
                    else
                    {
                        SwatBase.EnablePointEffects();
                        // The restart button appears only after a launch has happened and while
                        // the restart is still unused.
                        InGameUIManager.I.gameWindow.SetEnableRestartButton(enableRestartPrevStage && !alreadyUsedRestartPrevStageFlag);
                        SetStep(3);
                    }
                }
                break;

            case 3:
                // Step 3 stays here until a release launches the leader and switches to GAME.
                Update_Ready_ProcessTouch();
                break;
        }
    }
    void Update_Ready_CreateBlock()
    {
        // Block id cycles with the stage. For stage 6 it is (6 % 4 + 1) * 100 = 300, so the ids
        // run through 100, 200, 300 and 400.
        int _score = (stage % 4 + 1) * 100;
        int _blockCount = 1;

        StageTable.StageData _stageData;
        // Stages beyond the table reuse its last row.
        if (TableManager.stageTable.list.dic.ContainsKey(stage))
            _stageData = TableManager.stageTable.list.dic[stage];
        else
            _stageData = TableManager.stageTable.list.list[TableManager.stageTable.list.list.Count - 1];
        // Weighted pick: the probability entries act as percent weights. With weights {50, 30, 20}
        // and a roll of 65, the running sums are 50 and then 80, so i is 1 and _blockCount becomes
        // 3. If the roll is not below any running sum, _blockCount stays 1.
        int _probability = Random.Range(0, 100);
        int _probabilityValue = 0;
        for (int i = 0; i < _stageData.probability.Length; i++)
        {
            _probabilityValue += _stageData.probability[i];
            if (_probability < _probabilityValue)
            {
                _blockCount += i + 1;
                break;
            }
        }
        // Lanes 0 to 5. Each object removes its lane from this list, so no two objects of one row
        // share a lane.
        List<int> _lineIndex = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            _lineIndex.Add(i);
        }
        for (int i = 0; i < _blockCount; i++)
        {
            int _index = Random.Range(0, _lineIndex.Count);
            // The last object of the row is always a swat, so a row has _blockCount - 1 blocks and
            // one swat.
            if (i == _blockCount - 1)
            {
                // Spawns are staggered in time: 0.2 s per index for the swat and 0.15 s per index
                // for blocks.
                StartCoroutine(CreateSwat(_lineIndex[_index], i * 0.2f));
            }
            else
            {
                if (_currentGoldBlockCreateCursor >= inGameSetting.goldBlockCreateCursor)
                {
                    StartCoroutine(CreateBlock(500, _lineIndex[_index], i * 0.15f));
                    _currentGoldBlockCreateCursor = 0;
                }
                else
                {
                    StartCoroutine(CreateBlock(_score, _lineIndex[_index], i * 0.15f));
                    _currentGoldBlockCreateCursor++;
                }
            }
            _lineIndex.RemoveAt(_index);
        }
    }
    /// <summary>
    /// Delayed wrapper around CreateBlock. _coroutineCount lets READY wait for it.
    /// </summary>
    IEnumerator CreateBlock(int id_, int line_index, float delay_time)
    {
        _coroutineCount++;
        yield return new WaitForSeconds(delay_time);
        CreateBlock(id_, line_index);
        _coroutineCount--;
    }
    /// <summary>
    /// Delayed wrapper around CreateSwat, counted in _coroutineCount the same way.
    /// </summary>
    IEnumerator CreateSwat(int line_index, float delay_time)
    {
        _coroutineCount++;
        yield return new WaitForSeconds(delay_time);
        CreateSwat(line_index);
        _coroutineCount--;
    }
    /// <summary>
    /// Collects each lane holding a block or a waiting swat, then moves those lanes one at a time
    /// in random order, 0.1 s apart.
    /// </summary>
    void Update_Ready_MoveBlock()
    {
        List<int> _lineIndex = new List<int>();

        for (int i = 0; i < 6; i++)
        {
            for (int b = 0; b < BlockBase.blockList.Count; b++)
            {
                BlockBase _block = BlockBase.blockList[b];
                if (_block.lineIndex == i)
                {
                    _lineIndex.Add(i);
                    break;
                }
            }
            if (_lineIndex.Contains(i) == false)
            {
                for (int s = 0; s < SwatBase.swatList.Count; s++)
                {
                    SwatBase _swat = SwatBase.swatList[s];
                    if (_swat.state == SwatBase.State.WAIT && _swat.lineIndex == i)
                    {
                        _lineIndex.Add(i);
                        break;
                    }
                }
            }
        }

        int count = 0;
        while (_lineIndex.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound.
            int _index = Random.Range(0, _lineIndex.Count - 1);
            StartCoroutine(MoveBlock(_lineIndex[_index], count * 0.1f));
            _lineIndex.RemoveAt(_index);
            count++;
        }
    }
    /// <summary>
    /// After the delay, moves every block in the lane and every swat in the lane that is still
    /// waiting, then plays the move sound.
    /// </summary>
    IEnumerator MoveBlock(int line_index, float delay_time)
    {
        _coroutineCount++;
        yield return new WaitForSeconds(delay_time);
        for (int i = 0; i < BlockBase.blockList.Count; i++)
        {
            BlockBase _block = BlockBase.blockList[i];
            if (_block.lineIndex == line_index)
            {
                _block.Move();
            }
        }
        for (int i = 0; i < SwatBase.swatList.Count; i++)
        {
            SwatBase _swat = SwatBase.swatList[i];
            if (_swat.state == SwatBase.State.WAIT && _swat.lineIndex == line_index)
            {
                _swat.Move();
            }
        }
        GameSoundManager.I.PlaySound("FX", "FX_BlockMove");
        _coroutineCount--;
    }
    /// <summary>
    /// Finger that owns the current drag, or -1 if there is none.
    /// </summary>
    int _touchId = -1;
    /// <summary>
    /// Drag start in world space. Vector2.zero marks a start outside the allowed band, which
    /// ignores the rest of that drag.
    /// </summary>
    Vector2 _mouseStartPos = Vector2.zero;
    void Update_Ready_ProcessTouch()
    {
        // Touch is ignored while any UI object is counted as enabled.
        if (UIObjectBase.enableUIObjectCount > 0) return;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch _touch = Input.touches[i];
            switch (_touch.phase)
            {
                case TouchPhase.Began:
                    // Only the first finger down is tracked. Other fingers are ignored until it
                    // lifts.
                    if (_touchId == -1)
                    {
                        _touchId = _touch.fingerId;
                        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // Drags are accepted only when they start between minTouchYPos and
                        // maxTouchYPos.
                        if (mousePos.y > inGameSetting.minTouchYPos && mousePos.y < inGameSetting.maxTouchYPos)
                        {
                            _mouseStartPos = mousePos;
                        }
                        else
                        {
                            _mouseStartPos = Vector2.zero;
                        }
                    }
                    break;

                case TouchPhase.Moved:
                    // The guide line appears only after the drag exceeds 50 world units. After
                    // that, every move re-aims it. The mouse line has three points: the start, the
                    // midpoint and the current position.
                    if (_touch.fingerId == _touchId && _mouseStartPos != Vector2.zero)
                    {
                        Vector2 _mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        Vector2 _dir = _mousePos - _mouseStartPos;
                        if (guideLine.enable)
                        {
                            guideLine.SetDir(_dir);
                            mouseLine.SetPosition(1, _mouseStartPos + (_dir * 0.5f));
                            mouseLine.SetPosition(2, _mousePos);
                        }
                        else if (Vector2.Distance(Vector2.zero, _dir) > 50)
                        {
                            // The guide line starts at the zombie spawn point, not at the finger.
                            Vector3 _pos = objectRoot.position + zombieCreateLocalPos;
                            guideLine.Enable(true, _pos, _dir);
                            mouseLine.gameObject.SetActive(true);
                            mouseLine.SetPosition(0, _mouseStartPos);
                            mouseLine.SetPosition(1, _mouseStartPos + (_dir * 0.5f));
                            mouseLine.SetPosition(2, _mousePos);
                        }
                    }
                    break;

                // Releasing resets the tracked finger either way. A launch happens only if the
                // guide line was shown, so a short drag launches nothing.
                case TouchPhase.Ended:
                    if (_touch.fingerId == _touchId)
                    {
                        _touchId = -1;
                        _mouseStartPos = Vector2.zero;
                        if (guideLine.enable)
                        {
                            Vector2 _dir = guideLine.direction * inGameSetting.zombieMoveForce;
                            // Index 0 is treated as the leader. It is launched with the guide
                            // direction scaled by zombieMoveForce.
                            ZombieBase.zombieList[0].Move(_dir);
                            InitCurrentZombieCreateTime();
                            InitCurrentStageEndTime();
                            // The launch counts as one zombie, and the counter punch lasts one
                            // spawn interval.
                            SetRemainZombieCount(remainCreateZombieCount - 1, inGameSetting.zombieCreateTime);
                            guideLine.Enable(false, Vector3.zero, Vector2.zero);
                            mouseLine.gameObject.SetActive(false);
                            InGameUIManager.I.gameWindow.SetEnableRestartButton(false);
                            InGameUIManager.I.gameWindow.SetEnableDoubleButton(true);
                            // The board is captured before the stage changes, so a later restart
                            // rebuilds this exact layout.
                            prevStageInfo.UpdatePrevStageInfo();
                            enableRestartPrevStage = true;
                            SetState(State.GAME);
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Step 0 spawns zombies until none remain. Step 1 waits until only the leader is left,
    /// waiting, and all swats are idle. The forced-end check runs every GAME frame, whatever the
    /// step.
    /// </summary>
    void Update_Game()
    {
        if (state != State.GAME) return;
        switch (_step)
        {
            case 0:
                Update_Game_CreateZombie();
                if (remainCreateZombieCount <= 0)
                {
                    SetStep(1);
                }
                break;

            case 1:
                if (ZombieBase.zombieList.Count == 1 && ZombieBase.zombieList[0].state == ZombieBase.State.WAIT && SwatBase.IsWaitAll())
                {
                    InGameUIManager.I.gameWindow.SetEnableDoubleButton(false);
                    SetState(State.GAME_END);
                }
                break;
        }
        Update_Game_CheckGameEnd();
    }
    /// <summary>
    /// Spawns one zombie every zombieCreateTime along the same guide direction. With the default
    /// 0.08 s and 10 zombies, the leader plus 9 more take about 9 × 0.08 = 0.72 s. Resetting the
    /// timer to 0 drops any overshoot.
    /// </summary>
    void Update_Game_CreateZombie()
    {
        _currentZombieCreateTime += Time.deltaTime;
        if (_currentZombieCreateTime >= inGameSetting.zombieCreateTime)
        {
            CreateZombie();
            Vector2 _dir = guideLine.direction * inGameSetting.zombieMoveForce;
            ZombieBase.zombieList[ZombieBase.zombieList.Count - 1].Move(_dir);
            SetRemainZombieCount(remainCreateZombieCount - 1, inGameSetting.zombieCreateTime);
            _currentZombieCreateTime = 0;
        }
    }
    /// <summary>
    /// Forces the stage to end once stageEndTime has passed since the launch, the leader is
    /// waiting, some zombies never collided and all swats are idle.
    /// </summary>
    void Update_Game_CheckGameEnd()
    {
        _currentStageEndTime += Time.deltaTime;
        if (_currentStageEndTime >= inGameSetting.stageEndTime &&
            ZombieBase.zombieList[0].state == ZombieBase.State.WAIT &&
            ZombieBase.notCollisionedZombieList.Count > 0 &&
            SwatBase.IsWaitAll())
        {
            SetRemainZombieCount(0);
            // Starts at 1, so the leader survives while the other zombies are removed.
            for (int i = 1; i < ZombieBase.zombieList.Count; i++)
            {
                ZombieBase _zombie = ZombieBase.zombieList[i];
                _zombie.Remove();
            }
            InGameUIManager.I.gameWindow.SetEnableDoubleButton(false);
            SetState(State.GAME_END);
        }
    }
    void Update_GameEnd()
    {
        if (state != State.GAME_END) return;
        switch (_step)
        {
            case 0:
                if (_stepTime >= 0.5f)
                {
                    // After the 0.5 s pause, the next turn spawns from the stored next position.
                    zombieCreateLocalPos = nextZombieCreateLocalPos;
                    nextZombieCreateLocalPos = Vector3.zero;
                    SetStage(stage + 1);
                    // Reported after the increment, so the new stage number is sent.
                    UserInfoManager.ReportAchievement_Score(stage);
                    SetState(State.READY);
                }
                break;
        }
    }
    void Update_GameOver()
    {
        if (state != State.GAME_OVER) return;
        switch (_step)
        {
            case 0:
                // Step 0 runs once: the camera shakes for 0.5 s and the BGM stops.
                Camera.main.transform.DOShakePosition(0.5f, 5, 10, 90, false, true);
                GameSoundManager.I.StopBGM();
                GameSoundManager.I.PlaySound("FX", "FX_GameOver");
                SetStep(1);
                break;

            case 1:
                // After one second, the restart dialog is offered only if a launch happened and
                // the restart is unused.
                if (_stepTime >= 1)
                {
                    if (enableRestartPrevStage && !alreadyUsedRestartPrevStageFlag)
                    {
                        InGameUIManager.I.stageRestartDialog.Enable(true);
                    }
                    SetStep(2);
                }
                break;

            case 2:
                // Also passes on the first check if the dialog was never opened. It saves the best
                // stage, reports the result and shows the game over window. Step 3 then stays
                // idle.
                if (InGameUIManager.I.stageRestartDialog.isEnable == false)
                {
                    if (stage > UserInfoManager.bestStage)
                    {
                        UserInfoManager.bestStage = stage;
                        _bestScoreFlag = true;
                    }
                    UserInfoManager.SaveUserInfo();
                    UserInfoManager.Analytics_GameOver(stage, getGold);
                    UserInfoManager.ReportLeaderBoard();
                    InGameUIManager.I.gameOverWindow.Enable(true, _bestScoreFlag);
                    SetStep(3);
                }
                break;
        }
    }
    void Update_JumpStage()
    {
        if (state != State.JUMP_STAGE) return;
        switch (_step)
        {
            case 0:
                // The fade callbacks do the stage change. Step 99 parks the state, so the fade is
                // started only once.
                InGameUIManager.I.fadeWindow.Fade(UIFadeWindow.FadeType.FADE_OUT, () =>
                {
                    SetStage(_jumpStage);
                    SetCreateZombieCount(_jumpStage);
                    // Uses the new count directly, because READY step 0 would also set it from
                    // createZombieCount.
                    SetRemainZombieCount(createZombieCount);
                    InGameUIManager.I.fadeWindow.Fade(UIFadeWindow.FadeType.FADE_IN, () =>
                    {
                        SetState(State.READY);
                    });
                });
                SetStep(99);
                break;
        }
    }
    void Update_RestartPrevStage()
    {
        if (state != State.RESTART_PREV_STAGE) return;
        switch (_step)
        {
            case 0:
                // Fades out, clears the board, steps back one stage and restores the snapshot's
                // zombie count and spawn point, then fades in and continues at step 1. Step 99
                // keeps the fade from being restarted each frame.
                InGameUIManager.I.fadeWindow.Fade(UIFadeWindow.FadeType.FADE_OUT, () =>
                {
                    // These loops end only if deactivating an object removes it from its list.
                    while (BlockBase.blockList.Count > 0)
                    {
                        BlockBase.blockList[0].gameObject.SetActive(false);
                    }
                    while (SwatBase.swatList.Count > 0)
                    {
                        SwatBase.swatList[0].gameObject.SetActive(false);
                    }
                    SetStage(stage - 1);
                    SetCreateZombieCount(prevStageInfo.createZombieCount);
                    SetRemainZombieCount(createZombieCount);
                    zombieCreateLocalPos = prevStageInfo.zombieCreateLocalPos;
                    // Index 0 is treated as the leader and moved back to the restored spawn point.
                    ZombieBase.zombieList[0].transform.localPosition = zombieCreateLocalPos;
                    InGameUIManager.I.fadeWindow.Fade(UIFadeWindow.FadeType.FADE_IN, () =>
                    {
                        GameSoundManager.I.PlayBGM();
                        SetStep(1);
                    });
                });
                SetStep(99);
                break;

            case 1:
                // Short pause after the fade-in before the snapshot objects are recreated.
                if (_stepTime >= 0.2f)
                {
                    Update_RestartPrevStage_CreateObjects();
                    SetStep(2);
                }
                break;

            case 2:
                if (_coroutineCount == 0 && BlockBase.IsWaitAll() && SwatBase.IsWaitAll())
                {
                    SwatBase.EnablePointEffects();
                    // SetState sets step 0 and SetStep(3) then overrides it. READY therefore skips
                    // spawning and moving and goes straight to waiting for a drag on the restored
                    // board.
                    SetState(State.READY);
                    SetStep(3);
                }
                break;
        }
    }
    /// <summary>
    /// Recreates the snapshot objects in stored order, 0.15 s apart.
    /// </summary>
    void Update_RestartPrevStage_CreateObjects()
    {
        for (int i = 0; i < prevStageInfo.objectInfoList.Count; i++)
        {
            PrevStageInfo.ObjectInfo _objectInfo = prevStageInfo.objectInfoList[i];
            StartCoroutine(CreateObjects(_objectInfo, i * 0.15f));
        }
    }
    /// <summary>
    /// Blocks get back their saved id, hp and world position. Swats use only their lane and
    /// position.
    /// </summary>
    IEnumerator CreateObjects(PrevStageInfo.ObjectInfo object_info, float delay_time)
    {
        _coroutineCount++;
        yield return new WaitForSeconds(delay_time);
        if (object_info.type == PrevStageInfo.ObjectInfo.Type.BLOCK)
        {
            CreateBlock(object_info.id, object_info.lineIndex, object_info.hp, object_info.position);
        }
        else
        {
            CreateSwat(object_info.lineIndex, object_info.position);
        }
        _coroutineCount--;
    }
    /// <summary>
    /// Game over when any block's local y is at or below 30. New rows spawn at y 510.
    /// </summary>
    bool CheckGameOver()
    {
        for (int i = 0; i < BlockBase.blockList.Count; i++)
        {
            BlockBase _block = BlockBase.blockList[i];
            if (_block.transform.localPosition.y <= 30)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only switches state. Update_JumpStage does the actual work on the following frames.
    /// </summary>
    public void JumpStage()
    {
        SetState(State.JUMP_STAGE);
        UserInfoManager.Analytics_JumpStage();
    }
    public void RestartPrevStage()
    {
        SetState(State.RESTART_PREV_STAGE);
        // Marks the restart as used, so neither the button nor the dialog offers it again.
        alreadyUsedRestartPrevStageFlag = true;
        InGameUIManager.I.gameWindow.SetEnableRestartButton(false);
        UserInfoManager.Analytics_RestartStage();
    }
    public void RestartGame()
    {
        // Time.timeScale is global and survives a scene load, so it is set back to 1 before
        // reloading.
        InGameUIManager.I.fadeWindow.Fade(UIFadeWindow.FadeType.FADE_OUT, () =>
        {
            Time.timeScale = 1;
            SceneManager.LoadScene("InGame");
        });
    }
    public void ExitGame()
    {
        InGameUIManager.I.fadeWindow.Fade(UIFadeWindow.FadeType.FADE_OUT, () =>
        {
            Time.timeScale = 1;
            SceneManager.LoadScene("Title");
        });
    }
    public void InitCurrentZombieCreateTime()
    {
        _currentZombieCreateTime = 0;
    }
    public void InitCurrentStageEndTime()
    {
        _currentStageEndTime = 0;
    }
    /// <summary>
    /// Loads the three field sprites by the package's names, then instantiates each background
    /// prefab under bgRoot unless its name is "none".
    /// </summary>
    void SetBG(PackageTable.PackageData package_data)
    {
        // 패키지 배경 이미지 변경
        inGameBg.field1.sprite = ResourceManager.I.LoadObject<Sprite>(string.Format("Textures/BG/{0}", package_data.field1Name));
        inGameBg.field2.sprite = ResourceManager.I.LoadObject<Sprite>(string.Format("Textures/BG/{0}", package_data.field2Name));
        inGameBg.field3.sprite = ResourceManager.I.LoadObject<Sprite>(string.Format("Textures/BG/{0}", package_data.field3Name));
        // 배경별 오브젝트 생성
        if (package_data.object1Name.Equals("none") == false)
        {
            GameObject _object = Instantiate(Resources.Load<GameObject>(string.Format("Prefabs/BG/{0}", package_data.object1Name)), bgRoot);
            _object.transform.localPosition = packageData.object1Position;
        }
        if (package_data.object2Name.Equals("none") == false)
        {
            GameObject _object = Instantiate(Resources.Load<GameObject>(string.Format("Prefabs/BG/{0}", package_data.object2Name)), bgRoot);
            _object.transform.localPosition = packageData.object2Position;
        }
        if (package_data.object3Name.Equals("none") == false)
        {
            GameObject _object = Instantiate(Resources.Load<GameObject>(string.Format("Prefabs/BG/{0}", package_data.object3Name)), bgRoot);
            _object.transform.localPosition = packageData.object3Position;
        }
    }
    void SetStage(int stage_)
    {
        stage = stage_;
        InGameUIManager.I.gameWindow.stageUINumberText.SetNumber(stage);
    }
    public void SetGetGold(int gold_)
    {
        getGold = gold_;
    }
    public void SetCreateZombieCount(int count_)
    {
        createZombieCount = count_;
    }
    /// <summary>
    /// Always updates the on-screen counter. The punch scale plays only for a positive duration and
    /// while no tween is running, so rapid spawns don't stack punches.
    /// </summary>
    public void SetRemainZombieCount(int count_, float punch_effect_duration = 0)
    {
        remainCreateZombieCount = count_;
        InGameUIManager.I.gameWindow.zombieCountUINumberText.SetNumber(remainCreateZombieCount);
        if (DOTween.IsTweening(InGameUIManager.I.gameWindow.zombieCountUINumberText.transform) == false && punch_effect_duration > 0)
        {
            InGameUIManager.I.gameWindow.zombieCountUINumberText.transform.DOPunchScale(new Vector3(0.2f, 0.2f), punch_effect_duration, 10, 1);
        }
    }
    /// <summary>
    /// The leader is built from packageData.leaderId with the second Init argument set to true.
    /// Ordinary zombies use zombieId with false.
    /// </summary>
    void CreateLeaderZombie()
    {
        GameObject _zombie_object = GameObjectManager.I.CreateGameObject("Object", "Zombie");
        _zombie_object.transform.SetParent(objectRoot);
        _zombie_object.transform.localPosition = zombieCreateLocalPos;
        _zombie_object.GetComponent<ZombieBase>().Init(packageData.leaderId, true);
    }
    void CreateZombie()
    {
        GameObject _zombie_object = GameObjectManager.I.CreateGameObject("Object", "Zombie");
        _zombie_object.transform.SetParent(objectRoot);
        _zombie_object.transform.localPosition = zombieCreateLocalPos;
        _zombie_object.GetComponent<ZombieBase>().Init(packageData.zombieId, false);
    }
    /// <summary>
    /// Lane x position is 40 + lane × 80, so lane 0 sits at 40 and lane 5 at 440, all at y 510.
    /// Init receives the current stage.
    /// </summary>
    void CreateBlock(int id_, int line_index)
    {
        GameObject _block_object = GameObjectManager.I.CreateGameObject("Object", "Block");
        _block_object.transform.SetParent(objectRoot);
        _block_object.transform.localPosition = new Vector3(40 + line_index * 80, 510, 0);
        _block_object.GetComponent<BlockBase>().Init(id_, stage, line_index);
    }
    /// <summary>
    /// Restore overload: it places the block at a saved world position and passes the saved hp
    /// instead of the stage.
    /// </summary>
    void CreateBlock(int id_, int line_index, int hp_, Vector3 pos_)
    {
        GameObject _block_object = GameObjectManager.I.CreateGameObject("Object", "Block");
        _block_object.transform.SetParent(objectRoot);
        _block_object.transform.position = pos_;
        _block_object.GetComponent<BlockBase>().Init(id_, hp_, line_index);
    }
    void CreateSwat(int line_index)
    {
        GameObject _swat_object = GameObjectManager.I.CreateGameObject("Object", "Swat");
        _swat_object.transform.SetParent(objectRoot);
        _swat_object.transform.localPosition = new Vector3(40 + line_index * 80, 510, 0);
        _swat_object.GetComponent<SwatBase>().Init(line_index);
    }
    /// <summary>
    /// Restore overload for swats at a saved world position.
    /// </summary>
    void CreateSwat(int line_index, Vector3 pos_)
    {
        GameObject _swat_object = GameObjectManager.I.CreateGameObject("Object", "Swat");
        _swat_object.transform.SetParent(objectRoot);
        _swat_object.transform.position = pos_;
        _swat_object.GetComponent<SwatBase>().Init(line_index);
    }
    public enum State
    {
        WAIT,
        READY,
        GAME,
        GAME_END,
        GAME_OVER,
        JUMP_STAGE,
        RESTART_PREV_STAGE
    }
    /// <summary>
    /// Every state change resets the step and the step timer.
    /// </summary>
    public void SetState(State state_)
    {
        state = state_;
        SetStep(0);
    }
    private void SetStep(int step_)
    {
        _step = step_;
        _stepTime = 0;
    }
    /// <summary>
    /// Snapshot of the board and turn settings, rebuilt by UpdatePrevStageInfo at each launch.
    /// </summary>
    public class PrevStageInfo
    {
        public class ObjectInfo
        {
            public enum Type
            {
                BLOCK,
                SWAT
            }
            public Type type;
            public int id;
            public int hp;
            public int lineIndex;
            public Vector3 position;
        }
        public int createZombieCount = 1;
        /// <summary>
        /// Value used if a restart happens before any snapshot was taken.
        /// </summary>
        public Vector3 zombieCreateLocalPos = Vector3.one;
        public List<ObjectInfo> objectInfoList = new List<ObjectInfo>();

        /// <summary>
        /// Reads the current values from InGameManager.I and replaces the whole object list.
        /// </summary>
        public void UpdatePrevStageInfo()
        {
            createZombieCount = InGameManager.I.createZombieCount;
            zombieCreateLocalPos = InGameManager.I.zombieCreateLocalPos;
            objectInfoList.Clear();
            for (int i = 0; i < BlockBase.blockList.Count; i++)
            {
                BlockBase _block = BlockBase.blockList[i];
                ObjectInfo _objectInfo = new ObjectInfo();
                _objectInfo.type = ObjectInfo.Type.BLOCK;
                _objectInfo.id = _block.id;
                _objectInfo.hp = _block.hp;
                _objectInfo.lineIndex = _block.lineIndex;
                _objectInfo.position = _block.transform.position;
                objectInfoList.Add(_objectInfo);
            }
            for (int i = 0; i < SwatBase.swatList.Count; i++)
            {
                SwatBase _swat = SwatBase.swatList[i];
                ObjectInfo _objectInfo = new ObjectInfo();
                _objectInfo.type = ObjectInfo.Type.SWAT;
                // Fixed values, because swat restoration reads only the lane and position.
                _objectInfo.id = 1;
                _objectInfo.hp = 1;
                _objectInfo.lineIndex = _swat.lineIndex;
                _objectInfo.position = _swat.transform.position;
                objectInfoList.Add(_objectInfo);
            }
        }
    }
    [System.Serializable]
    public class InGameBG
    {
        public SpriteRenderer field1;
        public SpriteRenderer field2;
        public SpriteRenderer field3;
    }
    /// <summary>
    /// Inspector-tunable values. Distances are in world units and times in seconds.
    /// </summary>
    [System.Serializable]
    public class InGameSetting
    {
        public float minTouchYPos = 210;
        public float maxTouchYPos = 760;
        public float zombieCreateTime = 0.08f;
        public float zombieArrowLimitAngle = 80;
        public float zombieMoveForce = 700;
        public float stageEndTime = 4;
        /// <summary>
        /// Number of normal blocks created between two id-500 blocks.
        /// </summary>
        public int goldBlockCreateCursor = 10;
    }
}
