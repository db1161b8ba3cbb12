/*
 * Holds inspector references to a level icon, level text and experience slider, and defines no
 * behaviour.
 */
using H.Common;
using H.Framework.Config;
using H.Framework.PlayerSave;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	public class PlayerLevelView : MonoBehaviour
	{
		[SerializeField]
		private Image levelIcon;

		[SerializeField]
		private Text levelField;

		[SerializeField]
		private Slider experienceBar;
	}
}
