// Stand-in for Spine's runtime (Spine.Unity): six game files import the namespace and use
// nothing from it; a namespace exists in a referenced assembly only if a type is in it.
namespace Spine.Unity
{
	public class SkeletonAnimation : UnityEngine.MonoBehaviour { }
}
