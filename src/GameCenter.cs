/*
 * Wraps Unity's Social API for Game Center sign-in, achievement progress, leaderboard scores and
 * the leaderboard UI, all as static methods. The saved isGemeCenter flag holds the result of the
 * last sign-in attempt. Start signs in silently at launch only when that flag is set. Reporting
 * and opening the UI do nothing while the local user is not authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenter : MonoBehaviour {
    public static string leaderboardId = "fancycakes.level";
    public static string comboboardId = "fancycakes.combos";
    public static string achievementCakeId = "fancycakes.complete_cake";

    private void Start(){
        if (ProgressManager.save.isGemeCenter){ 
           Authenticate(false);
        }
    }

    public static void Authenticate(bool _openUI){
        Log("Authenticated  = " + Social.localUser.authenticated);
        // The callback writes the outcome to isGemeCenter and saves in both cases, so a failed
        // attempt also turns off the silent sign-in at the next launch.
        Social.localUser.Authenticate(success => {
            if (success) {
                Log("Authenticated success! Authenticated  = " + Social.localUser.authenticated);
                // Only a sign-in started from OnGameCenterClick passes true, so the leaderboard
                // opens right after a successful interactive sign-in.
                if (_openUI){
                    OpenUI();                  
                }
            }
            else {
                LogError("Failed to authenticate! Authenticated  = " + Social.localUser.authenticated);
            }
            ProgressManager.save.isGemeCenter = success;
            ProgressManager.SaveData();
        });
    }

    public static void ReportAchievement(double progress, string id) { 
        if (!Social.localUser.authenticated)
            return;
        // An empty id is logged as an error and never reaches Social.ReportProgress; ReportScore
        // treats an empty board id the same way.
        if (!string.IsNullOrEmpty(id)) {
            Social.ReportProgress(id, progress, (bool success) => {
                if (success)
                    Log("Report Achievement success!");
                else
                    LogError("Failed to report Achievement");
            });
        }else
            LogError("Achievement ID uncorrect"); 
    }

    public static void ReportScore(long points, string boardId) {
        if (!Social.localUser.authenticated)
            return;
        if (!string.IsNullOrEmpty(boardId)) {
            Social.ReportScore(points, boardId, (bool success) => {
                if (success)
                    Log("Report Score success!");
                else
                    LogError("Failed to report Score");
            });
        }else
            LogError("Leaderbord ID Uncorrect"); 
    }

    public static void OpenUI() {
        if (!Social.localUser.authenticated)
            return;
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// When already signed in the button opens the leaderboard directly; otherwise it signs in
    /// first and the leaderboard opens only if sign-in succeeds.
    /// </summary>
    public void OnGameCenterClick() {
        if (Social.localUser.authenticated) {
            OpenUI();
        } else {
            Authenticate(true);
        }
    }

    private static void Log(string text) {
        Debug.Log ("GameCenter: "+text);
    }

    private static void LogError(string text) {
        Debug.LogError ("GameCenter: "+text);
    }
}
