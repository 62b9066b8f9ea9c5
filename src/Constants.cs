/*
 * Holds shared static values read by the menu, game and ad scripts: letter and completion colors,
 * the interstitial delay, and hint amounts.
 */
using UnityEngine;

public static class Constants
{
    public static Color32 LETTER_NORMAL_COLOR = Color.white;
    public static Color32 LETTER_SELECTED_COLOR = new Color32(18, 149, 242, 255);
    public static Color32 COMPLETED_COLOR = new Color32(18, 242, 29, 255);
    public static string ADMOB_INTERSTITIAL_ID = "ca-app-pub-";
    public static string ADMOB_REWARDAD_ID = "ca-app-pub-";
    public static string ONESIGNAL_ID = "dd";

    /// <summary>
    /// Seconds GameManager waits after its Start before requesting an interstitial.
    /// </summary>
    public static float INTERSTITIAL_SHOW_DELAY = 90f;
    public static string HINT_50 = "hint50";
    public static string HINT_100 = "hint100";
    public static string HINT_250 = "hint250";
    public static string HINT_500 = "hint500";
    /// <summary>
    /// Hints granted on first launch, per watched reward video, and per completed daily puzzle.
    /// </summary>
    public static int START_HINT = 5;
    public static int REWARD_HINT = 1;
    public static int DAILY_HINT = 3;

    // global
    public static string MORE_GAMES_URL = "https://play.google.com/store/apps/developer?id=ExampleStudio";
    public static string FACEBOOK_URL = "https://www.facebook.com";
}
