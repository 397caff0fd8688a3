using UnityEngine;

namespace RagdollGame.DamageSystem
{
    public class DestroyTimer : MonoBehaviour
    {
        //velikost casovace
        [Range(0.1f, 20f)]
        public float Lifetime = 1f;
        private float _lifetimeLeft;

        // Use this for initialization
        void Start()
        {
            // The value is copied once here, so changing Lifetime after Start has no effect.
            _lifetimeLeft = Lifetime;
        }

        // Update is called once per frame
        void Update()
        {
            //update casovace
            _lifetimeLeft -= Time.deltaTime;
            // The test is strictly below zero, so a Lifetime of 1 at a steady 60 fps is destroyed
            // on the 61st frame.
            if (_lifetimeLeft < 0)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
