// Stand-in for UnityEngine.Rigidbody (Unity physics module): a plain body that keeps its position.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        bool kinematic;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; }
        }

        /// <summary>
        /// The body moves at once here, while Unity moves it in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Rigidbody other = source as Rigidbody;
            if (other != null)
            {
                kinematic = other.kinematic;
            }
        }
    }
}
