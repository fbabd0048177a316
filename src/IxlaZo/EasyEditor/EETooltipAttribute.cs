/*
 * Defines an attribute that attaches one tooltip string to a field or method, at most one per
 * member.
 */
namespace IxlaZo.EasyEditor
{
    [System.Serializable]
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Method, AllowMultiple = false)]
    public class EETooltipAttribute : System.Attribute
    {
        public string tooltip = string.Empty;

        public EETooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}
