using UnityEngine;

namespace H.Framework.Config
{
    /// <summary>
    /// Attribute class for behaviour marking.
    /// </summary>
    public class ConfigIDAttribute : PropertyAttribute
    {
    }
}
