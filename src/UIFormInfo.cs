/// <summary>
/// 界面名，也是Resources/Prefabs/UI下的预制体名
/// </summary>
public enum UIFormInfo
{
    /// <summary>
    /// Members sit in alphabetical order, so inserting one shifts the numeric value of each later
    /// member.
    /// </summary>
    ADPopOutForm,
    BattleSceneForm,
    DialogForm,
    FailForm,
    HurtHintform,
    LootBoxForm,
    MapChooseForm,
    MenuForm,
    PauseForm,
    PlayerForm,
    SettingForm,
    TraitForm,
    UIFloatingTextCtrl,
    WarningForm,
    WeaponChooseForm
}
