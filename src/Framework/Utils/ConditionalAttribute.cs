/*
 * Property attribute that stores a condition name for the field it decorates.
 */
using UnityEngine;

namespace H.Framework.Utils
{
    public class ConditionalAttribute : PropertyAttribute
    {
        public string conditionName;

        public ConditionalAttribute(string conditionName)
        {
            this.conditionName = conditionName;
        }
    }
}
