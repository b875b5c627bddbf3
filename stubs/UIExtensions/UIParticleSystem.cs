// Stand-in for UnityEngine.UI.Extensions: UIParticleSystem, a plain component (the code only moves and shows/hides it).
namespace UnityEngine.UI.Extensions
{
    public class UIParticleSystem : MonoBehaviour { }
}
