/*
 * Shows a loading overlay that survives scene loads and, when a promise is tracked, drives a
 * progress slider and percentage text from it. One instance is kept in a static field, so GetVm
 * either reuses it or instantiates the given prefab. Show activates the overlay and returns a
 * handle. Look on that handle shows the progress widgets, and Dispose hides the overlay again.
 * ExecuteWithLoading runs this sequence around a promise and hides the overlay through the
 * dispatcher once the promise settles, whether it resolves or rejects.
 */
using System;
using RSG;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace FullMetalMonsters.Meta.Ui
{
	public class LoadingViewModel : ViewModelMonoBehaviour
	{
		[Inject]
		private Dispatcher _dispatcher;
		[SerializeField]
		private GameObject _targetGameObject;
		[SerializeField]
		private Slider _progress;
		[SerializeField]
		private Text _progresstext;

		internal static LoadingViewModel instance;

		private void Awake()
		{
			// The last instance to wake replaces any earlier one, and the target object is kept
			// across scene changes.
			instance = this;
			DontDestroyOnLoad(_targetGameObject);
		}

		private void OnDestroy()
		{
			// Only clears the static field when it still points to this instance, so destroying an
			// older duplicate leaves the newer one registered.
			if (instance == this)
			{
				instance = null;
			}
		}
		
		public static LoadingViewModel GetVm(GameObject resource, Transform root)
		{
			if (instance != null)
			{
				return instance;
			}
			return Instantiate(resource, root).GetComponent<LoadingViewModel>();
		}

		public ILoading Show()
		{
			return new GameObjectDisabler(_targetGameObject, _progress,_progresstext);
		}

		/// <summary>
		/// The constructor resets the slider to the 0..1 range and the text to zero and keeps both
		/// hidden until Look is called.
		/// </summary>
		private class GameObjectDisabler : ILoading
		{
			private readonly GameObject _o;
			private readonly Slider _progress;
			private readonly Text _progressText;

			public GameObjectDisabler(GameObject o, Slider progress, Text progresstext)
			{
				_o = o;

				if (progress != null)
				{
					_progress = progress;
					_progress.gameObject.SetActive(false);
					_progress.minValue = 0f;
					_progress.maxValue = 1f;
					_progress.value = 0f;
				}

				if (progresstext != null)
				{
					_progressText = progresstext;
					_progressText.gameObject.SetActive(false);
					_progressText.text = "0 %";
				}

				_o.SetActive(true);
			}

			public void Dispose()
			{
				_o.SetActive(false);
			}

			public void ReportProgress(float progress)
			{
				if (_progress != null)
				{
					// With the 0..1 range set above, the value passes through unchanged, and 0.456
					// prints as "46 %".
					_progress.normalizedValue = progress;
				}
				if (_progressText != null)
				{
					_progressText.text = $"{progress * 100f:F0} %";
				}
			}

			public IPromise Look(IPromise promise)
			{
				if (_progress != null)
				{
					_progress.gameObject.SetActive(true);
				}
				if (_progressText != null)
				{
					_progressText.gameObject.SetActive(true);
				}
				ReportProgress(0f);
				// Shows zero first so stale text never appears before the first progress report
				// arrives.
				return promise.Progress(ReportProgress);
			}
		}

		public void ExecuteWithLoading(Func<IPromise> promiseGet)
		{
			var d = Show();
			promiseGet().Finally(()=>
			{
				_dispatcher.Invoke(d.Dispose);
			}).Done();
		}
	}


}
