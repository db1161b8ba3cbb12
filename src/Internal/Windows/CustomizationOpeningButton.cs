/*
 * Loads the local game save and hands it to the window service that opens customization.
 */
using UnityEngine;
using HCommon = H.Common.HCommon;
using GameSaveData = H.Common.GameSaveData;

namespace H.Internal.Windows
{
	public class CustomizationOpeningButton : MonoBehaviour
	{
		public void OpenCustomization()
		{
			GameSaveData gameSave = HCommon.Save.GetLocalGameSave<GameSaveData>();			
			HCommon.Windows.OpenCustomization(gameSave);
		}
	}
}
