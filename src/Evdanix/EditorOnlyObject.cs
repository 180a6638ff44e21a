using UnityEngine;

namespace Evdanix
{
	/// <summary>
	/// 에디터에서만 활용되는 Object로 런타임에는 삭제되는 곳
	/// </summary>
	public class EditorOnlyObject : MonoBehaviour
	{
		void Awake()
		{
			// Removed on its first Awake, so it exists only while editing.
			Destroy(gameObject);
		}
	}
}
