/*
 * Merges touch and PC input into one source. Buttons are OR-ed, the camera and move joysticks are
 * summed through InputJoystickWrapper, and abilities come from the first source that has any.
 * InitInputs runs by Zenject method injection and must come before any other member, since they
 * all read _sources.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using Zenject;

public class ComplexInputWrapper : InputSource
{
    List<IInputSource> _sources;

    [Inject]
    public void InitInputs(TouchInputSource touchInput, PCInputSource pcInput)
    {
        _sources = new List<IInputSource>() { touchInput, pcInput };
        InputJoystickWrapper camera = new InputJoystickWrapper(new List<IJoystick2Axis>
        {
            touchInput.CameraViewJoystick, pcInput.CameraViewJoystick
        });
        InputJoystickWrapper move = new InputJoystickWrapper(new List <IJoystick2Axis>
        {
            touchInput.MoveJoystick, pcInput.MoveJoystick
        });
        InjectJoysticks(camera, move);
    }

    public override InputData.ButtonsEnum Buttons
    {
        get
        {
            InputData.ButtonsEnum buttons = InputData.ButtonsEnum.None;
            _sources.ForEach(s => { buttons |= s.Buttons; });
            return buttons;
        }
    }

    public override List<AbilityInputData> AbilitiesData
    {
        get
        {
            // Touch is checked before PC, so it wins when both report abilities; if neither does,
            // a new empty list is returned.
            foreach(IInputSource source in _sources)
            {
                if(source.AbilitiesData.Count > 0)
                {
                    return source.AbilitiesData;
                }
            }
            return new List<AbilityInputData>();
        }
    }

    public override void ClearButtons()
    {
        _sources.ForEach(s =>
            { s.ClearButtons(); }
        );
    }
}
