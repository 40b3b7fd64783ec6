using UnityEngine;

namespace Sellelia.SabreCSG
{
	public class PrimitiveBrush : MonoBehaviour
	{
		void Start()
		{
			// Deactivating in Start hides the brush and its children from the first frame it is
			// enabled.
			gameObject.SetActive(false);
		}
	}
}
