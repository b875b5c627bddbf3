/*
 * Static wrapper over ThinkingAnalyticsAPI. It holds the event names and property keys the game
 * reports, and sends events and user properties only while ShuShuActive is true, meaning
 * GameManager has a gameConfig with isShuShuActive set. Every sender checks this first, so with
 * analytics off the calls do nothing. Callers build Dictionary<string, object> payloads keyed with
 * the Property_ constants.
 */
using UnityEngine;
using System.Collections.Generic;
using ThinkingAnalytics;

public static class UserAnalyticsSystem
{
    #region 数数

    #region 事件
    //事件id
    public const string Event_click_button = "No9_battle_clickAD";
    /// <summary>
    /// These string values are what the analytics backend receives. Renaming a constant keeps
    /// reports intact, while changing a value starts a new event name in the backend.
    /// </summary>
    public const string Event_ad_complete = "No9_battle_completeAD";
    public const string Event_showAD = "No9_battle_showAD";
    public const string Event_login = "No9_login";
    public const string Event_logout = "No9_logout";
    public const string Event_UnlockRole = "No9_menu_unlock_role";
    public const string Event_SelectRole = "No9_menu_select_role";
    public const string Event_ClickRole = "No9_menu_click_role";
    public const string Event_RolePage = "No9_menu_role_page";
    public const string Event_StartChanllenge = "No9_menu_start_challenge";
    public const string Event_ChanllengePage = "No9_menu_challenge_page";
    public const string Event_UnlockTrait = "No9_menu_unlock_trait";
    public const string Event_TraitPage = "No9_menu_trait_page";
    public const string Event_LevelChoise = "No9_battle_level_choice";
    public const string Event_BattleDie = "No9_battle_die";
    public const string Event_SuperBox = "No9_battle_superbox";
    public const string Event_NormalBox = "No9_battle_normalbox";
    public const string Event_BattleReturn = "No9_battle_return";
    public const string Event_BattleContinue = "No9_battle_continue";
    public const string Event_BattleSuspend = "No9_battle_suspend";
    public const string Event_SinglePlayTime = "No9_single_playtime";
    #endregion
    #region 事件类型Property
    /// <summary>
    /// Keys for event payloads. Property_totalsec and Property_User_playtime share the value
    /// total_play_time, so an event property and a user property carry the same key.
    /// </summary>
    public const string Property_id = "id";
    public const string Property_id2 = "id2";
    public const string Property_level = "level";
    public const string Property_level2 = "level2";
    public const string Property_target = "target";
    public const string Property_coin = "coin";
    public const string Property_dietime = "dietime";
    public const string Property_rebirthtimes = "rebirthtimes";
    public const string Property_tripleboxtimes = "tripleboxtimes";
    public const string Property_reason = "reason";
    public const string Property_amount = "amount";
    public const string Property_gold = "No9_coin";
    public const string Property_Chanllenge_Level = "No9_challenge_level";
    public const string Property_Chanllenge_Coin = "No9_challenge_coin";
    public const string Property_totalsec = "total_play_time";
    public const string active_time = "active_time";
    #endregion
    #region 用户类型Property
    /// <summary>
    /// Keys for user-level properties, sent through UserSet and UserAdd.
    /// </summary>
    public const string Property_User_laststarttime = "last_game_start_time";
    public const string Property_User_playtime = "total_play_time";
    public const string Property_User_Total_Chanllenge_Times = "No9_total_challenge_times";
    public const string Property_User_Victory_Chanllenge_Times = "No9_victory_challenge_times";
    public const string Property_User_appversion = "app_version";
    public const string Property_Game_Name = "game_name";
    public const string Property_User_adAmount = "total_ad_amount";
    #endregion
    /// <summary>
    /// With isTrackingTime set, TimeEvent starts a timer for id after this send. The next Track of
    /// the same id then carries the elapsed duration.
    /// </summary>
    public static void Event(string id, Dictionary<string, object> para, bool isTrackingTime = false) {
        if(ShuShuActive())
        {
            ThinkingAnalyticsAPI.Track(id, para);
            if(isTrackingTime)
                ThinkingAnalyticsAPI.TimeEvent(id);
            UnityEngine.Debug.Log("发送数数事件"+id);
        }
    }
    /// <summary>
    /// 设置用户变量值
    /// </summary>
    /// <param name="para"></param>
    /// <param name="isOnce">是否只执行一次</param>
    public static void UserSet(Dictionary<string, object> para, bool isOnce) {
        if(ShuShuActive()) {
            // UserSetOnce writes only properties the user does not have yet, whereas UserSet
            // overwrites them.
            if(isOnce)
                ThinkingAnalyticsAPI.UserSetOnce(para);
            else
                ThinkingAnalyticsAPI.UserSet(para);
        }
    }
    /// <summary>
    /// Adds the numeric values to the user's existing totals; for example, sending 1 under
    /// total_ad_amount raises that total by 1.
    /// </summary>
    public static void UserAdd(Dictionary<string, object> para) {
        if(ShuShuActive()) {
            ThinkingAnalyticsAPI.UserAdd(para);
        }
    }
    /// <summary>
    /// Overload for events that carry no properties.
    /// </summary>
    public static void Event(string id) {
        if(ShuShuActive()) {
            ThinkingAnalyticsAPI.Track(id);
            UnityEngine.Debug.Log("发送数数事件" + id);
        }
    }
    public static bool ShuShuActive()
    {
        // A missing gameConfig counts as off rather than throwing.
        return GameManager.Instance.gameConfig != null && GameManager.Instance.gameConfig.isShuShuActive;
    }
    #endregion
}
