/*
 * Drives a daily-mission widget on the menu: every physics tick it rewrites two labels from
 * MissionManager.dailyMission and, when the current day changes, repaints a row of five day slots.
 * Awake resolves all widgets by scene name, so it must run while they are active, and Start then
 * clears lastPaintedDay so the first tick always paints. The label text depends on whether the
 * mission is active and whether it is day 1; the other cases show a countdown to
 * timeForNextMission. The day row marks every earlier day as done and highlights the current day's
 * background. It shows the current day's tick only when the mission is no longer active.
 */
using System;

using UnityEngine;

public class MenuDailyMissionManager : MonoBehaviour {
    
    /// <summary>
    /// Two text lines of the widget; which strings they hold is chosen each tick in FixedUpdate.
    /// </summary>
    private UILabel lblDailyMissionLine1;
    private UILabel lblDailyMissionLine2;
    /// <summary>
    /// Five day slots, each a background sprite recoloured to mark the current day and an Ok object
    /// toggled to mark a finished day.
    /// </summary>
    private UISprite imgDailyMissionDay1Background;
    private GameObject imgDailyMissionDay1Ok;
    private UISprite imgDailyMissionDay2Background;
    private GameObject imgDailyMissionDay2Ok;
    private UISprite imgDailyMissionDay3Background;
    private GameObject imgDailyMissionDay3Ok;
    private UISprite imgDailyMissionDay4Background;
    private GameObject imgDailyMissionDay4Ok;
    private UISprite imgDailyMissionDay5Background;
    private GameObject imgDailyMissionDay5Ok;

    /// <summary>
    /// Source of all state shown here; only dailyMission.currentDay, isActive and
    /// timeForNextMission are read.
    /// </summary>
    private MissionManager missionManager;
    
    /// <summary>
    /// RGB channels are scaled from 0–255 to 0–1: 83/255 ≈ 0.33 and 94/255 ≈ 0.37 give a dark grey
    /// for ordinary days, while the highlight (81,122,71) leans green with G ≈ 0.48.
    /// </summary>
    private Color dayNormalColor = new Color(83f / 255f, 94f / 255f, 94f / 255f);
    private Color dayHighlightColor = new Color(81f / 255f, 122f / 255f, 71f / 255f);
    
    /// <summary>
    /// Day whose slot layout was last written; -1 matches no day, so the next tick with currentDay
    /// 1–5 repaints.
    /// </summary>
    private int lastPaintedDay = -1;
    
    private void Awake() {
        // GameObject.Find only returns active objects, so each named object must exist and be
        // active when Awake runs, or GetComponent is called on null.
        missionManager = GameObject.Find("Main Manager").GetComponent<MissionManager>();
        
        lblDailyMissionLine1 = GameObject.Find("lblDailyMissionLine1").GetComponent<UILabel>();
        lblDailyMissionLine2 = GameObject.Find("lblDailyMissionLine2").GetComponent<UILabel>();
        
        imgDailyMissionDay1Background = GameObject.Find("imgDailyMissionDay1Background").GetComponent<UISprite>();
        imgDailyMissionDay1Ok = GameObject.Find("imgDailyMissionDay1Ok");
        // Hidden only after the reference is stored; once inactive, Find could no longer locate
        // it.
        imgDailyMissionDay1Ok.SetActive(false);
        
        imgDailyMissionDay2Background = GameObject.Find("imgDailyMissionDay2Background").GetComponent<UISprite>();
        imgDailyMissionDay2Ok = GameObject.Find("imgDailyMissionDay2Ok");
        imgDailyMissionDay2Ok.SetActive(false);
        
        imgDailyMissionDay3Background = GameObject.Find("imgDailyMissionDay3Background").GetComponent<UISprite>();
        imgDailyMissionDay3Ok = GameObject.Find("imgDailyMissionDay3Ok");
        imgDailyMissionDay3Ok.SetActive(false);
        
        imgDailyMissionDay4Background = GameObject.Find("imgDailyMissionDay4Background").GetComponent<UISprite>();
        imgDailyMissionDay4Ok = GameObject.Find("imgDailyMissionDay4Ok");
        imgDailyMissionDay4Ok.SetActive(false);
        
        imgDailyMissionDay5Background = GameObject.Find("imgDailyMissionDay5Background").GetComponent<UISprite>();
        imgDailyMissionDay5Ok = GameObject.Find("imgDailyMissionDay5Ok");
        imgDailyMissionDay5Ok.SetActive(false);
    }
    
    private void Start() {
        // Forces a full repaint of the day row on the first FixedUpdate.
        lastPaintedDay = -1;
    }

    private void FixedUpdate() {
        // Day 1 with an active mission shows a fixed pair of strings and no countdown.
        if (missionManager.dailyMission.currentDay == 1 && missionManager.dailyMission.isActive) {
            lblDailyMissionLine1.text = LanguageHelper.GetDailyMissionNextGoHuntLine1Text();
            lblDailyMissionLine2.text = LanguageHelper.GetDailyMissionNextGoHuntLine2Text();
        }
        else if (missionManager.dailyMission.isActive) {
            lblDailyMissionLine1.text = LanguageHelper.GetDailyMissionMustDoInText();
            
            // Remaining time until the next mission, measured against local clock time.
            TimeSpan time = missionManager.dailyMission.timeForNextMission.Subtract(System.DateTime.Now);
            // Hours come from TotalHours cast to int so spans over a day keep counting: 26 h 5 min
            // 3 s prints 26:05:03 rather than wrapping to 02.
            String timeString = String.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
            lblDailyMissionLine2.text = timeString;
        }
        else {
            // Inactive mission: same countdown, but under the next-mission heading instead of the
            // must-do heading.
            lblDailyMissionLine1.text = LanguageHelper.GetDailyMissionNextMissionInText();
            
            TimeSpan time = missionManager.dailyMission.timeForNextMission.Subtract(System.DateTime.Now);
            String timeString = String.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
            lblDailyMissionLine2.text = timeString;
        }
        
        // The slot row is rewritten only when currentDay differs from lastPaintedDay, so a change
        // in isActive alone on the same day does not touch the Ok marks. Values outside 1–5 leave
        // the row as last painted.
        if (missionManager.dailyMission.currentDay == 1) {
            if (lastPaintedDay != 1) {
                // Earlier days are always shown done; the current day's tick appears only when its
                // mission is no longer active.
                imgDailyMissionDay1Ok.SetActive(!missionManager.dailyMission.isActive);
                imgDailyMissionDay2Ok.SetActive(false);
                imgDailyMissionDay3Ok.SetActive(false);
                imgDailyMissionDay4Ok.SetActive(false);
                imgDailyMissionDay5Ok.SetActive(false);
                
                imgDailyMissionDay1Background.color = dayHighlightColor;
                imgDailyMissionDay2Background.color = dayNormalColor;
                imgDailyMissionDay3Background.color = dayNormalColor;
                imgDailyMissionDay4Background.color = dayNormalColor;
                imgDailyMissionDay5Background.color = dayNormalColor;
                
                lastPaintedDay = 1;
            }
        }
        else if (missionManager.dailyMission.currentDay == 2) {
            if (lastPaintedDay != 2) {
                imgDailyMissionDay1Ok.SetActive(true);
                imgDailyMissionDay2Ok.SetActive(!missionManager.dailyMission.isActive);
                imgDailyMissionDay3Ok.SetActive(false);
                imgDailyMissionDay4Ok.SetActive(false);
                imgDailyMissionDay5Ok.SetActive(false);
                
                imgDailyMissionDay1Background.color = dayNormalColor;
                imgDailyMissionDay2Background.color = dayHighlightColor;
                imgDailyMissionDay3Background.color = dayNormalColor;
                imgDailyMissionDay4Background.color = dayNormalColor;
                imgDailyMissionDay5Background.color = dayNormalColor;
                
                lastPaintedDay = 2;
            }
        }
        else if (missionManager.dailyMission.currentDay == 3) {
            if (lastPaintedDay != 3) {
                imgDailyMissionDay1Ok.SetActive(true);
                imgDailyMissionDay2Ok.SetActive(true);
                imgDailyMissionDay3Ok.SetActive(!missionManager.dailyMission.isActive);
                imgDailyMissionDay4Ok.SetActive(false);
                imgDailyMissionDay5Ok.SetActive(false);
                
                imgDailyMissionDay1Background.color = dayNormalColor;
                imgDailyMissionDay2Background.color = dayNormalColor;
                imgDailyMissionDay3Background.color = dayHighlightColor;
                imgDailyMissionDay4Background.color = dayNormalColor;
                imgDailyMissionDay5Background.color = dayNormalColor;
                
                lastPaintedDay = 3;
            }
        }
        else if (missionManager.dailyMission.currentDay == 4) {
            if (lastPaintedDay != 4) {
                imgDailyMissionDay1Ok.SetActive(true);
                imgDailyMissionDay2Ok.SetActive(true);
                imgDailyMissionDay3Ok.SetActive(true);
                imgDailyMissionDay4Ok.SetActive(!missionManager.dailyMission.isActive);
                imgDailyMissionDay5Ok.SetActive(false);
                
                imgDailyMissionDay1Background.color = dayNormalColor;
                imgDailyMissionDay2Background.color = dayNormalColor;
                imgDailyMissionDay3Background.color = dayNormalColor;
                imgDailyMissionDay4Background.color = dayHighlightColor;
                imgDailyMissionDay5Background.color = dayNormalColor;
                
                lastPaintedDay = 4;
            }
        }
        else if (missionManager.dailyMission.currentDay == 5) {
            if (lastPaintedDay != 5) {
                // Day 5 is the last slot, so all four earlier slots show Ok.
                imgDailyMissionDay1Ok.SetActive(true);
                imgDailyMissionDay2Ok.SetActive(true);
                imgDailyMissionDay3Ok.SetActive(true);
                imgDailyMissionDay4Ok.SetActive(true);
                imgDailyMissionDay5Ok.SetActive(!missionManager.dailyMission.isActive);
                
                imgDailyMissionDay1Background.color = dayNormalColor;
                imgDailyMissionDay2Background.color = dayNormalColor;
                imgDailyMissionDay3Background.color = dayNormalColor;
                imgDailyMissionDay4Background.color = dayNormalColor;
                imgDailyMissionDay5Background.color = dayHighlightColor;
                
                lastPaintedDay = 5;
            }
        }
    }
}
