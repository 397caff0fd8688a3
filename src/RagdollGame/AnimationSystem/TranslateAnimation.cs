using UnityEngine;

namespace RagdollGame.AnimationSystem
{
    /// <summary>
    /// The position is linear in time between two screen points. When repeatable, it jumps back to
    /// the start after each run.
    /// </summary>
    public class TranslateAnimation : IGUIAnimation   //translate animation moves object from one position to the other
    {
        //those positions are vectors - (0, 0) is in the bottom-left corner of screen
        private Vector2 _startPosition;                     //this position object will be moved from
        private Vector2 _endPosition;                       //this position object will be moved to
        private float _animationLength;                    //how much does last one animation
        private bool _isRepeatable;                        //must animation be replayed again?

        //changable vars
        private bool _running;                             //animation's state
        private float _timeElapsed;                        //time elapsed from the beginning of animation
        private Vector2 _currentPosition = new Vector2();  //current position of object

        //constructor
        public TranslateAnimation(Vector2 startPosition, Vector2 endPosition, float animationLength, bool isRepeatable)
        {
            _startPosition = startPosition;
            _endPosition = endPosition;
            _animationLength = animationLength;
            _isRepeatable = isRepeatable;
            _currentPosition = startPosition;
        }

        //Animate func must be placed in Update function 
        public void Animate(float deltaT)
        {
            //is animation running?
            if (_running == false)
            {
                return;
            }

            //add time to the current total
            _timeElapsed = _timeElapsed + deltaT;  

            //check for overrun-check for overlap of _timeElapsed
            if (_timeElapsed >= _animationLength) 
            {
                // The leftover time starts the next loop. The position is recomputed from it, so
                // this frame shows a point near the start rather than the end.
                if (_isRepeatable == true)                           //animation is reapeatable
                {
                    _timeElapsed = _timeElapsed - _animationLength;  //count new _timeElapsed

                    //count _currentPosition again
                    float deltaLast = _timeElapsed / _animationLength;
                    _currentPosition.x = ((_endPosition.x - _startPosition.x) * deltaLast) + _startPosition.x;
                    _currentPosition.y = ((_endPosition.y - _startPosition.y) * deltaLast) + _startPosition.y;

                }
                else                                              //animation isn't reapeatable
                {
                    // Only the position is clamped. _timeElapsed keeps the overshoot, unlike in
                    // the rotate and scale animations.
                    _running = false;                             //stop animation
                    _currentPosition = _endPosition;              //count final position

                }
            }
            else      //animation don't need any correction
            {
                // For example, going from (0,0) to (100,50) over 2 s, a time of 0.5 gives 0.25 and
                // a position of (25,12.5).
                float delta = _timeElapsed / _animationLength;                                 //how long the animation has been played?
                                                                                               //in percents -> 1 representes the end of animation

                _currentPosition.x = ((_endPosition.x - _startPosition.x) * delta) + _startPosition.x; //count current position in x pos
                _currentPosition.y = ((_endPosition.y - _startPosition.y) * delta) + _startPosition.y; //and y pos
            }
        }

        //GUI needs to know where must it draw an object
        public Vector2 GetCurrentPosition()
        {
            return _currentPosition;
        }

        //is animation running?
        public bool IsRunning()
        {
            return _running;
        }

        //"constructor" when animation will be repeatable
        public void Init()
        {
            // _currentPosition is not reset, so the previous position is returned until the first
            // Animate.
            _timeElapsed = 0;
            _running = true;
        }

        public void SetPhaze(float phaze)
        {
            // The position follows only on the next Animate while running.
            _timeElapsed = _animationLength * phaze;
        }

        public Vector2 GetStartingPosition()
        {
            return _startPosition;
        }

        public Vector2 GetEndingPosition()
        {
            return _endPosition;
        }
    }
}
