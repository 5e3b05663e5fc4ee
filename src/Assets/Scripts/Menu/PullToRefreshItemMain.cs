/*
 * Pull-to-refresh header for the main menu. A completed pull triggers a CloudBuilder notification
 * check, and state-change events then turn the label into a loaded or error message once the check
 * ends.
 */
using UnityEngine;

public class PullToRefreshItemMain : PullToRefreshItem {

    private void OnEnable() {
        explanationLabel.text = Localization.instance.Get("ptri_pull_down_to_refresh");
        CheckLog();
        CloudBuilder.instance.CloudBuilderStateChanged += CloudBuilderStateChanged;

        // If a check is already running when the item appears, it starts in Retrieving so the
        // result is still reported.
        CloudBuilder.ECloudBuilderUpdateState state = CloudBuilder.instance.updateState;
        if ( state == CloudBuilder.ECloudBuilderUpdateState.Checking ) {
            this.state = ERefreshState.Retrieving;
            explanationLabel.text = Localization.instance.Get("ptri_main_menu_loading");
        }
    }

    private void OnDisable() {
        CloudBuilder.instance.CloudBuilderStateChanged -= CloudBuilderStateChanged;
    }

    /// <summary>
    /// Acts only while Retrieving. Checked and NotChecked both move to ShowingDone and record the
    /// real time; any other update state keeps waiting.
    /// </summary>
    private void CloudBuilderStateChanged() {
        if ( state == ERefreshState.Retrieving ) {
            CloudBuilder.ECloudBuilderUpdateState updateState = CloudBuilder.instance.updateState;

            if ( updateState == CloudBuilder.ECloudBuilderUpdateState.Checked ) {
                explanationLabel.text = Localization.instance.Get("ptri_main_menu_did_load");
                state = ERefreshState.ShowingDone;
                showingDoneCounter = Time.realtimeSinceStartup;
            }
            else if ( updateState == CloudBuilder.ECloudBuilderUpdateState.NotChecked ) {
                explanationLabel.text = Localization.instance.Get("ptri_main_menu_error");
                state = ERefreshState.ShowingDone;
                showingDoneCounter = Time.realtimeSinceStartup;
            }
        }
    }

    public override void OnDragFinished() {
        base.OnDragFinished();

        if ( state == ERefreshState.FullyVisible ) {
            // trigger refresh
            CloudBuilder.instance.checkForNotification();

            explanationLabel.text = Localization.instance.Get("ptri_main_menu_loading");
            state = ERefreshState.Retrieving;
            // Called directly so that an update state that has already settled is handled without
            // waiting for another event.
            CloudBuilderStateChanged();
        }
    }
}
