/*
 * A window type that derives from WindowFromPoint and adds nothing of its own.
 */
using H.Common;
using H.Framework.Config;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	public class WindowAbout : WindowFromPoint
	{
	}
}
