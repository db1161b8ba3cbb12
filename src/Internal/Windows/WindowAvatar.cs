/*
 * A window type that derives from WindowFromPoint and adds nothing of its own.
 */
using H.Common;
using UnityEngine;

namespace H.Internal.Windows
{
	public class WindowAvatar : WindowFromPoint
	{
	}
}
