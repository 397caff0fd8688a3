using UnityEngine;

namespace RagdollGame.AnimationSystem
{
    /// <summary>
    /// Rotates linearly from the starting to the finishing angle over _animationLength seconds.
    /// Nothing moves until Init sets it running.
    /// </summary>
    public class RotateAnimation : IGUIAnimation
    {
        private float _startingAngle;                 //start angle of animation
        private float _finishingAngle;                //finishing angle of animation
        private float _animationLength;              //how much rotating animation will last
        private bool _isRepeatable;                   //is the animation repeatable?

        private bool _running;                        //is the animation running?
        private float _timeElapsed;                   //how much time has elapsed since animation has started?
        private float _currentAngle;                  //current angle state in animation

        //constructors

        public RotateAnimation(float startingAngle, float finishingAngle, float animationLength, bool isRepeatable)
        {
            _startingAngle = startingAngle;
            _finishingAngle = finishingAngle;
            _animationLength = animationLength;
            _isRepeatable = isRepeatable;
        }

        //Animate - needs to be placed in the Update function
        public void Animate(float deltaT)
        {
            //check if animation is running
            if (_running == false) 
            {
                return;
            }

            //add time to the current total
            _timeElapsed = _timeElapsed + deltaT;  

            //check for overrun-check for overlap of _timeElapsed
            if (_timeElapsed >= _animationLength) 
            {
                // The overshoot is carried into the next loop: with a length of 2 and 2.3 elapsed,
                // the next loop starts at 0.3. Only one length is subtracted per frame.
                if (_isRepeatable == true) //if it's repeatable-start again considering time overlap
                {
                    _timeElapsed = _timeElapsed - _animationLength;
                }
                else //if it's not repeatable then set values to animation length and stop the animation
                {
                    _timeElapsed = _animationLength; //prevent overrun
                    _running = false; 

                }
            }

            // This is the fraction played, from 0 to 1. With a length of 2 and 0.5 elapsed it is
            // 0.25, so a 0 to 90 rotation gives 22.5. A length of 0 divides by zero.
            float delta = _timeElapsed / _animationLength; //this tells in percents how long animation has been played
            _currentAngle = ((_finishingAngle - _startingAngle) * delta) + _startingAngle; 
        }

        //check if animation is still running
        public bool IsRunning()
        {
            return _running;
        }

        //"constructor" when we want repeat animation
        public void Init()
        {
            _running = true;          
            _timeElapsed = 0;
        }

        //returns current angle
        public float GetCurrentAngle()
        {
            return _currentAngle;
        }

        /// <summary>
        /// Phaze is a fraction of the length, so 0.5 jumps to the middle. The angle changes only on
        /// the next Animate call, and only while running.
        /// </summary>
        public void SetPhaze(float phaze)
        {
            _timeElapsed = _animationLength * phaze;

        }
    }
}
