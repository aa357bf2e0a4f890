// Stand-in for Unity's UI (UnityEngine.UI): Image (a sprite) and RawImage (a texture). They keep what is set;
// nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		/// <summary>The filled share of a filled image, kept between 0 and 1.</summary>
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;
		[SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

		/// <summary>The part of the texture shown, in texture coordinates (0..1 shows it whole).</summary>
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
	}
}
