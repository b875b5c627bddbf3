//Resources下的资源分类，路径见ResourceManager
public enum LoadedResourceType
{
    /// <summary>
    /// Underlying values run from 0 for Prefab to 6 for WeaponIcon.
    /// </summary>
    Prefab,
    Enemy,
    SFX,
    Music,
    Icon,
    UI,
    WeaponIcon
}
