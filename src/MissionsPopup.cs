/*
 * Builds the missions popup and its list of rows. Init first settles any completed missions, then
 * takes one pooled MissionButton per mission into the list and points the manager's update
 * callback at UpdateButtons. A coroutine waits for the end of the frame and rebuilds the layout,
 * so the scroll position worked out from the active mission lands on content that has been laid
 * out. It then pops in a window of seven rows with staggered delays. ScrollToNewMission tweens to
 * the same position, and CloseButtonPressed clears the callback before closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using GarnoNo;
using GarnoNo.Popup;

public class MissionsPopup : PopupBase {

    [SerializeField] private RectTransform missionsList;
    [SerializeField] private ScrollRect scroll;

    private List<MissionButton> buttons;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

    }

    public void Init(float delay) {
        SoundManager.PlaySound(AudioTypes.Popup);

        this.buttons = new List<MissionButton>();

        // The active mission may have reached its target since the manager last checked; settling
        // it there moves ActiveMission on before the rows are built.
        MissionsManager.Instance.CheckMissionCompleted();

        List<BaseMission> missions = MissionsManager.Instance.Missions.List;
        for(int i = 0; i < missions.Count; i++) {
            BaseMission mission = missions[i];
            
            // Each mission that already meets its target is completed before its row is built, so
            // Initialize sees the settled state.
            if(mission.CompletionCheck()) {
                mission.CompleteMission();
            }

            MissionButton button = ObjectPooler.Instance.GetPooledObject<MissionButton>();
            button.transform.SetParent(missionsList);
            button.transform.localScale = Vector3.one;
            button.MissionInfo = mission;
            // Row labels are 1-based (i + 1), while IsActive takes the 0-based index.
            button.Initialize(i + 1,  MissionsManager.Instance.IsActive(i));
            button.Popup = this;
            buttons.Add(button);
        }

        // This is a plain assignment, so it replaces any earlier subscriber; CloseButtonPressed
        // sets it back to null.
        MissionsManager.Instance.OnMissionsUpdate = UpdateButtons;

        StartCoroutine(HandleScrollAndPop(delay));
    }

    private IEnumerator HandleScrollAndPop(float delay) {
        yield return new WaitForEndOfFrame();

        LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content);

        int activeMission = MissionsManager.Instance.ActiveMission;
        // Maps index activeMission - 1 from Count - 3 (bottom, 0) to 2 (top, 1), clamped. With 20
        // missions, active 1 gives 17/15, clamped to 1 (top), and active 18 gives 0 (bottom).
        float scrollT = Mathf.InverseLerp(
            MissionsManager.Instance.Missions.List.Count - 3,
            2,
            activeMission - 1
        );

        OnScrollUpdate(scrollT);

        int popStart = 0;
        // Picks seven rows with the active mission fourth, held inside the list ends. With 20
        // missions, active 10 gives 7 to 13, and active 17 gives 13 to 19.
        if(activeMission < 3) {
            popStart = 0;
        } else if(activeMission > MissionsManager.Instance.Missions.List.Count - 4) {
            popStart = MissionsManager.Instance.Missions.List.Count - 7;
        } else {
            popStart = activeMission - 3;
        }

        // Each row pops 0.1 s after the one before it, starting at the given delay.
        float popInDelayStep = 0.1f;
        float popInDelay = delay;
        for(int i = popStart; i < popStart + 7; i++) {
            MissionButton button = buttons[i];
            button.PopIn(popInDelay);
            popInDelay += popInDelayStep;
        }
    }

    public void ScrollToNewMission() {
        int activeMission = MissionsManager.Instance.ActiveMission;
        float scrollT = Mathf.InverseLerp(
            MissionsManager.Instance.Missions.List.Count - 3,
            2,
            activeMission - 1
        );

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", scroll.verticalNormalizedPosition,
            "to", scrollT,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutSine,
            "onupdate", "OnScrollUpdate"
        ));
    }

    private void OnScrollUpdate(float val) {
        scroll.verticalNormalizedPosition = val;
    }

    private void UpdateButtons() {
        for(int i = 0; i < this.buttons.Count; i++) {
            MissionButton button = this.buttons[i];
            button.Initialize(i + 1,  MissionsManager.Instance.IsActive(i));
        }
    }

    public void CloseButtonPressed() {
        MissionsManager.Instance.OnMissionsUpdate = null;
        Close();
    }
}
