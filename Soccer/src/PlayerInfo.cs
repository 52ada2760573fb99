using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A player's profile, money, record and owned products. The server fills the fields by ref, so
/// they are plain fields.
/// </summary>
public class PlayerInfo
{
	public string nickname;
	public string country;
	public string social_id;
	public string social_type;
	public Texture2D social_image;

	public int coin;			// gold
	public int cash;			// ruby
	public int level;
	public int exp;
	public int exp_max;
	public int rank;
	public int win;
	public int lose;
	public int goal;
	public int use_team;
	public int use_formation;
	public int win_money;
	public int win_streak;

	// Owned products (teams, formations): item code -> count.
	private Dictionary<int, int> kProduct = new Dictionary<int, int>();

	public PlayerInfo()
	{
		Init();
	}

	public void Init()
	{
		nickname = string.Empty;
		country = string.Empty;
		social_id = string.Empty;
		social_type = string.Empty;
		social_image = null;
		coin = 0;
		cash = 0;
		level = 1;
		exp = 0;
		exp_max = 1;
		rank = 0;
		win = 0;
		lose = 0;
		goal = 0;
		use_team = (int)eItemCode.san;
		use_formation = 40000;
		win_money = 0;
		win_streak = 0;
		Product_clear();
	}

	/// <summary>
	/// Derives the level state from the levelup table: level is at least 1 and exp_max is the exp
	/// the level's row needs. Without a row (past the last level) the bar shows full.
	/// </summary>
	public void PlayerInfo_reset()
	{
		if (level < 1) level = 1;
		TableInfo_levelup info = CGame.Instance.kTable.GetTableInfo_levelup(level);
		if (info != null && info.iExp > 0) exp_max = info.iExp;
		else exp_max = exp > 0 ? exp : 1;
	}

	/// <summary>
	/// Text of the profile fields joined by '|' (the nickname rule forbids it), no tab, as the
	/// local save joins its fields with tabs. The social image and products are not kept.
	/// </summary>
	public override string ToString()
	{
		return string.Join("|", new string[] {
			nickname, country, social_id, social_type,
			I(coin), I(cash), I(level), I(exp), I(rank), I(win), I(lose), I(goal),
			I(use_team), I(use_formation), I(win_money), I(win_streak) });
	}

	public void SetString(string data)
	{
		string[] d = data.Split('|');
		int i = 0;
		nickname = d[i++];
		country = d[i++];
		social_id = d[i++];
		social_type = d[i++];
		coin = P(d[i++]);
		cash = P(d[i++]);
		level = P(d[i++]);
		exp = P(d[i++]);
		rank = P(d[i++]);
		win = P(d[i++]);
		lose = P(d[i++]);
		goal = P(d[i++]);
		use_team = P(d[i++]);
		use_formation = P(d[i++]);
		win_money = P(d[i++]);
		win_streak = P(d[i++]);
	}

	static string I(int v)
	{
		return v.ToString(CultureInfo.InvariantCulture);
	}

	static int P(string s)
	{
		return int.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Adds to the count of a product and returns the new count.
	/// </summary>
	public int Product_add_count(int _code, int _count)
	{
		int n = Product_get_count(_code) + _count;
		kProduct[_code] = n;
		return n;
	}

	public int Product_get_count(int _code)
	{
		int n;
		if (kProduct.TryGetValue(_code, out n)) return n;
		return 0;
	}

	public void Product_clear()
	{
		kProduct.Clear();
	}

	/// <summary>
	/// Whether the player can pay _value x _count: "gold" is paid in coin, "ruby" in cash. Any
	/// other price type is a store price, paid outside the game, so it is always allowed.
	/// </summary>
	public bool IsCanMoney(string _type, int _value, int _count = 1)
	{
		if (_type == "gold") return coin >= _value * _count;
		if (_type == "ruby") return cash >= _value * _count;
		return true;
	}

	public void Add_coin(int _value)
	{
		coin += _value;
	}

	public void Add_cash(int _value)
	{
		cash += _value;
	}
}
