/// <summary>
/// One mail slot; mail_id 0 marks it empty.
/// </summary>
public class MessageInfo
{
	public int mail_id = 0;
	public int item_code = 0;
	public int item_count = 0;
	public string comment = string.Empty;
}
