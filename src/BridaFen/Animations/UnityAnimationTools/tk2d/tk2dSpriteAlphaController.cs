using UnityEngine;

namespace BridaFen.Animations.UnityAnimationTools.tk2d
{
    /// <summary>
    /// Exposes the alpha of the 2D Toolkit sprite on this object as one property, so a tween can fade it.
    /// </summary>
    public class tk2dSpriteAlphaController : MonoBehaviour
    {
        private tk2dBaseSprite _sprite;

        // Found on first use, since the intro sets the alpha from its own Awake.
        private tk2dBaseSprite sprite
        {
            get
            {
                if (_sprite == null)
                    _sprite = GetComponent<tk2dBaseSprite>();
                return _sprite;
            }
        }

        public float currentAlpha
        {
            get { return sprite.color.a; }
            set
            {
                Color color = sprite.color;
                color.a = value;
                sprite.color = color;
            }
        }
    }
}
