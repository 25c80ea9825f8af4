// Stand-in for the Unity engine's UI, written for this project: UI components as plain state holders (nothing is drawn).
using System;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float m_alpha = 1f;
        public float alpha { get { return m_alpha; } set { m_alpha = Math.Clamp(value, 0f, 1f); } }
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        string m_text = "";
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public int fontSize = 14;
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        // Sizes the rect to the sprite's pixels, at the canvas's 100 pixels per unit.
        public void SetNativeSize()
        {
            RectTransform rt = transform as RectTransform;
            if (sprite == null || rt == null) return;
            float scale = 100f / sprite.pixelsPerUnit;
            rt.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : MonoBehaviour
    {
        float m_value;
        public float value { get { return m_value; } set { m_value = Math.Clamp(value, 0f, 1f); } }
    }
}
