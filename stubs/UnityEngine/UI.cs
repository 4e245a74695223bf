// A plain stand-in of the engine's UI components that the scripts use; it draws nothing.
namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;

		public Color color;

		public float fillAmount = 1;
	}

	public class Text : Component
	{
		public string text;
	}
}
