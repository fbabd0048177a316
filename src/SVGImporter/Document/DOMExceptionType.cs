/*
 * DOM exception kinds in the order of the DOM standard; IndexSizeErr is 0 here, so each value is
 * one less than its standard code.
 */
namespace SVGImporter.Document
{
	/// <summary>
	/// DOM exception type.
	/// </summary>
	public enum DOMExceptionType {
		IndexSizeErr,
		DomstringSizeErr,
		HierarchyRequestErr,
		WrongDocumentErr,
		InvalidCharacterErr,
		NoDataAllowedErr,
		NoModificationAllowedErr,
		NotFoundErr,
		NotSupportedErr,
		InuseAttributeErr,
		InvalidStateErr,
		SyntaxErr,
		InvalidModificationErr,
		NamespaceErr,
		InvalidAccessErr,
	}
}
