/*
 * Wraps another input source and forwards everything unchanged, except that movement is rotated by
 * the view rotation, turning stick-relative movement into world direction.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class RelativeInputSource : IInputSource
    {
        private IInputSource _source;

        /// <summary>
        /// Example: a view yawed 90 degrees turns stick-forward (0,0,1) into (1,0,0).
        /// </summary>
        public Vector3 MoveDirection => _source.ViewDirection * _source.MoveDirection;
        public Quaternion ViewDirection => _source.ViewDirection;
        public InputData.ButtonsEnum Buttons => _source.Buttons;
        public List<AbilityInputData> AbilitiesData => _source.AbilitiesData;

        [Inject]
        public RelativeInputSource(IInputSource source)
        {
            _source = source;
        }

        public void SetRotation(Quaternion q)
        {
            _source.SetRotation(q);
        }

        public void ClearButtons()
        {
            _source.ClearButtons();
        }
    }
}
