// Stand-in for UnityEngine.Renderer (Unity engine): keeps material and sorting order; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material rendererMaterial;
        int order;

        // One material per renderer: setting it swaps in that material; no instance copy is made.
        public Material material
        {
            get { return rendererMaterial; }
            set { rendererMaterial = value; }
        }

        public int sortingOrder
        {
            get { return order; }
            set { order = value; }
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Renderer other = source as Renderer;
            if (other != null)
            {
                rendererMaterial = other.rendererMaterial;
                order = other.order;
            }
        }
    }
}
