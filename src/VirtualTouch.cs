using UnityEngine;

public class VirtualTouch {
    public class VTouch {
        /// <summary>
        /// In screen pixels.
        /// </summary>
        public Vector2 position;
    }
}
