// Stand-in for the Bones2D skeletal animation library: an Armature whose animator is the Unity
// Animator of the same GameObject (added there when the object has none).
using UnityEngine;

namespace Bones2D
{
    public class Armature : MonoBehaviour
    {
        Animator _animator;

        public Animator animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                    if (_animator == null)
                        _animator = gameObject.AddComponent<Animator>();
                }
                return _animator;
            }
        }
    }
}
