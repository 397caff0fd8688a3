/*
 * Data-only component: a forwarding flag and a target Rigidbody, both set in the inspector.
 */
using UnityEngine;

namespace RagdollGame.PhysicsSystem
{
    public class RagdollRigidbodyForwarder : MonoBehaviour 
    {
        public bool MustBeForwarded = false;
        public Rigidbody ForwardRigidbody;
    }
}
