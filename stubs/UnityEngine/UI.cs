// Stand-in for the game engine's UI components: they hold their values for the host to print.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public float fillAmount = 1f;
	}
}
