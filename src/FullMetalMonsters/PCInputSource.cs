/*
 * Turns PC keyboard and mouse state into button flags and joysticks for the input source. The
 * constructor copies bindings and sensitivity from the config, and the injected Init then splits
 * the bindings. Binds at or above Primary become polled buttons, the rest drive a virtual keyboard
 * joystick, and the mouse drives the view pane. DoUpdate polls each button key every tick before
 * the base update.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using FullMetalMonsters.Core;
using FullMetalMonsters.Configs;
using InputData = FullMetalMonsters.Core.InputData;

namespace FullMetalMonsters
{
namespace UI
{
	public class PCInputSource : InputSource
	{
		[Inject]
		public PCInputSource(PCInputConfig config)
		{
			_bindings = config.Bindings;
			_mouseSensitivity = config.MouseSensitivity;
		}
		
		private List<KeyboardBinding> _bindings;
		private float _mouseSensitivity;
		public override List<AbilityInputData> AbilitiesData {get;} = new List<AbilityInputData>();

		private InputData.ButtonsEnum _buttons;
		private readonly List<KeyboardBinding> _buttonsList = new List<KeyboardBinding>();

		[Inject]
		public override void Init(UpdateService update, InputViewConfig config, MatchSettings set)
		{
			base.Init(update, config, set);

			// Relies on the Binds ordering: values from Primary upward are buttons, lower values
			// are movement keys.
			var list = _bindings.FindAll(b => b.Bind >= Binds.Primary);
			foreach(var a in list)
			{
				_buttonsList.Add(a);
			}

			InjectJoysticks(new MouseViewPane(_mouseSensitivity), new VirtualKeyboardJoystick(_bindings.FindAll(b => b.Bind < Binds.Primary)));
		}

		private void AddToEnum(bool pressed, InputData.ButtonsEnum val)
		{
			// Keeps the flags value returned by Set for this button and pressed state.
			_buttons = _buttons.Set(val, pressed);
		}

		public override void DoUpdate(float delta)
		{
			foreach(var code in _buttonsList)
			{
				bool pressed = Input.GetKey(code.Code);
				
				// Binds other than these four are polled but change no flag.
				switch(code.Bind)
				{
					case Binds.Primary:
						AddToEnum(pressed, InputData.ButtonsEnum.SustainWeapon);
					break;
					case Binds.Secondary:
						AddToEnum(pressed, InputData.ButtonsEnum.BurstWeapon);
					break;
					case Binds.Ability:
						AddToEnum(pressed, InputData.ButtonsEnum.Ability1);
					break;
					case Binds.ControlType:
						AddToEnum(pressed, InputData.ButtonsEnum.ControlType);
						break;
				}
			}
			

			base.DoUpdate(delta);
		}

		/// <summary>
		/// Flags stay at None until the next DoUpdate polls the keys again.
		/// </summary>
		public override void ClearButtons()
		{
			_buttons = InputData.ButtonsEnum.None;
		}

		public override InputData.ButtonsEnum Buttons
		{
			get
			{
				return _buttons;
			}
		}
	}
}
}
