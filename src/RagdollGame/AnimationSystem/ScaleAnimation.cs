using UnityEngine;

namespace RagdollGame.AnimationSystem
{
    /// <summary>
    /// A one-shot linear scale with no repeat option. It stops on the ending scale.
    /// </summary>
    public class ScaleAnimation : IGUIAnimation
    {
        private float _timeElapsed;          //current anim time
        private float _animationLength;      //length of anim
        private float _startingScale;        //start anim scale
        private float _endingScale;           //end anim scale
        private bool _running;               //is animation runnnig?
        private float _currentScale;        //current anim scale

        public ScaleAnimation(float startingScale, float endingScale, float animationLength)
        {
            _startingScale = startingScale;
            _endingScale = endingScale;
            _animationLength = animationLength;
            _currentScale = startingScale;
        }

        public void Animate(float deltaT)
        {
            //is the animation running?
            if (_running == false)
            {
                return;
            }

            //add the delta time
            _timeElapsed = _timeElapsed + deltaT;  

            //check for overrun and overlap
            if (_timeElapsed >= _animationLength)
            {
                // Clamping makes the last frame land exactly on the ending scale. For example,
                // going from 1 to 2 over 0.5 s, a time of 0.25 gives 1.5.
                _timeElapsed = _animationLength;     //prevent overrun
                _running = false;                    //stop animation
            }

            //compute delta
            float delta = _timeElapsed / _animationLength;

            _currentScale = ((_endingScale - _startingScale) * delta) + _startingScale;  //computs current scale size
        }

        //check if animation is running
        public bool IsRunning()
        {
            return _running;
        }

        //"constructor" when we want repeat animation
        public void Init()
        {
            _running = true;                    //animation is running
            _timeElapsed = 0;                   //current anim time 
            // Resetting here makes a replay show the starting scale even before the first Animate.
            _currentScale = _startingScale;     //setting current scale to startin value
        }

        public float GetCurrentScale()
        {
            return _currentScale;
        }
    }
}
