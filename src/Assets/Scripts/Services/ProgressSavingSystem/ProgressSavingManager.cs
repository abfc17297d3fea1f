/*
 * Keeps local game progress and a cloud copy in step. TryToSyncProgress loads the cloud copy
 * through IProgressSavingSystem under a timeout. If the cloud copy belongs to another account or
 * is ahead in any field, the player chooses in a dialog; otherwise local values are copied into
 * the cloud copy and saved. ApplyAndSaveProgress saves a chosen progress and writes it into local
 * game state. Both timeouts share _abortPointer, which the completion callbacks stop, and on
 * expiry they call Abort so a late reply is ignored; the constructor hooks RoundFinished so a sync
 * is tried after every round.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.ProgressSavingSystem;
using UnityEngine;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
	public class ProgressSavingManager
	{
		private readonly float _timeout;
		private readonly IProgressSavingSystem _progressSavingSystem;
		/// <summary>
		/// Handle of the pending timeout coroutine, shared by both sync paths and cleared when it
		/// fires or is stopped.
		/// </summary>
		private IEnumerator _abortPointer;

		public ProgressSavingManager(float timeout)
		{
			_progressSavingSystem = new SocialProgressSavingSystem();
			GameController.RoundFinished += OnRoundFinished;
			_timeout = timeout;
		}

		/// <summary>
		/// Needed when the manager is dropped, because the static RoundFinished event otherwise
		/// keeps referencing it and keeps starting syncs.
		/// </summary>
		public void Dispose()
		{
			GameController.RoundFinished -= OnRoundFinished;
		}

		/// <summary>
		/// Reports false when sync is off and not forced, loading fails, the timeout fires or the
		/// player declines a dialog, and true when the cloud already matched or the automatic save
		/// succeeded; after a dialog choice, ApplyAndSaveProgress reports the result.
		/// </summary>
		public void TryToSyncProgress(bool showLoadingScreen = false, bool forceSync = false, Action<bool> callback = null)
		{
			if (GameData.ProgressSynchronization.GameProgressIsSyncActivated || forceSync)
			{
				ProgressSavingSystemController.WaitingScreen.SetActive(showLoadingScreen);
				CoroutinesHolder.AfterSeconds(ref _abortPointer, _timeout, () =>
				{
					Debug.Log(string.Format("Aborting (timeout: {0})", _timeout));
					_abortPointer = null;
					_progressSavingSystem.Abort();
					callback.SafeInvoke(false);
					ProgressSavingSystemController.WaitingScreen.SetActive(false);
					// Only a sync that showed the loading screen, such as one the player asked
					// for, reports failure in a window; the sync after a round fails silently.
					if (showLoadingScreen)
					{
						ProgressSavingSystemController.SyncronizationFailedWindow.Show();
					}
				});

				_progressSavingSystem.Load((result, cloudGameProgress) =>
				{
					// Reaching here means the reply beat the timeout, so the pending abort is
					// cancelled.
					CoroutinesHolder.Stop(ref _abortPointer);
					ProgressSavingSystemController.WaitingScreen.SetActive(false);

					if (result)
					{
						// A non-empty stored account id that differs from the signed-in user means
						// the cloud copy belongs to another account; an empty stored id means no
						// account was linked yet and goes on to the merge.
						if (_progressSavingSystem.UserId != GameData.ProgressSynchronization.GameProgressSyncAccountId &&
						    !string.IsNullOrEmpty(GameData.ProgressSynchronization.GameProgressSyncAccountId))
						{
							ProgressSavingSystemController.AccountsMismatchDialog.Display(_progressSavingSystem.Username, GameData.ProgressSynchronization.GameProgressSyncAccountName, GameProgress.Local, cloudGameProgress,
								(progress, isResetRequired) =>
								{
									// The dialog's flag decides whether anything is applied, while
									// the flag passed on is whether the chosen progress is the
									// cloud copy, which triggers the local reset.
									if (isResetRequired)
									{
										ApplyAndSaveProgress(cloudGameProgress == progress, progress, callback);
									}
									else
									{
										// A null choice turns automatic sync off, so round-end
										// syncs stop until it is reactivated.
										if (progress == null)
										{
											GameData.ProgressSynchronization.GameProgressIsSyncActivated = false;
										}

										callback.SafeInvoke(false);
									}
								});
						}
						else
						{
							// Local values are read once so that the conflict test and the merge
							// below compare the same numbers.
							var updated = false;
							var localHighScore = GameData.Highscore;
							var localHelmetsIds = GameData.Characters.Collected;
							var localCastleLevel = GameData.Tower.CurrentLevel;
							var localGameSessionsAmount = GameSettings.GameSessionsAmount;
							var localReceivedKignsChestsAmount = GameSettings.KingChestsAmount;
							var localNextGiftTime = GameData.NextGiftTime;
							var localIsTowerGiftChestOpened = GameData.IsTowerGiftChestOpened;

							if (string.IsNullOrEmpty(GameData.ProgressSynchronization.GameProgressSyncAccountId))
							{
								Debug.Log("UserId not set!");
								// With no linked account, the cloud copy is saved even if nothing
								// differs, which also records the account id and name.
								updated = true;
							}

							// Example: cloud helmets {1, 2, 5} and local {1, 2} leave {5}, so the
							// cloud holds a helmet that is missing locally.
							var userHasMoreHelmetsInCloud = cloudGameProgress.AvailableHelmetsIds.Except(localHelmetsIds).Any();

							// Any field where the cloud is ahead is a conflict for the player to
							// settle. Castle level counts only from cloud Revision 3. The gift
							// chest counts only above Revision 1, when it is unopened in the cloud
							// but opened locally. Example: cloud Highscore 120 against local 100
							// opens the dialog.
							if (cloudGameProgress.Highscore > localHighScore ||
							    userHasMoreHelmetsInCloud ||
							    (cloudGameProgress.CastleLevel > localCastleLevel && cloudGameProgress.Revision >= 3) ||
							    cloudGameProgress.GameSessionsAmount > localGameSessionsAmount ||
							    cloudGameProgress.KingChestsAmount > localReceivedKignsChestsAmount ||
							    cloudGameProgress.NextGiftTime > localNextGiftTime ||
							    (cloudGameProgress.Revision > 1 && !cloudGameProgress.IsTowerGiftChestOpened && localIsTowerGiftChestOpened))
							{
								if (cloudGameProgress.Highscore > localHighScore)
									Debug.Log("Conflict: Highscore");
								if (userHasMoreHelmetsInCloud)
									Debug.Log("Conflict: userHasMoreHelmetsInCloud");
								if (cloudGameProgress.CastleLevel > localCastleLevel && cloudGameProgress.Revision >= 3)
									Debug.Log("Conflict: CastleLevel");
								if (cloudGameProgress.GameSessionsAmount > localGameSessionsAmount)
									Debug.Log("Conflict: GameSessionsAmount");
								if (cloudGameProgress.KingChestsAmount > localReceivedKignsChestsAmount)
									Debug.Log("Conflict: KingChestsAmount");
								if (cloudGameProgress.NextGiftTime > localNextGiftTime)
									Debug.Log("Conflict: NextGiftTime");
								if (cloudGameProgress.Revision > 1 && !cloudGameProgress.IsTowerGiftChestOpened && localIsTowerGiftChestOpened)
									Debug.Log("Conflict: GiftChest");

								ProgressSavingSystemController.ConflictDialog.Display(GameProgress.Local, cloudGameProgress,
									(progress, isResetRequired) =>
									{
										if (isResetRequired)
										{
											ApplyAndSaveProgress(cloudGameProgress == progress, progress, callback);
										}
										else
										{
											if (progress == null)
											{
												GameData.ProgressSynchronization.GameProgressIsSyncActivated = false;
											}

											callback.SafeInvoke(false);
										}
									}, false);
								return;
							}

							// Without a conflict, local is at least as far as the cloud in every
							// tested field, so each difference is overwritten with the local
							// value. Example: cloud 80 and local 100 set the cloud score to 100
							// and mark it for saving.
							if (cloudGameProgress.Highscore != localHighScore)
							{
								Debug.Log("Saved highscore is lower");
								cloudGameProgress.Highscore = localHighScore;
								updated = true;
							}

							// Except yields each local helmet absent from the cloud once, and only
							// those are appended.
							var helmetsMissingInCloud = localHelmetsIds.Except(cloudGameProgress.AvailableHelmetsIds).ToList();
							if (helmetsMissingInCloud.Any())
							{
								cloudGameProgress.AvailableHelmetsIds.AddRange(helmetsMissingInCloud);
								updated = true;
							}

							if (cloudGameProgress.CastleLevel != localCastleLevel && cloudGameProgress.Revision >= 3)
							{
								Debug.Log("Saved CastleTower is lower");
								cloudGameProgress.CastleLevel = GameData.Tower.CurrentLevel;
								updated = true;
							}

							if (cloudGameProgress.GameSessionsAmount != localGameSessionsAmount)
							{
								Debug.Log("Saved GameSessionsAmount is lower!");
								cloudGameProgress.GameSessionsAmount = GameSettings.GameSessionsAmount;
								updated = true;
							}

							if (cloudGameProgress.KingChestsAmount != localReceivedKignsChestsAmount)
							{
								Debug.Log("Saved ReceivedKignsChestsAmount is lower!");
								cloudGameProgress.KingChestsAmount = GameSettings.KingChestsAmount;
								updated = true;
							}

							if (DateTime.Compare(cloudGameProgress.NextGiftTime, localNextGiftTime) != 0)
							{
								Debug.Log("Saved NextGiftTime differs!");
								cloudGameProgress.NextGiftTime = localNextGiftTime;
								updated = true;
							}

							if (cloudGameProgress.IsTowerGiftChestOpened != localIsTowerGiftChestOpened)
							{
								Debug.Log("GiftChest differs!");
								cloudGameProgress.IsTowerGiftChestOpened = localIsTowerGiftChestOpened;
								updated = true;
							}

							// Stars and crowns never raise a conflict; the cloud value is always
							// replaced by the local one.
							if (cloudGameProgress.StarsCount != GameData.Resources.Stars.Value)
							{
								Debug.Log("StarsCount differs!");
								cloudGameProgress.StarsCount = GameData.Resources.Stars.Value;
								updated = true;
							}

							if (cloudGameProgress.CrownsCount != GameData.Resources.Crowns.Value)
							{
								Debug.Log("CrownsCount differs!");
								cloudGameProgress.CrownsCount = GameData.Resources.Crowns.Value;
								updated = true;
							}

							if (updated)
							{
								// The account id and name are recorded as soon as the save starts,
								// and only the save result reaches callback.
								_progressSavingSystem.Save(cloudGameProgress, saveResult => callback.SafeInvoke(saveResult));
								GameData.ProgressSynchronization.GameProgressSyncAccountId = _progressSavingSystem.UserId;
								GameData.ProgressSynchronization.GameProgressSyncAccountName = _progressSavingSystem.Username;
							}
							else
							{
								callback.SafeInvoke(true);
							}
						}
					}
					else
					{
						callback.SafeInvoke(false);
					}
				});
			}
			else
			{
				callback.SafeInvoke(false);
			}
		}

		/// <summary>
		/// With isResetRequired, coins and the tutorial flag are cleared, and a running game and
		/// its UI are reset first. The save then starts under the same timeout scheme as loading.
		/// Every local field is then overwritten at once from progress, so local state changes even
		/// if the save later fails or times out.
		/// </summary>
		private void ApplyAndSaveProgress(bool isResetRequired, GameProgress progress, Action<bool> callback)
		{
			if (isResetRequired)
			{
				GameData.Resources.Coins.Value = 0;
				GameController.Coins = 0;
				MonoSingleton<GameController>.Instance.IsTutorial = false;

				if (GameController.isGameStarted)
				{
					GameController.isGameStarted = false;
					MonoSingleton<GameController>.Instance.GameReset();
					MonoSingleton<GameController>.Instance.UIController.GameReset();
					MonoSingleton<GameController>.Instance.UIController.TEMP_ShowKingsChestWindowAfterProgressSync();
				}
			}

			ProgressSavingSystemController.WaitingScreen.SetActive(true);

			CoroutinesHolder.AfterSeconds(ref _abortPointer, _timeout, () =>
			{
				Debug.Log(string.Format("Aborting (timeout: {0})", _timeout));
				_abortPointer = null;
				_progressSavingSystem.Abort();
				ProgressSavingSystemController.WaitingScreen.SetActive(false);
				callback.SafeInvoke(false);
			});

			_progressSavingSystem.Save(progress, saveResult =>
			{
				CoroutinesHolder.Stop(ref _abortPointer);
				ProgressSavingSystemController.WaitingScreen.SetActive(false);
				callback.SafeInvoke(saveResult);
			});

			GameData.Highscore = progress.Highscore;
			MonoSingleton<GameController>.Instance.BestScore = progress.Highscore;
			MonoSingleton<GameController>.Instance.UIController.BestScore.text = progress.Highscore.ToString();
			GameData.Characters.Collected = progress.AvailableHelmetsIds;
			GameData.Tower.CurrentLevel.Value = progress.CastleLevel;
			MonoSingleton<GameController>.Instance.HeroTower.BuildTower();
			GameSettings.GameSessionsAmount.Value = progress.GameSessionsAmount;
			GameData.ProgressSynchronization.GameProgressSyncAccountId = _progressSavingSystem.UserId;
			GameData.ProgressSynchronization.GameProgressSyncAccountName = _progressSavingSystem.Username;
			GameSettings.KingChestsAmount.Value = progress.KingChestsAmount;
			GameData.NextGiftTime.Value = progress.NextGiftTime;
			GameData.IsTowerGiftChestOpened = progress.IsTowerGiftChestOpened;
			GameData.Resources.Stars.Value = progress.StarsCount;
			GameData.Resources.Crowns.Value = progress.CrownsCount;
			// A positive OldTowerCoinsCost is added to the coin balance, and GameController.Coins
			// is set to that amount.
			if (progress.OldTowerCoinsCost > 0)
			{
				GameData.Resources.Coins.Value += progress.OldTowerCoinsCost;
				GameController.Coins = progress.OldTowerCoinsCost;
			}
		}

		/// <summary>
		/// Uses the defaults (no loading screen, no forcing, no callback), so it syncs only while
		/// automatic sync is activated.
		/// </summary>
		private void OnRoundFinished()
		{
			TryToSyncProgress();
		}
	}
}
