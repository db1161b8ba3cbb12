/*
 * A MonoBehaviour component that declares no fields or methods.
 */
using H.Common;
using H.Framework.PlayerSave;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	public class PlayerCurrencyField : MonoBehaviour
	{
		
    }
}
