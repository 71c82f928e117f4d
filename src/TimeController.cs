/*
 * Owns the game's time scale and two clocks, both measured from Time.timeSinceLevelLoad. The level
 * clock starts with StartCountLevelTime. The arrest cycle clock starts with InitArrest and
 * restarts with ResetStartCycleTime. Update recomputes both elapsed times, and GetTimeText formats
 * either one as minutes:seconds.
 */
using UnityEngine;

public class TimeController : MonoBehaviour {

    public static TimeController instance;
    public float SlowTimeScale {get; set;}
    public float CurrentCycleTimeScale {get; set;}
    public float CurrentLevelTime {get; set;}
    public float StartLevelTime {get; set;}
    public bool StartedLevelCounting {get; set;}
    public bool StartedArrestCounting {get; set;}
    public float CurrentCycleTime {get; set;}
    private float StartCycleTime {get; set;}

    void Awake()
    {
        if(instance != null && instance != this) 
        {
            Destroy(gameObject);
        } else {
            instance = this;
        }
    }

    void Start()  {
        SlowTimeScale = 1f;
        // The normal speed is 4x, and SetNormalSpeed returns to this value.
        CurrentCycleTimeScale = 4f;
        SetSpeed(CurrentCycleTimeScale);
        StartedArrestCounting = false;
    }

    void Update()
    {
        if (StartedLevelCounting) {
            // timeSinceLevelLoad follows the time scale, so the clocks run four times as fast at
            // normal speed and stop while the scale is 0.
            CurrentLevelTime = Time.timeSinceLevelLoad - StartLevelTime;
        }

        if (StartedArrestCounting) {
            CurrentCycleTime = Time.timeSinceLevelLoad - StartCycleTime;
        }
    }

    public void StartCountLevelTime() {
        StartLevelTime = Time.timeSinceLevelLoad;
        StartedLevelCounting = true;
    }

    public void ResetStartCycleTime() {
        StartCycleTime = Time.timeSinceLevelLoad;
    }

    public string GetTimeText(string mode) {
        // Any mode other than "arrest", or "arrest" before InitArrest has run, falls back to the
        // level clock.
        if (mode == "arrest" && StartedArrestCounting) {
            int[] calcTime = CalculateTime(CurrentCycleTime);
            return string.Format("{0:0}:{1:00}", calcTime[0], calcTime[1]);
        } else {
            if (StartedLevelCounting){
                int[] calcTime = CalculateTime(CurrentLevelTime);
                return string.Format ("{0:0}:{1:00}", calcTime [0], calcTime [1]);
            } else {
                return "0:00";
            }
        }
    }

    private int[] CalculateTime(float time ) {
        int[] x = new int[2];
        x[0] = Mathf.FloorToInt(time / 60F);
        // e.g. 125.7 seconds gives 2 and 5, which is formatted as 2:05.
        x[1] = Mathf.FloorToInt(time - x[0] * 60);
        return x;
    }

    public void SetSpeed(float factor) {
        Time.timeScale = factor;
    }

    public void SetSlowSpeed() {
        Time.timeScale = SlowTimeScale;
    }

    public void SetNormalSpeed() {
        Time.timeScale = CurrentCycleTimeScale;
    }

    public void InitArrest() {
        ResetStartCycleTime();
        StartedArrestCounting = true;
    }
}
