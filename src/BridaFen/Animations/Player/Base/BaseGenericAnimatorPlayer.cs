using UnityEngine;

namespace BridaFen.Animations.Player.Base
{
    /// <summary>
    /// Binds a player to one backend component of type T.
    /// </summary>
    public abstract class BaseGenericAnimatorPlayer<T> : BaseAnimatorPlayer
        where T : Component
    {
        /// <summary>
        /// Component to be used. Leave null to look it up on the GameObject which this script is attached to.
        /// </summary>
        [SerializeField]
        protected T myPlayer = null;
        /// <summary>
        /// Gets or sets the component to animate.
        /// </summary>
        /// <value>The component to animate.</value>
        public T Player
        {
            get { return myPlayer; }
            set { myPlayer = value; }
        }
        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            // Fills the component from the GameObject before base.Awake builds the lookup, because
            // checking animation existence touches it.
            if (myPlayer == null) {
                myPlayer = gameObject.FindComponent<T>();
            }
            base.Awake();
        }
    }
}
