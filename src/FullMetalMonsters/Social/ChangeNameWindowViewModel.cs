/*
 * Backs the rename popup. Show puts the current nickname in the placeholder and clears the typed
 * name and any error. ChangeName passes the typed name to the profile editor for checking.
 * Validate then either applies the rename or puts the matching error key into LidError for the
 * view.
 */
using System.Collections.Generic;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using static FullMetalMonsters.Meta.Protocol.CheckNicknameResponse.Types;

namespace FullMetalMonsters.Social
{
    public abstract class ChangeNameWindowViewModel : BaseScreenUiViewModel
    {
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private IProfileEditor _profileEditor;
        
        protected PlayerProfile Profile => _profileProvider.Profile;

        /// <summary>
        /// Maps each rejection code to the text key shown through LidError. Validate indexes this
        /// map directly, so every non-Ok code the check can return needs an entry here.
        /// </summary>
        private Dictionary<Error, string> _errorDescs = new Dictionary<Error, string>
        {
            { Error.LongName, "popup_change_name_longname" },
            { Error.ShortName, "popup_change_name_shortname" },
            { Error.BadSymbols, "popup_change_name_symbols" },
            { Error.AlreadyUsed, "popup_change_name_used" },
            { Error.Profanity, "popup_change_name_censored" },
        };

        public override void Show()
        {
            // The reset runs on every show, so input or an error from an earlier attempt never
            // carries over. base.Show runs last, so the view opens with these values.
            this.AllProperiesChange();
            Placeholder = Profile.Nickname;
            Name = string.Empty;
            LidError = string.Empty;
            base.Show();
        }

        [Binding]
        public string UserId => Profile.PlayerId;

        [Binding] public string Title => "popup_change_name_title";
        [Binding] public string Text => "popup_change_name_desc";

        private string _placeholder;

        [Binding]
        public string Placeholder
        {
            get => _placeholder;
            // Skipping an equal value keeps the binding from getting change notices when nothing
            // changed. Name and LidError use the same pattern.
            set
            {
                if (value == _placeholder)
                {
                    return;
                }

                _placeholder = value;
                OnPropertyChanged();
            }
        }
        
        private string _name;

        [Binding]
        public string Name
        {
            get => _name;
            set
            {
                if (value == _name)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged();
            }
        }
        
        private string _lidError;

        [Binding]
        public string LidError
        {
            get => _lidError;
            set
            {
                if (value == _lidError)
                {
                    return;
                }

                _lidError = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public void ChangeName()
        {
            // Chains the check result into Validate. Name is read again inside Validate, after the
            // check has resolved.
            _profileEditor.CheckNickname(Name).Then(Validate).Done();
        }

        private IPromise Validate(Error code)
        {
            if (code == Error.Ok)
            {
              return  _profileEditor.ChangeNickname(Name);
            }

            LidError = _errorDescs[code];
            return  Promise.Resolved();
        }
    }
}
