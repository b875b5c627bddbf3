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
            return new Dictionary<string, object>();
        }
        
        var dynamicProps = new Dictionary<string, object>();
        dynamicProps.Add("No9_coin", _gameData.Money);//结束时的总金币数量
        dynamicProps.Add("total_play_time", _gameData.PlayTime);//累计游戏时间
        dynamicProps.Add("No9_challenge_level", Player.instance != null ? Player.instance.Level : 0); //挑战过程最高角色等级
        dynamicProps.Add("No9_challenge_coin", Player.instance != null ? Player.instance.lootCoins : 0); //挑战过程金币
        return dynamicProps;
    }

}
