namespace SVGImporter.Document
{
    /// <summary>
    /// An element's attributes by name, as ISVGElement names it.
    /// </summary>
    public class AttributeList : System.Collections.Generic.Dictionary<string, string>
    {
    }
}
