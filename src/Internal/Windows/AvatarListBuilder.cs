/*
 * Builds a grid of avatar buttons, with the Facebook avatar first when one is available, then
 * plays a build animation that spreads out from the selected avatar's cell and scrolls the parent
 * ScrollRect to its row. PlayBuildingAnimations, the AnimatedListBuilder override, calls
 * PrepareList. PrepareList creates the buttons row by row into cells, a jagged list that mirrors
 * the GridLayoutGroup's rows. PlayCellBuildAnimation triggers one cell, then schedules its four
 * neighbours after singleElementAnimationDelay, so the animation moves through the grid like a
 * flood fill.
 */
using H.Framework.Config;
using H.Internal.Animations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using H.Common;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(GridLayoutGroup))]
	public class AvatarListBuilder : AnimatedListBuilder
	{
		[SerializeField]
		private GameObject avatarButtonPrefab = null;

		/// <summary>
		/// Rows of instantiated buttons, each holding at most constraintCount entries; an entry
		/// becomes null once its animation has played.
		/// </summary>
		private List<List<GameObject>> cells;

		protected override IEnumerator PlayBuildingAnimations()
		{
			PrepareList();

			yield return new WaitForSecondsRealtime(buildingDelay);
		}

		private void PrepareList()
		{
			string currentAvatarURL = HInternal.Avatars.GetCurrentAvatarUrl();

			bool isBuiltIn = false;
			// The current avatar's sprite is fetched once and passed to every button's Prepare.
			Sprite currentAvatarSprite = HInternal.Avatars.GetSprite(currentAvatarURL, out isBuiltIn, true);

			GridLayoutGroup gridLayoutGroup = GetComponent<GridLayoutGroup>();
			int constraintCount = gridLayoutGroup.constraintCount;
			cells = new List<List<GameObject>>();
			cells.Add(new List<GameObject>());

			int currentRow = 0;
			int avatarCount = HInternal.Avatars.GetAvatarsCount();
			bool foundCurrentAvatar = false;
			int currentRowId = 0;
			int currentColId = 0;
			// Index -1 stands for the Facebook avatar and is used only when logged in with a
			// non-empty Facebook URL; built-in avatars use their index as text, for example "3".
			for (int i = HasDownloadedFacebookAvatar() ? -1 : 0; i < avatarCount; i++)
			{
				// A full row opens a new one: with constraintCount 4, buttons 0 to 3 fill row 0
				// and button 4 starts row 1.
				if (cells[currentRow].Count >= constraintCount)
				{
					cells.Add(new List<GameObject>());
					currentRow++;
				}

				GameObject buttonObject = Instantiate(avatarButtonPrefab, transform);
				AvatarButton button = buttonObject.GetComponent<AvatarButton>();

				string avatarId = i == -1 ? HInternal.Avatars.GetCurrentFacebookAvatarUrl() : i.ToString("0");
				button.Prepare(avatarId, currentAvatarSprite);
				cells[currentRow].Add(buttonObject);
				// Plain string comparison, so a built-in avatar matches when the stored current
				// URL is its index text.
				if (avatarId == currentAvatarURL)
				{
					currentRowId = currentRow;
					currentColId = cells[currentRow].Count - 1;
					// The spreading animation starts from the cell of the current avatar.
					StartCoroutine(PlayCellBuildAnimation(buildingDelay, currentRow, currentColId));
					foundCurrentAvatar = true;
				}
			}

			// With no match, the animation starts from the top-left cell.
			if (!foundCurrentAvatar)
			{
				StartCoroutine(PlayCellBuildAnimation(buildingDelay, 0, 0));
			}

			// currentRow now holds the last row index, which is the divisor for the scroll
			// position.
			StartCoroutine(SetPositionToCurrentAvatar(currentRowId, currentRow));
		}

		private bool HasDownloadedFacebookAvatar()
		{
			return HCommon.Social.IsFBLoggedIn() && !string.IsNullOrEmpty(HInternal.Avatars.GetCurrentFacebookAvatarUrl());
		}

		private IEnumerator SetPositionToCurrentAvatar(int rowId, int maxRows, float time = 0.5f)
		{
			ScrollRect scrollRect = GetComponentInParent<ScrollRect>();

			float currentTime = 0f;
			while(currentTime <= time)
			{
				// Keeps scrolling for about half a second while the layout settles. With row 2 of
				// 4 the position is 1 - 2/4 = 0.5. A single row gives maxRows 0 and stays at the top.
				scrollRect.verticalNormalizedPosition = maxRows > 0 ? 1f - (float)rowId / maxRows : 1f;
				yield return null;
				currentTime += Time.deltaTime;
			}
		}

		private IEnumerator PlayCellBuildAnimation(float delay, int rowId, int colId)
		{
			yield return new WaitForSecondsRealtime(delay);

			// A neighbour can be out of range, for example below a short last row, so the
			// coroutine stops here.
			if (cells.Count <= rowId || cells[rowId].Count <= colId)
				yield break;

			GameObject buttonObject = cells[rowId][colId];
			// Several neighbours can schedule the same cell; the first one plays it and clears it,
			// and later ones stop here.
			if (buttonObject == null)
				yield break;

			Animator animator = buttonObject.GetComponent<Animator>();
			animator.SetTrigger(triggerName);

			if(rowId > 0)
			{
				StartCoroutine(PlayCellBuildAnimation(singleElementAnimationDelay, rowId - 1, colId));
			}

			if (rowId < cells.Count - 1)
			{
				StartCoroutine(PlayCellBuildAnimation(singleElementAnimationDelay, rowId + 1, colId));
			}

			if (colId > 0)
			{
				StartCoroutine(PlayCellBuildAnimation(singleElementAnimationDelay, rowId, colId - 1));
			}

			if (colId < cells[rowId].Count - 1)
			{
				StartCoroutine(PlayCellBuildAnimation(singleElementAnimationDelay, rowId, colId + 1));
			}

			// Clearing the entry marks the cell as played so it is never triggered twice.
			cells[rowId][colId] = null;
		}
	}
}
