// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage and Text: plain state, nothing drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        [NonSerialized] float fadeFrom, fadeTo, fadeTime, fadeDuration;
        [NonSerialized] bool fading, fadeUnscaled;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get; set; } = true;

        /// <summary>Fades the colour's alpha to alpha over duration seconds.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // Unlike Unity, where CrossFadeAlpha fades the CanvasRenderer's alpha and leaves color
            // unchanged, this stub fades the alpha of color itself, and color then returns the
            // faded value.
            fading = duration > 0 && gameObject.activeInHierarchy;
            if (!fading) { m_Color.a = alpha; return; }
            fadeFrom = m_Color.a;
            fadeTo = alpha;
            fadeTime = 0;
            fadeDuration = duration;
            fadeUnscaled = ignoreTimeScale;
        }

        internal override void EngineTick(float dt)
        {
            if (!fading) return;
            fadeTime += fadeUnscaled ? Time.unscaledDeltaTime : dt;
            float t = Math.Min(fadeTime / fadeDuration, 1);
            m_Color.a = fadeFrom + (fadeTo - fadeFrom) * t;
            fading = t < 1;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }
}
