/// <summary>
/// One coupon row; expire is the seconds left.
/// </summary>
public class CouponInfo
{
	public int id = 0;
	public string num = string.Empty;
	public int expire = 0;
}
