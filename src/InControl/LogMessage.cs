/*
 * A log message whose text is paired with an Info, Warning or Error type.
 */
namespace InControl
{
	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}

	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
}
