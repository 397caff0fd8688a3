/*
 * Sits on a ragdoll body part, forwards each collision to the assigned ScoreController and
 * supplies this part's Multiplier for that controller's scoring.
 */
using UnityEngine;

namespace RagdollGame.ScoreSystem
{
    public class ScorePartController : MonoBehaviour 
    {
        public ScoreController ScoreConrtollerComponent;

        [Range(0.1f, 10.0f)]
        public float Multiplier = 1.0f;

        public void OnCollisionEnter(Collision collision)
        {
            if (ScoreConrtollerComponent != null)
            {
                ScoreConrtollerComponent.HandleCollision(collision);
            }
        }
    }
}
