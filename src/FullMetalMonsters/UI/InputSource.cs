/*
 * Abstract input base that turns two virtual joysticks into movement and camera-view input.
 * Injection stores the match settings and vertical aiming limits and adds the instance to the
 * update service's queue, which Dispose later leaves. Each update adds the view joystick's axes,
 * scaled by camera sensitivity, to yaw and pitch. Yaw is then wrapped into 0 to 360 and pitch
 * clamped. InjectJoysticks must run before the first update or MoveDirection read, because both
 * read the joysticks. Subclasses supply the buttons and ability data.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;
using FullMetalMonsters.Configs;
using System;

namespace FullMetalMonsters.UI {
    public abstract class InputSource : IInputSource, IUpdatable, IDisposable
    {
        public abstract InputData.ButtonsEnum Buttons { get; }
        public abstract List<AbilityInputData> AbilitiesData { get; }
        UpdateService _update;

        protected float _angleX;
        protected float _angleY;
        /// <summary>
        /// x holds the minimum and y the maximum vertical aiming angle, in degrees, used by the
        /// pitch clamp.
        /// </summary>
        private Vector2 _angleRestrictions = new Vector2 (0, 0);
        IJoystick2Axis _viewPane;
        IJoystick2Axis _moveJoystick;
        MatchSettings _settings;

        public abstract void ClearButtons();

        [Zenject.Inject]
        public virtual void Init(UpdateService update, InputViewConfig config, MatchSettings settings) {
            _settings = settings;
            _update = update;
            _update.AddToUpdateQueue(this);
            _angleRestrictions = new Vector2(config.MinVerticalAimingAngle, config.MaxVerticalAimingAngle);
        }

        public void InjectJoysticks(IJoystick2Axis view, IJoystick2Axis move){
            _viewPane = view;
            _moveJoystick = move;
        }

        public void Dispose()
        {
            _update.RemoveFromUpdateQueue(this);
        }

        public IJoystick2Axis CameraViewJoystick => _viewPane;
        public IJoystick2Axis MoveJoystick => _moveJoystick;
        public Vector3 MoveDirection => new Vector3( _moveJoystick.XAxis, 0, _moveJoystick.YAxis );
        public Vector3 AimingPosition => Vector3.zero;
        /// <summary>
        /// Pitch about X, then yaw about Y, with no roll.
        /// </summary>
        public Quaternion ViewDirection => Quaternion.Euler(_angleY, _angleX, 0);

        public void SetRotation(Quaternion q)
        {
            // DeltaAngle maps the 0 to 360 Euler pitch into -180 to 180, so a rotation reading 350
            // becomes -10 and stays compatible with the clamp range.
            _angleY = Mathf.DeltaAngle(0f, q.eulerAngles.x);
            _angleX = q.eulerAngles.y;
        }


        public virtual void DoUpdate(float delta)
        {
            _angleX += _viewPane.XAxis * _settings.CameraSensitivity;
            // Subtracted, so pushing the view joystick up lowers pitch, which with Unity's X
            // rotation tilts the view upward.
            _angleY -= _viewPane.YAxis * _settings.CameraSensitivity;
            
            // Only one wrap step per frame, e.g. 355 plus 10 becomes 5, which suffices while a
            // single frame's change stays under 360.
            if(_angleX > 360){
                _angleX -= 360;
            }

            if(_angleX < 0){
                _angleX += 360;
            }

            _angleY = Mathf.Clamp(_angleY, _angleRestrictions.x, _angleRestrictions.y);
        }

        public int UpdateQueue => -100;
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
