/*
 * Slides a RectTransform between StartPos and EndPos with iTween.ValueTo, applying each
 * interpolated value through OnAnimUpdate and raising TweenInCompleted or TweenOutCompleted when a
 * slide finishes. One hashtable is reused for every tween: Init fills the fixed keys, and MoveUp
 * or MoveDown overwrite the ease, time, endpoints and completion callback before each start.
 * _state makes repeated calls in the same direction do nothing.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RectTransform))]
public class PositionTweener : MonoBehaviour {
    #region Public Inspector Properties
    public float TweenInDuration = 0.35f;
    public float TweenOutDuration = 0.35f;
    public iTween.EaseType TweenInType;
    public iTween.EaseType TweenOutType;

    public Vector3 StartPos;
    public Vector3 EndPos;
    #endregion

    #region Private Inspector Properites
    /// <summary>
    /// Only the first easetype placed in the table; MoveUp and MoveDown replace it with TweenInType
    /// or TweenOutType.
    /// </summary>
    private iTween.EaseType tweenType = iTween.EaseType.spring;
    private RectTransform _rectTransform;
    private AnimState _state = AnimState.OFF;
    private Hashtable tweenHashTable = new Hashtable();
    bool _initialized = false;
    #endregion

    #region Event Declarations
    public event System.Action TweenOutCompleted;
    public event System.Action TweenInCompleted;
    #endregion

    public void Start() {
        if (!_initialized) Init();
    }
    /// <summary>
    /// Must run once only, because Hashtable.Add throws on a key already present; Start and both
    /// tween methods check _initialized first.
    /// </summary>
    public void Init() {
        tweenHashTable.Add("easetype", tweenType);
        tweenHashTable.Add("islocal", true);
        tweenHashTable.Add("onupdate", "OnAnimUpdate");
        tweenHashTable.Add("onupdatetarget", gameObject);
        _rectTransform = GetComponent<RectTransform>();
        _initialized = true;
    }

    public void TweenIn() {
        if (!_initialized) Init();
        switch(_state) {
            case (AnimState.UP):
            break;
            case (AnimState.DOWN):
            MoveUp();
            break;
            case (AnimState.OFF):
            MoveUp();
            break;
        }
    }

    public void TweenOut() {
        if (!_initialized) Init();
        switch(_state) {
            case (AnimState.DOWN):
            break;
            case (AnimState.UP):
            MoveDown();
            break;
            case (AnimState.OFF):
            MoveDown();
            break;
        }
    }

    /// <summary>
    /// iTween calls this by the name stored under onupdate, so the method name and its Vector3
    /// parameter must match that entry.
    /// </summary>
    public void OnAnimUpdate(Vector3 anchoredPos) {
        _rectTransform.anchoredPosition3D = anchoredPos;
    }

    private void OnFinishedTweeningIn() {
        if(TweenInCompleted != null)
            TweenInCompleted();
    }

    private void OnFinishedTweeningOut() {
        if(TweenOutCompleted != null)
            TweenOutCompleted();
    }

    void MoveUp() {
        _state = AnimState.UP;
        tweenHashTable["oncomplete"] = "OnFinishedTweeningIn";
        tweenHashTable["easetype"] = TweenInType;
        tweenHashTable["time"] = TweenInDuration;
        // Starting from the current position lets a reversal halfway through begin where the panel
        // is rather than jumping to an endpoint.
        tweenHashTable["from"] = _rectTransform.anchoredPosition3D;
        tweenHashTable["to"] = EndPos;
        iTween.ValueTo(gameObject, tweenHashTable);
    }

    void MoveDown() {
        _state = AnimState.DOWN;
        tweenHashTable["oncomplete"] = "OnFinishedTweeningOut";
        tweenHashTable["easetype"] = TweenOutType;
        tweenHashTable["time"] = TweenOutDuration;
        tweenHashTable["from"] = _rectTransform.anchoredPosition3D;
        tweenHashTable["to"] = StartPos;
        iTween.ValueTo(gameObject, tweenHashTable);
    }

    enum AnimState {
        UP,
        DOWN,
        OFF
    }
}
