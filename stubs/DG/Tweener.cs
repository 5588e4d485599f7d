// Stand-in for DOTween's Tweener (DG.Tweening): a tween that, once played, jumps to its end value at once, then completes and is killed.
using System;

namespace DG.Tweening
{
    public class Tweener
    {
        private readonly Action _finish;
        private bool _active = true;

        public TweenCallback onComplete;

        public TweenCallback onKill;

        internal Tweener(Action finish)
        {
            _finish = finish;
        }

        public Tweener Play()
        {
            Kill(true);
            return this;
        }

        public bool IsActive()
        {
            return _active;
        }

        public void Kill(bool complete = false)
        {
            if (!_active)
            {
                return;
            }
            _active = false;
            if (complete)
            {
                _finish();
                onComplete?.Invoke();
            }
            onKill?.Invoke();
        }
    }
}
