/*
 * Opens the inspector-set URL with Application.OpenURL when the attached Button is clicked; the
 * listener is added in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Button))]
	public class URLButton : MonoBehaviour
	{
		[SerializeField]
		private string url = null;

		private void Awake()
		{
			Button button = GetComponent<Button>();
			button.onClick.AddListener(OpenURL);
		}

		public void OpenURL()
		{
			Application.OpenURL(this.url);
		}
	}
}
