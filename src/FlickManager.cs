/*
 * Detects flick gestures. A caller arms a gesture with StartFlick, which stores the position and
 * time and sets the lock. The next left-button or touch release in Update ends the gesture, and
 * FlickHandler compares the displacement and elapsed time with the thresholds. It then invokes the
 * up/down and left/right UnityEvents whose listeners SetAction registers. One vertical and one
 * horizontal event can fire for the same flick, and every invoke is skipped while the game is
 * paused.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class FlickManager : MonoBehaviour {

    #region シングルトン

    private static FlickManager _instance = null;

    public static FlickManager instance {
        get {
            // This searches the scene on every access instead of reusing _instance, and creates a
            // new host only when none exists.
            _instance = FindObjectOfType(typeof(FlickManager)) as FlickManager;
            if( _instance == null )
            {
                GameObject go = new GameObject("FlickManager");
                _instance = go.AddComponent<FlickManager>();
            }

            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// StartFlick sets this and the release clears it, so a release counts as a flick only after a
    /// StartFlick call.
    /// </summary>
    private bool isLocked = false;
    private Vector2 startPosition;
    //   ゲーム開始から指タップまでの時間
    private float startTime;
    private Vector3 mousePosition;


    /// <summary>
    /// Distances are in screen pixels, matching Input.mousePosition. thresholdTime is in seconds
    /// and is compared against Time.time, so callers must pass a Time.time-based start time.
    /// </summary>
    public float thresholdX = 10f;
    public float thresholdY = 10f;
    public float thresholdTime = 2.5f;


    void Start()
    {
        this.mousePosition = Vector3.zero;
        this.isLocked = false;
    }

    void Update()
    {
        this.mousePosition = Input.mousePosition;

        // GetMouseButtonUp is true only on the frame of the release, so each armed gesture is
        // handled once.
        if (Input.GetMouseButtonUp(0) && this.isLocked)
        {
            this.isLocked = false;
            FlickHandler(this.startPosition, new Vector2(this.mousePosition.x,this.mousePosition.y));
        }
    }

    public static void StartFlick(Vector2 position,float time)
    {
        FlickManager.instance.isLocked = true;
        FlickManager.instance.startPosition = position;
        FlickManager.instance.startTime = time;
    }

    /// <summary>
    /// init runs before the gesture is armed.
    /// </summary>
    public static void StartFlickWithInit(Vector2 position,float time,UnityAction init )
    {
        init();
        StartFlick(position,time);
    }

    void FlickHandler(Vector2 startPos, Vector2 endPos)
    {
        //ベクトル始点倍位置情報
        float sx, sy;
        //ベクトル終点倍位置情報
        float ex, ey;

        //始点ベクトル位置情報格納処理
        sx = startPos.x;
        sy = startPos.y;

        //終点ベクトル位置情報格納処理
        ex = endPos.x;
        ey = endPos.y;

        // Example: started at 10.0 and released at 11.0 with end minus start of (30, -5). 1.0 is
        // below 2.5, the vertical distance of 5 does not exceed 10, and 30 exceeds 10, so only
        // FlickRight fires.
        if( (Time.time - this.startTime) < this.thresholdTime )
        {
            if( (ey - sy) > this.thresholdY )
            {
                this.FlickUp();
            }
            else if( (sy - ey) > this.thresholdY )
            {
                this.FlickDown();
            }
            if( (ex - sx) > this.thresholdX )
            {
                this.FlickRight();
            }
            else if( (sx - ex) > this.thresholdX )
            {
                this.FlickLeft();
            }
        }
    }


    #region EventAction

    [System.Serializable]
    public class FlickEvent : UnityEvent{}

    public FlickEvent flickUp;
    public FlickEvent flickDown;
    public FlickEvent flickRight;
    public FlickEvent flickLeft;

    /// <summary>
    /// Listeners are added, not replaced, so calling this twice registers duplicates that all fire.
    /// </summary>
    public static void SetAction(UnityAction up,UnityAction down,UnityAction right,UnityAction left)
    {
        FlickManager.instance.flickUp.AddListener(up);
        FlickManager.instance.flickDown.AddListener(down);
        FlickManager.instance.flickRight.AddListener(right);
        FlickManager.instance.flickLeft.AddListener(left);
    }

    public void FlickUp()
    {
        // Each direction checks the pause flag separately, so a flick during pause invokes
        // nothing.
        if( GameReference.GameController.isPaused )
        {
            return;
        }
        this.flickUp.Invoke();
    }

    public void FlickDown()
    {
        if( GameReference.GameController.isPaused )
        {
            return;
        }
        this.flickDown.Invoke();
    }

    public void FlickRight()
    {
        if( GameReference.GameController.isPaused )
        {
            return;
        }
        this.flickRight.Invoke();
    }

    public void FlickLeft()
    {
        if( GameReference.GameController.isPaused )
        {
            return;
        }
        this.flickLeft.Invoke();
    }

    #endregion
}
