/// <summary>
/// Base for modifier effects. Execute stores args cast to ModifierArgs (null for another type), and
/// Modifier then picks the temporary or the persistent DataModifier by isTemp, so Execute must run
/// before Modifier is read.
/// </summary>
public abstract class FuncModiferBase 
{
    protected ModifierArgs data;
    private DataModifier staticModifier => Singleton<GameManager>.Instance.gd.modifier;
    private DataModifier tempModifier => Singleton<GameManager>.Instance.gd.tData.modifer;
    protected DataModifier Modifier => data.isTemp ? tempModifier : staticModifier;
    public virtual AttriType AttriType => AttriType.DMGPtg;
    public virtual void Execute(object args = null)
    {
        data = args as ModifierArgs;
    }
}
