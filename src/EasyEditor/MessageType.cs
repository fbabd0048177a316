/*
 * Message severities, ordered Info, Warning, Error as values 0 to 2.
 */
namespace EasyEditor
{
	public enum MessageType {
		Info, Warning, Error
	}
}
