// Stand-in for the AnimFollow ragdoll plug-in: plain state that the game reads and sets, no physics.
using UnityEngine;

namespace AnimFollow
{
	public class RagdollControl_AF : MonoBehaviour
	{
		public bool falling;
		public bool gettingUp;
	}

	public class AnimFollow_AF : MonoBehaviour
	{
		public float maxForce;
	}
}
