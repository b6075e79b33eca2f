// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity physics module): a plain body that keeps its position.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        bool kinematic;
        bool gravity = true;
        float bodyMass = 1f;
        float bodyDrag;
        Vector3 bodyVelocity;
        Vector3 bodyAngularVelocity;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; }
        }

        public bool useGravity
        {
            get { return gravity; }
            set { gravity = value; }
        }

        public float mass
        {
            get { return bodyMass; }
            set { bodyMass = value; }
        }

        public float drag
        {
            get { return bodyDrag; }
            set { bodyDrag = value; }
        }

        public Vector3 velocity
        {
            get { return bodyVelocity; }
            set { bodyVelocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return bodyAngularVelocity; }
            set { bodyAngularVelocity = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // No physics simulation runs in the stand-in, so forces change nothing.
        public void AddForce(Vector3 force)
        {
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Rigidbody other = source as Rigidbody;
            if (other != null)
            {
                kinematic = other.kinematic;
                gravity = other.gravity;
                bodyMass = other.bodyMass;
                bodyDrag = other.bodyDrag;
            }
        }
    }
}
