/*
 * Snapshots player progress into a fixed binary layout and reads it back, including older layouts.
 * Local gathers current values from GameData and GameSettings, and Empty gives a zeroed record.
 * ToByteArray packs the fields into a 35-byte header followed by a helmet bit block. FromByteArray
 * reads the revision from the first two bytes and picks the field offsets for that layout. Helmets
 * are stored as one bit per entry of GameSettings.CharactersList, so both directions depend on
 * that list's order and length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
	public class GameProgress
	{
		/// <summary>
		/// ToByteArray always writes this constant into bytes 0-1, whatever the Revision property
		/// holds.
		/// </summary>
		private const ushort RevisionNumber = 3;
        /// <summary>
        /// This is the header length before the helmet block: 2 (revision) + 4 × 4 (highscore,
        /// sessions, castle, chests) + 8 (gift time) + 1 (chest flag) + 4 + 4 (stars, crowns) = 35.
        /// </summary>
        private const int ByteArraySize = 35;
		/// <summary>
		/// The helmet block starts with a ushort count of the helmets it covers.
		/// </summary>
		private const int LengthFieldSize = 2;

		#region Constructors

		/// <summary>
		/// The constructor is private, so instances come only from Local, Empty or FromByteArray.
		/// </summary>
		private GameProgress()
		{
			AvailableHelmetsIds = new List<string>();
		}

		#endregion

		#region Properties

        /// <summary>
        /// This is filled only when decoding revision 1 or 2 data, from the old tower value at
        /// offset 10, and stays 0 otherwise.
        /// </summary>
        public int OldTowerCoinsCost
        {
            get; 
            private set;
        }

		public ushort Revision
		{
			get; 
			set;
		}

		public int Highscore
		{
			get;
			set;
		}

		public int GameSessionsAmount 
		{
			get;
			set;
		}

		public int CastleLevel 
		{
			get;
			set;
		}
		
		public int KingChestsAmount 
		{
			get;
			set;
		}

		public DateTime NextGiftTime 
		{
			get;
			set;
		}

		public bool IsTowerGiftChestOpened 
		{
			get;
			set;
		}

        public int StarsCount 
        {
            get;
            set;
        }

        public int CrownsCount 
        {
            get;
            set;
        }

        public List<string> AvailableHelmetsIds
        {
            get; private set;
        }

		/// <summary>
		/// Each access builds a fresh snapshot from the live game state, with the casts turning the
		/// wrapped values into plain numbers.
		/// </summary>
		public static GameProgress Local
		{
			get
			{
				return new GameProgress
				{
					Revision = RevisionNumber,
					AvailableHelmetsIds = GameData.Characters.Collected,
                    Highscore = GameData.Highscore,
					CastleLevel = (int) GameData.Tower.CurrentLevel,
					GameSessionsAmount = (int) GameSettings.GameSessionsAmount,
					KingChestsAmount = (int) GameSettings.KingChestsAmount,
					NextGiftTime = (DateTime) GameData.NextGiftTime,
					IsTowerGiftChestOpened = GameData.IsTowerGiftChestOpened,
                    StarsCount = (int) GameData.Resources.Stars.Value,
                    CrownsCount = (int) GameData.Resources.Crowns.Value,
				};
			}
		}

		public static GameProgress Empty
		{
			get
			{
				return new GameProgress
				{
					Revision = RevisionNumber,
					AvailableHelmetsIds = new List<string>(),
					Highscore = 0,
					CastleLevel = 0,
					GameSessionsAmount = 0,
					KingChestsAmount = 0,
					NextGiftTime = DateTime.MinValue,
					IsTowerGiftChestOpened = false,
                    StarsCount = 0,
                    CrownsCount = 0,
				};
			}
		}

		#endregion

		/// <summary>
		/// If source would run past the end of target, the method logs an error and copies nothing,
		/// leaving target unchanged.
		/// </summary>
		private static void CopyData(byte[] target, int initialIndex, byte[] source)
		{
			if (initialIndex + source.Length > target.Length)
			{
				Debug.LogError("Unexpected serializatio error: index is out of boundaries");
				return;
			}

			Array.Copy(source, 0, target, initialIndex, source.Length);
		}

		private static List<string> ConvertByteArrayToAvailableHelmets(byte[] bytes, int startingIndex)
		{
			var result = new List<string>();

			// The method reads the stored count, then checks bits only up to the smaller of that
			// count and the current CharactersList size, so saved bits beyond the list are
			// ignored.
			var length = BitConverter.ToUInt16(bytes, startingIndex);

			for (int i = 0; i < length && i < GameSettings.CharactersList.Count; i++)
			{
				// Bit i lives in byte startingIndex + 2 + i/8 at position i%8; for i = 10 that is
				// the second bitmask byte with mask 4. A set bit maps to the id at the same index
				// in CharactersList.
				if ((bytes[startingIndex + LengthFieldSize + i/8] & (byte) (1 << (i%8))) == 1 << (i%8))
				{
					result.Add(GameSettings.CharactersList[i].Id);
				}
			}

			return result;
		}

		/// <summary>
		/// Converts boolean flags marking availability of helmets, aligned with canonical helmets array to bit flag array
		/// </summary>
		private static byte[] ConvertAvailableHelmetsToByteArray(bool[] helmetsStates)
		{
			if (helmetsStates.Length > ushort.MaxValue)
			{
				Debug.LogError(string.Format("Maximal expected amount of helmets '{0}' exceeded ({1})", ushort.MaxValue, helmetsStates.Length));
			}

			// This rounds up to whole bytes: 1 to 8 helmets need 1 byte and 9 need 2. An empty
			// array also gets 1 byte, because (-1)/8 truncates to 0.
			var bitArraysLength = ((helmetsStates.Length - 1)/8 + 1);
			var result = new byte[LengthFieldSize + bitArraysLength];

			// The count prefix uses BitConverter's platform byte order, like every field written
			// here.
			CopyData(result, 0, BitConverter.GetBytes((ushort) helmetsStates.Length));

			for (int i = 0; i < helmetsStates.Length && i < ushort.MaxValue; i++)
			{
				if (helmetsStates[i])
				{
					result[LengthFieldSize + i/8] |= (byte) (1 << (i%8));
				}
			}

			return result;
		}

		public byte[] ToByteArray()
		{
			// There is one flag per CharactersList entry in list order, so ids in
			// AvailableHelmetsIds that are not in the list are not saved.
			var helmetsStatesBitMask =
				ConvertAvailableHelmetsToByteArray(
					GameSettings.CharactersList.Select((x, i) => AvailableHelmetsIds.Contains(x.Id)).ToArray());

			var byteArray = new byte[ByteArraySize + helmetsStatesBitMask.Length];
			
			// The offsets follow the layout counted at ByteArraySize. Changing any size or order
			// needs a new RevisionNumber and a matching case in FromByteArray.
			CopyData(byteArray, 0, BitConverter.GetBytes(RevisionNumber));
			CopyData(byteArray, 2, BitConverter.GetBytes(Highscore));
			CopyData(byteArray, 6, BitConverter.GetBytes(GameSessionsAmount));
			CopyData(byteArray, 10, BitConverter.GetBytes(CastleLevel));
			CopyData(byteArray, 14, BitConverter.GetBytes(KingChestsAmount));
			CopyData(byteArray, 18, BitConverter.GetBytes(NextGiftTime.ToBinary()));
			CopyData(byteArray, 26, BitConverter.GetBytes(IsTowerGiftChestOpened));
            CopyData(byteArray, 27, BitConverter.GetBytes(StarsCount));
            CopyData(byteArray, 31, BitConverter.GetBytes(CrownsCount));

			CopyData(byteArray, ByteArraySize, helmetsStatesBitMask);

			return byteArray;
		}

		public static GameProgress FromByteArray(byte[] byteArray)
		{
			// The revision selects the layout, and every value other than 1 and 2, including the
			// current 3, falls to the default branch.
			var revision = BitConverter.ToUInt16(byteArray, 0);

			switch (revision)
			{
				case 1:
					// Revision 1 had no chest flag byte, so its helmet block starts at 26. Offset
					// 10 held the old tower value, which becomes a coin cost while the castle
					// level resets to 0, and fields the old layout lacked come from current
					// GameData.
					return new GameProgress
					{
						Revision = revision,
						Highscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						OldTowerCoinsCost = GameData.TowerMigration.GetOldTowerCost(BitConverter.ToInt32(byteArray, 10)),
						CastleLevel = 0,
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = GameData.IsTowerGiftChestOpened,
                        StarsCount = (int) GameData.Resources.Stars.Value,
                        CrownsCount = (int) GameData.Resources.Crowns.Value,
						AvailableHelmetsIds = ConvertByteArrayToAvailableHelmets(byteArray,26)
					};

				case 2:
					// Revision 2 adds the chest flag at 26, moving helmets to 27, while stars and
					// crowns still come from current GameData.
					return new GameProgress
					{
						Revision = revision,
						Highscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						OldTowerCoinsCost = GameData.TowerMigration.GetOldTowerCost(BitConverter.ToInt32(byteArray, 10)),
						CastleLevel = 0,
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
                        StarsCount = (int) GameData.Resources.Stars.Value,
                        CrownsCount = (int) GameData.Resources.Crowns.Value,
						AvailableHelmetsIds = ConvertByteArrayToAvailableHelmets(byteArray, 27)
					};

                // This is the full current layout, with helmets after the 35-byte header.
                default:
					return new GameProgress
					{
						Revision = revision,
						Highscore = BitConverter.ToInt32(byteArray, 2),
						GameSessionsAmount = BitConverter.ToInt32(byteArray, 6),
						CastleLevel = BitConverter.ToInt32(byteArray, 10),
						KingChestsAmount = BitConverter.ToInt32(byteArray, 14),
						NextGiftTime = DateTime.FromBinary(BitConverter.ToInt64(byteArray, 18)),
						IsTowerGiftChestOpened = BitConverter.ToBoolean(byteArray, 26),
						StarsCount = BitConverter.ToInt32(byteArray, 27),
						CrownsCount = BitConverter.ToInt32(byteArray, 31),
						AvailableHelmetsIds = ConvertByteArrayToAvailableHelmets(byteArray, ByteArraySize)

					};
			}
		}
	}
}
