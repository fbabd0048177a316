/*
 * Message severities with the same values as EasyEditor.MessageType, so a cast keeps the meaning.
 */
namespace IxlaZo.EasyEditor
{
	public enum MessageType {
		Info, Warning, Error
	}
}
