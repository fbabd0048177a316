/*
 * Defines an attribute that attaches one comment string to a field or method, at most one per
 * member.
 */
namespace IxlaZo.EasyEditor
{
    [System.Serializable]
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Method, AllowMultiple = false)]
    public class CommentAttribute : System.Attribute
    {
        public string comment = string.Empty;

        public CommentAttribute(string comment)
        {
            this.comment = comment;
        }
    }
}
