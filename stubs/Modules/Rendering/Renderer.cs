// Stand-in for UnityEngine.Renderer (Unity engine): keeps material, sorting and enabled state; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool rendererEnabled = true;
        Material rendererMaterial;
        int order;
        string layerName = "Default";

        public bool enabled
        {
            get { return rendererEnabled; }
            set { rendererEnabled = value; }
        }

        // One material per renderer: setting it swaps in that material; no instance copy is made.
        public Material material
        {
            get { return rendererMaterial; }
            set { rendererMaterial = value; }
        }

        public Material sharedMaterial
        {
            get { return rendererMaterial; }
            set { rendererMaterial = value; }
        }

        public Material[] materials
        {
            get { return rendererMaterial != null ? new Material[] { rendererMaterial } : new Material[0]; }
            set { rendererMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public int sortingOrder
        {
            get { return order; }
            set { order = value; }
        }

        public string sortingLayerName
        {
            get { return layerName; }
            set { layerName = value ?? "Default"; }
        }

        public bool isVisible
        {
            get { return rendererEnabled && gameObject.activeInHierarchy; }
        }

        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Renderer other = source as Renderer;
            if (other != null)
            {
                rendererEnabled = other.rendererEnabled;
                rendererMaterial = other.rendererMaterial;
                order = other.order;
                layerName = other.layerName;
            }
        }
    }
}
