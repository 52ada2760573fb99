/// <summary>
/// Text table ids: the chat phrases and the other messages.
/// </summary>
public static class Const
{
	/// <summary>
	/// The chat ids run consecutively from 21000 to 21009, ten in all, and each value equals the
	/// number in its name.
	/// </summary>
	public const int TEXT_CHAT_21000 = 21000;
	public const int TEXT_CHAT_21001 = 21001;
	public const int TEXT_CHAT_21002 = 21002;
	public const int TEXT_CHAT_21003 = 21003;
	public const int TEXT_CHAT_21004 = 21004;
	public const int TEXT_CHAT_21005 = 21005;
	public const int TEXT_CHAT_21006 = 21006;
	public const int TEXT_CHAT_21007 = 21007;
	public const int TEXT_CHAT_21008 = 21008;
	public const int TEXT_CHAT_21009 = 21009;

	/// <summary>
	/// The other-message ids skip numbers (20000, 20001, 20003, ...), so they cannot be reached by
	/// adding an offset to TEXT_OTHER_20000.
	/// </summary>
	public const int TEXT_OTHER_20000 = 20000;
	public const int TEXT_OTHER_20001 = 20001;
	public const int TEXT_OTHER_20003 = 20003;
	public const int TEXT_OTHER_20006 = 20006;
	public const int TEXT_OTHER_20007 = 20007;
	public const int TEXT_OTHER_20015 = 20015;
	public const int TEXT_OTHER_20023 = 20023;
}
