/*
 * Drives one daily quest slot, chosen by Index, as a fillable button. With a quest model, the fill
 * is Counter over RequiredCounterValue, eased towards new progress along a curve. The additional
 * crowns button then either claims a finished quest or skips the rest for crowns. Without a model,
 * the slot counts down to the next quest, fills by elapsed time, and sells an early renewal for
 * crowns. Model swaps go through ChangeDisplayedData, which flashes the button and assigns the new
 * entry from DailyQuestsManager once the animation completes.
 */
using System;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Windows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public sealed class DailyQuestView : FillableButton
    {
        [SerializeField]
        private TextLocalizator _titleLabel;

        [SerializeField]
        private string _nextQuestIn;

        [SerializeField]
        private TextMeshProUGUI _informationLabel;

        [SerializeField]
        private string _timerFormat;

        [SerializeField]
        private string _progressFormat;

        [SerializeField]
        private AnimationCurve _fillCurve;

        [SerializeField]
        private TextMeshProUGUI _renewPrice;

        [SerializeField]
        private GameObject _priceGroup;

        [SerializeField]
        private TextLocalizator _crownsTitle;

        [SerializeField]
        private string _nowLocalizationKey;

        [SerializeField]
        private string _skipLocalizationKey;

        [SerializeField]
        private string _getLocalizationKey;

        /// <summary>
        /// Fill at the last model assignment or disable; Update eases from here towards the real
        /// ratio.
        /// </summary>
        private float _initialProgress;

        private float _progressUpdatedTimestamp;

        private DailyQuestModel _model; 

        public int Index { get; set; }

        public DailyQuestModel Model
        {
            get { return _model; }
            // A model sets the title and sets the fill to its ratio, so a counter of 3 out of 10
            // gives 0.3. Null shows the next-quest title and an empty fill. In both cases the
            // additional button follows interactability.
            private set
            {
                _model = value;

                if (_model == null)
                {
                    Progress.Value = 0;
                    _titleLabel.SetLocalizationKey(_nextQuestIn);
                }
                else
                {
                    _model = value;
                    _titleLabel.SetLocalizationKey(_model.Description.Title);
                    Progress.Value = (float)_model.Counter / _model.Description.RequiredCounterValue;
                    _initialProgress = Progress.Value;
                }

                AdditionalButton.gameObject.SetActive(IsInteractable);
            }
        }

        public DialogWindow DiscardDialog { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            UpdateView();
        }

        private void UpdateView()
        {
            if (Model == null)
            {
                // Model is null here, so this just takes the slot's entry from DailyQuestsManager,
                // which may itself be null.
                Model = Model == DailyQuestsManager.DailyQuestsModels.ElementAt(Index)
                    ? null
                    : DailyQuestsManager.DailyQuestsModels.ElementAt(Index);
            }
            else
            {
                // With a model already set, the fill restarts from the saved start and the
                // timestamp resets, so Update replays the easing.
                Progress.Value = _initialProgress;
                _progressUpdatedTimestamp = Time.time;
            }
        }

        private void ChangeDisplayedData(DailyQuestModel model)
        {
            ButtonAnimator.SetTrigger("Flash");
            // Callers disable Update first. The new model is assigned and Update re-enabled only
            // after the Flash animation finishes.
            CoroutinesHolder.AfterNewAnimationComplete(ButtonAnimator, 0.5f,
                () =>
                {
                    Model = model;
                    enabled = true;
                });
        }

        private void OnCrownsClick()
        {
            if (Model != null)
            {
                if (Model.IsComplete)
                {
                    OnButtonClick();
                }
                else
                {
                    // The skip price is the unfinished share divided by 0.1, rounded up. With 1 of
                    // 3 done, about 0.667 is left, which gives 6.67 and so 7 crowns.
                    var price = Mathf.CeilToInt(
                        (float)(Model.Description.RequiredCounterValue - Model.Counter) /
                        Model.Description.RequiredCounterValue / 0.1f);
                    if (price > GameData.Resources.Crowns)
                    {
                        NotEnoughCrownsScreen.Instance.Appear(ResourceType.Crowns);
                        return;
                    }

                    GameData.Resources.Crowns.Value -= price;
                    Model.PurchaseQuest();
                }
            }
            else
            {
                // Renewal costs one crown per started 20 minutes left, so 65 minutes left costs 4
                // crowns.
                var price = Mathf.CeilToInt((float)(GameData.DailyQuests.GetNextDailyQuestDateTime(Index) - UnbiasedTime.Instance.Now()).TotalMinutes / 20f);
                if (price > GameData.Resources.Crowns)
                {
                    NotEnoughCrownsScreen.Instance.Appear(ResourceType.Crowns);
                    return;
                }

                GameData.Resources.Crowns.Value -= price;
                DailyQuestsManager.Discard(Index);
                enabled = false;
                ChangeDisplayedData(DailyQuestsManager.DailyQuestsModels.ElementAt(Index));
            }
        }

        public void FinishQuest()
        {
            DailyQuestsManager.FinilizeQuest(Index);
            ChangeDisplayedData(DailyQuestsManager.DailyQuestsModels.ElementAt(Index));
        }

        protected override void ProgressOnChanged(float value)
        {
            base.ProgressOnChanged(value);
            if (Model == null) return;

            // Shows whole units done: a fill of 0.45 on a 10-step quest formats 4 and 10.
            _informationLabel.text = string.Format(_progressFormat, Mathf.FloorToInt(value * Model.Description.RequiredCounterValue), Model.Description.RequiredCounterValue);
        }

        protected override void OnAdditionalButtonClick()
        {
            OnCrownsClick();
        }

        protected override void IsFilledOnChanged(bool isFilled)
        {
            // The base handler sets interactability from the fill. Saving and restoring it keeps
            // the slot's own value, and the additional button follows that value.
            var isInteractable = IsInteractable;
            base.IsFilledOnChanged(isFilled);
            IsInteractable = isInteractable;
            AdditionalButton.gameObject.SetActive(IsInteractable);
        }

        protected override void OnEnable()
        {
            UpdateView();
            base.OnEnable();
            AdditionalButton.gameObject.SetActive(IsInteractable);

            // Updated plays when the model reports an update and the shown fill is still behind
            // its counter.
            if (Model != null && Model.IsUpdated && (Progress.Value < (float)Model.Counter / Model.Description.RequiredCounterValue))
            {
                ButtonAnimator.SetTrigger("Updated");
            }
        }

        protected override void Update()
        {
            if (Model == null)
            {
                var remainingTime = GameData.DailyQuests.GetNextDailyQuestDateTime(Index) - UnbiasedTime.Instance.Now();
                _informationLabel.text = string.Format(_timerFormat, remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
                _renewPrice.text = Mathf.CeilToInt((float)remainingTime.TotalMinutes / 20f).ToString();
                _priceGroup.SetActive(true);

                // Once the next quest time has passed, Update stops and the slot swaps to its new
                // entry.
                if (remainingTime.TotalSeconds < 0)
                {
                    enabled = false;
                    ChangeDisplayedData(DailyQuestsManager.DailyQuestsModels.ElementAt(Index));
                }

                _crownsTitle.SetLocalizationKey(_nowLocalizationKey);
                // The fill is the elapsed share of the wait: 250 seconds left of a 1000-second gap
                // gives 0.75.
                Progress.Value = 1 - (float)remainingTime.TotalSeconds / DailyQuestsManager.SecondsBetweenQuests;
            }
            else
            {
                var progress = (float)Model.Counter / Model.Description.RequiredCounterValue;
                if (Progress.Value < progress)
                {
                    // The curve turns the seconds since the restart into a blend factor. Idle
                    // fires once the fill reaches the real ratio.
                    Progress.Value = Mathf.Lerp(_initialProgress, progress, _fillCurve.Evaluate(Time.time - _progressUpdatedTimestamp));
                    if (Progress.Value >= progress)
                    {
                        ButtonAnimator.SetTrigger("Idle");
                    }
                }

                if (Model.IsComplete)
                {
                    _crownsTitle.SetLocalizationKey(_getLocalizationKey);
                    _priceGroup.SetActive(false);
                }
                else
                {
                    _crownsTitle.SetLocalizationKey(_skipLocalizationKey);
                    _renewPrice.text = Mathf.CeilToInt((float)(Model.Description.RequiredCounterValue - Model.Counter) / Model.Description.RequiredCounterValue / 0.1f).ToString();
                    _priceGroup.SetActive(true);
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (Model != null)
            {
                // The fill snaps to the real ratio and becomes the new start, so the next enable
                // only eases through progress gained while hidden.
                Progress.Value = (float)Model.Counter / Model.Description.RequiredCounterValue;
                _initialProgress = Progress.Value;
            }
        }
    }
}
