/*
 * Represents one player's mark in the top panel. Its colours are fixed at construction from the
 * settings passed in, and SetState switches three state flags so that exactly one is true. The
 * flag setters are private, so SetState is the only way to change them, and all three read false
 * until it is first called.
 */
using System;
using UnityWeld.Binding;
using UnityEngine;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudTopPanelPlayerMarkViewModel : ViewModel
    {
        public byte PlayerId { get; }

        public HudTopPanelPlayerMarkViewModel(byte playerId, MatchUIViewModel.PlayerTopMarkSettings colors)
        {
            PlayerId = playerId;
            GlowColor = colors.GlowColor;
            EmptyColor = colors.EmptyColor;
            ActiveColor = colors.ActiveColor;
        }

        private bool _isInGame;
        private bool _canNotPlay;
        private bool _isInPreparing;

        [Binding]
        public bool CanNotPlay
        {
            get => _canNotPlay;
            private set
            {
                if (value == _canNotPlay) return;
                _canNotPlay = value;
                OnPropertyChanged(nameof(CanNotPlay));
            }
        }

        [Binding]
        public bool IsInPreparing
        {
            get => _isInPreparing;
            private set
            {
                if (value == _isInPreparing) return;
                _isInPreparing = value;
                OnPropertyChanged(nameof(IsInPreparing));
            }
        }

        [Binding]
        public bool IsInGame
        {
            get => _isInGame;
            private set
            {
                if (value == _isInGame) return;
                _isInGame = value;
                OnPropertyChanged(nameof(IsInGame));
            }
        }

        [Binding]
        public Color GlowColor { get; }
        [Binding]
        public Color EmptyColor { get; }
        [Binding]
        public Color ActiveColor { get; }

        /// <summary>
        /// Writes the flags one at a time and each write notifies, so listeners can see an
        /// in-between combination. Going from Disabled to Preparing, CanNotPlay turns false first,
        /// leaving no flag true until IsInPreparing is set. A value outside the three enum names
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetState(State s)
        {
            switch (s)
            {
                case State.Disabled:
                    CanNotPlay = true;
                    IsInPreparing = false;
                    IsInGame = false;
                    break;

                case State.Preparing:
                    CanNotPlay = false;
                    IsInPreparing = true;
                    IsInGame = false;
                    break;

                case State.Active:
                    CanNotPlay = false;
                    IsInPreparing = false;
                    IsInGame = true;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(s), s, null);
            }
        }

        public enum State
        {
            Disabled,
            Preparing,
            Active
        }
    }
}
