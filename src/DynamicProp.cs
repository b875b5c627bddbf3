/*
 * Builds the analytics SDK's dynamic super properties from current game state on each call: money
 * and play time from game data, plus level and loot coins from the live Player, or 0 without one.
 */
using System.Collections.Generic;
using ThinkingAnalytics;
using UnityEngine;

public class DynamicProp : IDynamicSuperProperties
{
    public Dictionary<string, object> GetDynamicSuperProperties()
    {
        var _gameData = GameManager.Instance.gd;
        if (_gameData == null)
        {
            // Without game data no properties are sent.
            return new Dictionary<string, object>();
        }
        
        var dynamicProps = new Dictionary<string, object>();
        dynamicProps.Add(UserAnalyticsSystem.Property_gold, _gameData.Money);//结束时的总金币数量
        dynamicProps.Add(UserAnalyticsSystem.Property_totalsec, _gameData.PlayTime);//累计游戏时间
        dynamicProps.Add(UserAnalyticsSystem.Property_Chanllenge_Level, Player.instance != null ? Player.instance.Level : 0); //挑战过程最高角色等级
        dynamicProps.Add(UserAnalyticsSystem.Property_Chanllenge_Coin, Player.instance != null ? Player.instance.lootCoins : 0); //挑战过程金币
        return dynamicProps;
    }

}
