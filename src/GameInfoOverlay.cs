/*
 * Holds game info text for UnityWeld binding; setting GameInfo raises a change notification, while
 * Region and FullInfo just store values.
 */
using FullMetalMonsters.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityWeld.Binding;

[Binding]
public class GameInfoOverlay : ViewModelMonoBehaviour {

	private string _gameInfo;
	private string _region;

	public string FullInfo { get; private set; }

	[Binding]
	public string GameInfo {
		get { return _gameInfo; }
		set {
			_gameInfo = value;
			// The string must match the property name or bound views won't refresh.
			OnPropertyChanged("GameInfo");
		}
	}

	public string Region {
		get { return _region; }
		set { _region = value; }
	}
}
