/*
 * Lists the daily quests as one clickable view per quest model and shows or hides the window with
 * animations. Initialize builds the views; Show sets interactivity, plays the appearance
 * animation, marks quests as reviewed and snapshots which quests are complete. Clicking a view
 * whose quest is complete opens the reward window with that view's FinishQuest as its callback.
 * The close button goes through Hide and then raises Closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
	public class DailyQuestsWindow : MonoBehaviour
	{
		[SerializeField]
		private Transform _container;
		[SerializeField]
		private Animator _containerAnimator;
		[SerializeField]
		private DailyQuestView _buttonPrefab;
		[SerializeField]
		private ButtonComponent _closeButton;
		[SerializeField]
		private GameObject _clickBlocker;
		[SerializeField]
		private DialogWindow _discardDialog;
		[SerializeField]
		private RewardWindows.DailyQuestRewardWindow _rewardWindow;
		[SerializeField]
		private TutorialController _tutorialController;
		private IEnumerator _hideWindowCoroutinePointer;
		/// <summary>
		/// The capacity is only a starting size; Initialize adds one view per quest model.
		/// </summary>
		private readonly List<DailyQuestView> _views = new List<DailyQuestView>(DailyQuestsManager.MaxDailyQuestsCount);
		private bool _isInteractive;

		public event Action Closed;

		public bool IsShown { get; private set; }
		public IEnumerable<DailyQuestModel> ViewModels
		{
			// Evaluated lazily on each enumeration, so it reflects the views' current models and
			// skips views that have none.
			get { return _views.Where(v => v.Model != null).Select(v => v.Model); }
		}
		public IEnumerable<DailyQuestModel> DisplayedCompleteModels { get; private set; }

		
		public static bool WasDisplayed { get; set; }

		public DailyQuestView GetViewByModel(DailyQuestModel model)
		{
			return _views.FirstOrDefault(v => ReferenceEquals(v.Model, model));
		}

		private void OnEnable()
		{
			_closeButton.Click += OnCloseButtonClicked;
			// Show sets _isInteractive before activating the object, so this loop applies the new
			// value to every view.
			foreach (var view in _views)
			{
				view.IsInteractable = _isInteractive;
			}
		}

		private void OnDisable()
		{
			_closeButton.Click -= OnCloseButtonClicked;
		}

		public void Initialize()
		{
			for (var i = 0; i < DailyQuestsManager.DailyQuestsModels.Count(); i++)
			{
				_views.Add(Instantiate(_buttonPrefab));
				_views[i].transform.SetParent(_container,false);
				// Index is the view's position, 0 for the first quest model.
				_views[i].Index = i;
				_views[i].DiscardDialog = _discardDialog;
				_views[i].gameObject.SetActive(true);
				_views[i].Initialize();
				_views[i].Click += OnViewClick;
			}
			// ToList freezes the result, so quests completed later don't change it until Show
			// takes a new snapshot.
			DisplayedCompleteModels = ViewModels.Where(m => m.IsComplete).ToList();
		}

		private void OnViewClick(ButtonComponent buttonComponent)
		{
			var view = _views.FirstOrDefault(v => v == buttonComponent);
			if (view == null)
			{
				Debug.LogError("Unable to find view, request ignored!");
				return;
			}

			if (view.Model != null && view.Model.IsComplete)
			{
				_rewardWindow.Show(view.FinishQuest);
			}
		}

		private void OnCloseButtonClicked(ButtonComponent buttonComponent)
		{
			Hide();
			Closed.SafeInvoke();
		}

		public void Show(bool isInteractive = true)
		{
			_isInteractive = isInteractive;
			gameObject.SetActive(true);
			_clickBlocker.SetActive(isInteractive);
			// Stops a pending delayed deactivation left by an earlier animated Hide, which would
			// otherwise switch the reopened window off.
			CoroutinesHolder.Stop(ref _hideWindowCoroutinePointer);
			_containerAnimator.Play("Appearance");
			if (isInteractive)
			{
				_closeButton.Show();
			}
			else
			{
				_closeButton.Hide(true);
			}
			IsShown = true;
			GameData.DailyQuests.HasUnreviewedQuests = false;
			DisplayedCompleteModels = ViewModels.Where(m => m.IsComplete).ToList();
			_tutorialController.LaunchTutorial();
			WasDisplayed = true;
		}

		public void Hide(bool immediate = false)
		{
			_clickBlocker.SetActive(false);
			if (immediate)
			{
				gameObject.SetActive(false);
			}
			else
			{
				_containerAnimator.Play("Disappearance");
				// The object is switched off two seconds after the disappearance animation starts;
				// the pointer is cleared so a later Show has nothing left to stop.
				CoroutinesHolder.AfterSeconds(ref _hideWindowCoroutinePointer, 2, () =>
				{
					gameObject.SetActive(false);
					_hideWindowCoroutinePointer = null;
				});
			}
			_closeButton.Hide(immediate);
			IsShown = false;
		}
	}
}
