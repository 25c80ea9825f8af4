using UnityEngine;

namespace Game.Base
{
    //When placed in a scene or instantiated into the scene, destroys itself if an instance already exists
    /// <summary>
    /// T can only be the derived type
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        /// <summary>
        /// The singleton's instance
        /// </summary>
        public static T instance { get; protected set; }
        /// <summary>
        /// If an instance exists
        /// </summary>
        public static bool instanceExists
        {
            get { return instance != null; }
        }
        /// <summary>
        /// Static per closed type T, so it reflects the most recent Awake of that T.
        /// </summary>
        protected static bool isDestory = true;
        protected virtual void Awake()
        {
            // Any later copy destroys its whole GameObject, not just this component.
            if (instanceExists)
            {
                Destroy(gameObject);
                isDestory = true;
                return;
            }
            instance = this as T;
            isDestory = false;
        }
        protected virtual void OnDestroy()
        {
            // Only the live instance clears the reference, so a destroyed duplicate leaves it
            // intact.
            if (instance == this)
                instance = null;
        }
    }
}
