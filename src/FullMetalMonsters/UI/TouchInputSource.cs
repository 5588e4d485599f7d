/*
 * An InputSource backed by an on-screen touch view. Buttons and ability data are read straight
 * from the view, and clearing buttons writes None back to the view. Init first runs the base setup
 * and then hands the view's look and move joysticks to the base class.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class TouchInputSource : InputSource
    {
        private readonly ITouchInputView _inputView;

        [Inject]
        public TouchInputSource(ITouchInputView view)
        {
            _inputView = view;
        }


        [Inject]
        public override void Init(UpdateService update, InputViewConfig config, MatchSettings setting)
        {
            base.Init(update, config, setting);
            InjectJoysticks(_inputView.View, _inputView.Move);
        }


        public override InputData.ButtonsEnum Buttons => _inputView.Buttons;

        public override List<AbilityInputData> AbilitiesData => _inputView.AbilitiesData;

        public override void ClearButtons()
        {
            // Resetting on the view itself means the next read of Buttons returns nothing until
            // the view records new presses.
            _inputView.Buttons = InputData.ButtonsEnum.None;
        }
    }
}
