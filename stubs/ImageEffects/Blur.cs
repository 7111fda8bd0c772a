// Stand-in for Unity's standard-assets image effect Blur: a MonoBehaviour that renders nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour
    {
    }
}
