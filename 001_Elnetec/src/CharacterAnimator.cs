using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Drives the Animator found in the character's children: the "Walking" bool and the "Wave"
    /// and "Eat" triggers.
    /// </summary>
    public class CharacterAnimator : MonoBehaviour
    {
        Animator animator;
        bool walking;

        Animator GetAnimator()
        {
            // Looked up lazily, so it works before Awake and on inactive children.
            if (!animator)
            {
                animator = GetComponentInChildren<Animator>(true);
            }
            return animator;
        }

        public bool Walking
        {
            get
            {
                return walking;
            }
            set
            {
                walking = value;
                GetAnimator().SetBool("Walking", value);
            }
        }

        public void Wave()
        {
            GetAnimator().SetTrigger("Wave");
        }

        public void Eat()
        {
            GetAnimator().SetTrigger("Eat");
        }
    }
}
