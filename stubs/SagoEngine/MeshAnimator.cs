// Stand-in for the SagoEngine mesh-animation renderer: keeps the clip and frame it is told to show, draws nothing.
using UnityEngine;

namespace SagoEngine {
    /// <summary>
    /// A clip, known by its name.
    /// </summary>
    public class MeshAnimationAsset : ScriptableObject {
    }

    public class MeshAnimator : MonoBehaviour {
        public MeshAnimationAsset Animation { get; set; }

        public int CurrentFrame { get; private set; }

        public void Jump(int frame) {
            CurrentFrame = frame;
        }
    }
}
