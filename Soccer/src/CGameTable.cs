/*
 * Loads tab-separated data tables from Unity Resources text assets into arrays of row objects, and
 * looks rows up by numeric ID. InitTableData runs one loader per table. Each loader skips the
 * header row, reads cells at fixed column positions, and assigns its array only after every row
 * has parsed. A loader returns at once if its array is already set, so tables load only once. The
 * Get methods scan these arrays linearly and skip null slots, so InitTableData must run before any
 * lookup. LineSplit is a quote-aware line splitter; the long-text table uses it so that a quoted
 * cell may span lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class CGameTable : MonoBehaviour 
{
	/// <summary>
	/// Each table array stays null until its loader runs, and a non-null array marks the table as
	/// loaded. Inside an array, the slots for the header row, for rows with an empty first cell and
	/// for the final entry stay null.
	/// </summary>
	public TableInfo_system[] 		kInfo_system;
	/// <summary>
	/// Holds text rows with IDs from 20000 up, while kInfo_text_s holds IDs below that (see
	/// GetTableInfo_text).
	/// </summary>
	public TableInfo_text[]			kInfo_text_l;
	public TableInfo_text[]			kInfo_text_s;
	public TableInfo_sound[] 		kInfo_sound;
	public TableInfo_fx[] 			kInfo_fx;
	public TableInfo_item[]			kInfo_item;
	public TableInfo_shop[] 		kInfo_shop;
	public TableInfo_purchase[] 	kInfo_purchase;
	public TableInfo_levelup[] 		kInfo_levelup;
	public TableInfo_matchtype[] 	kInfo_matchtype;
	public TableInfo_formation[] 	kInfo_formation;
	public TableInfo_country[] 		kInfo_country;

	void Awake()
	{
		// Keeps the object alive across scene loads, so the tables load once and later scenes can
		// still use them.
		DontDestroyOnLoad (this);
	}

	TextAsset LoadTextAsset( string _txtFile )
	{
		// The path is relative to a Resources folder and has no extension. Resources.Load gives
		// null when nothing matches or the cast fails, and every loader reads t.text directly, so
		// each named table file must exist.
		TextAsset t = Resources.Load("table/" + _txtFile) as TextAsset;
		return t;
	}
	
	/// <summary>
	/// The tables do not depend on one another, so the order here is free. A second call reloads
	/// nothing, because each loader returns once its array is non-null.
	/// </summary>
	public void		InitTableData()
	{
		LoadDataTable_system ();
		LoadDataTable_text_s ();
		LoadDataTable_text_l ();
		LoadDataTable_sound ();
		LoadDataTable_fx ();
		LoadDataTable_item ();
		LoadDataTable_shop ();
		LoadDataTable_purchase ();
		LoadDataTable_levelup ();
		LoadDataTable_matchtype ();
		LoadDataTable_formation ();
		LoadDataTable_country ();
	}

	/// <summary>
	/// A missing ID prints a message and returns 0, so callers cannot tell a missing row from a
	/// stored value of 0.
	/// </summary>
	public float GetSystemValue( int _index )
	{
		TableInfo_system tableInfo = GetTableInfo_system ( _index );
		if ( tableInfo == null )
		{
			print (" ERROR ERROR : GetSystemValue _index : " + _index);
			return (0);
		}
		return(tableInfo.fValue);
	}
	public	TableInfo_system	GetTableInfo_system( int iSourceID)
	{
		// This is a linear scan. If two rows share an ID the earlier one wins. If the table was
		// never loaded, the array is null and foreach throws. Every other GetTableInfo method
		// works the same way.
		foreach (TableInfo_system info in kInfo_system)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_system()
	{
		if(kInfo_system != null)
			return;
		
		string _txtFile = "system";
		TextAsset t = LoadTextAsset( _txtFile );
		// Splitting only on '\n' leaves a trailing '\r' on lines from CRLF files. int.Parse and
		// float.Parse accept it as trailing whitespace, but a string taken from the last column
		// keeps it.
		string[] allLines = t.text.Split('\n');

		// For example, "hdr\n1\t..\n2\t..\n" splits into 4 entries, the last one empty. Rows 1 and
		// 2 fill slots 0 and 1, the empty entry is skipped, and slots 2 and 3 stay null.
		TableInfo_system[] infoData = new TableInfo_system[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			// Row 0 is the header. Row i is stored at slot i-1, so the last slot is never filled.
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			// A blank line, or a row whose first cell is empty, leaves its slot null instead of
			// throwing in int.Parse.
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_system();
			// A non-numeric ID throws FormatException and leaves the loop before kInfo_system is
			// assigned, so the table stays unloaded and a later InitTableData tries again.
			infoData[i-1].iID = int.Parse(values[0]);
			// Column 1 is not read. float.Parse uses the current culture's decimal separator.
			infoData[i-1].fValue = float.Parse(values[2]);
		}
		
		kInfo_system = infoData;
	}

	public	TableInfo_text	GetTableInfo_text( int iSourceID)
	{
		// IDs split at 20000: 19999 is looked up in the short table, and 20000 in the long one.
		if (iSourceID < 20000) {
			foreach (TableInfo_text info in kInfo_text_s) {
				if (info != null && info.iID == iSourceID)
					return info;
			}
		} else {
			foreach (TableInfo_text info in kInfo_text_l) {
				if (info != null && info.iID == iSourceID)
					return info;
			}
		}

		return null;
	}
	void LoadDataTable_text_s()
	{
		if(kInfo_text_s != null)
			return;
		
		string _txtFile = "text_s";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');

		TableInfo_text[] infoData = new TableInfo_text[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			// Lines here come from Split and not LineSplit, so a cell cannot hold a line break and
			// quote marks stay in the text. Every data row needs at least seven cells, or indexing
			// throws IndexOutOfRangeException.
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 

			infoData[i-1] = new TableInfo_text();
			infoData[i-1].iID 			= int.Parse(values[0]);
			infoData[i-1].Korean 		= values[1];
			infoData[i-1].English		= values[2];
			infoData[i-1].Spanish 		= values[3];
			infoData[i-1].Portuguese 	= values[4];
			infoData[i-1].Turkish 		= values[5];
			infoData[i-1].Arabic 		= values[6];
		}
		
		kInfo_text_s = infoData;
	}
	void LoadDataTable_text_l()
	{
		if(kInfo_text_l != null)
			return;

		string _txtFile = "text_l";
		TextAsset t = LoadTextAsset( _txtFile );
		// LineSplit removes quote marks, turns doubled quotes into one, keeps newlines inside
		// quoted cells and drops unquoted '\r', so long texts may span several lines.
		List<string> allLines = LineSplit( t.text );
		
		TableInfo_text[] infoData = new TableInfo_text[allLines.Count];
		for(int i=0; i<allLines.Count; i++)
		{
			if(allLines[i] == null) continue;

			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 

			infoData[i-1] = new TableInfo_text();
			infoData[i-1].iID 			= int.Parse(values[0]);
			infoData[i-1].Korean 		= values[1];
			infoData[i-1].English		= values[2];
			infoData[i-1].Spanish 		= values[3];
			infoData[i-1].Portuguese 	= values[4];
			infoData[i-1].Turkish 		= values[5];
			infoData[i-1].Arabic 		= values[6];
		}
		
		kInfo_text_l = infoData;
	}

	public	TableInfo_sound	GetTableInfo_sound( int iSourceID)
	{
		foreach (TableInfo_sound info in kInfo_sound)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_sound()
	{
		if(kInfo_sound != null)
			return;
		
		string _txtFile = "sound";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');

		TableInfo_sound[] infoData = new TableInfo_sound[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_sound();
			infoData[i-1].iID			= int.Parse(values[0]);
			// Column 1 is skipped; the resource name comes from column 2.
			infoData[i-1].sResource		= values[2];
			infoData[i-1].iType			= int.Parse(values[3]);
			infoData[i-1].iVolume		= int.Parse(values[4]);
			infoData[i-1].iLoop			= int.Parse(values[5]);
		}
		
		kInfo_sound = infoData;
	}

	public	TableInfo_fx	GetTableInfo_fx( int iSourceID)
	{
		foreach (TableInfo_fx info in kInfo_fx)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_fx()
	{
		if(kInfo_fx != null)
			return;
		
		string _txtFile = "fx";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');

		TableInfo_fx[] infoData = new TableInfo_fx[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_fx();
			infoData[i-1].iID			= int.Parse(values[0]);
			infoData[i-1].sDesc			= values[1];
			infoData[i-1].sResource		= values[2];
			// A non-numeric loop cell throws FormatException, and the fx table then stays
			// unloaded.
			infoData[i-1].iLoop			= int.Parse(values[3]);
		}
		
		kInfo_fx = infoData;
	}

	public	TableInfo_item	GetTableInfo_item( int iSourceID)
	{
		foreach (TableInfo_item info in kInfo_item)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_item()
	{
		if(kInfo_item != null)
			return;
		
		string _txtFile = "item";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');

		TableInfo_item[] infoData = new TableInfo_item[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_item();
			infoData[i-1].iID			= int.Parse(values[0]);
			infoData[i-1].sName			= values[1];
			infoData[i-1].sIcon			= values[2];
			infoData[i-1].sDesc			= values[3];
			infoData[i-1].iParam1		= int.Parse(values[4]);
			infoData[i-1].iParam2		= int.Parse(values[5]);
			// All three parameters must be integers; an empty cell here throws FormatException.
			infoData[i-1].iParam3		= int.Parse(values[6]);
		}
		
		kInfo_item = infoData;
	}

	public	TableInfo_shop	GetTableInfo_shop( int iSourceID)
	{
		foreach (TableInfo_shop info in kInfo_shop)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_shop()
	{
		if(kInfo_shop != null)
			return;
		
		string _txtFile = "shop";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');

		TableInfo_shop[] infoData = new TableInfo_shop[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_shop();
			infoData[i-1].iID				= int.Parse(values[0]);
			infoData[i-1].sCategory			= values[1];
			infoData[i-1].sSubType			= values[2];
			infoData[i-1].sName				= values[3];
			infoData[i-1].sIcon				= values[4];
			infoData[i-1].iItem_index		= int.Parse(values[5]);
			infoData[i-1].iItem_count		= int.Parse(values[6]);
			infoData[i-1].sPrice_type		= values[7];
			// Price type is kept as text, while the price amount must parse as an integer.
			infoData[i-1].iPrice_value		= int.Parse(values[8]);
			infoData[i-1].sDesc				= values[9];
		}
		// Assigned after the loop, so a file with only its header row still gives an array.
		kInfo_shop = infoData;
	}

	public	TableInfo_purchase	GetTableInfo_purchase( int iSourceID)
	{
		foreach (TableInfo_purchase info in kInfo_purchase)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_purchase()
	{
		if(kInfo_purchase != null)
			return;
		
		string _txtFile = "purchase";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');
		
		TableInfo_purchase[] infoData = new TableInfo_purchase[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_purchase();
			infoData[i-1].iID						= int.Parse(values[0]);
			infoData[i-1].sMarket1					= values[1];
			infoData[i-1].sMarket1_money_type		= values[2];
			// The money values are kept as raw strings, with no number parsing, so any text is
			// accepted.
			infoData[i-1].sMarket1_money_value		= values[3];
			infoData[i-1].sMarket2					= values[4];
			infoData[i-1].sMarket2_money_type		= values[5];
			infoData[i-1].sMarket2_money_value		= values[6];
			infoData[i-1].sMarket3					= values[7];
			infoData[i-1].sMarket3_money_type		= values[8];
			infoData[i-1].sMarket3_money_value		= values[9];
		}
		kInfo_purchase = infoData;
	}

	public	TableInfo_levelup	GetTableInfo_levelup( int iSourceID)
	{
		foreach (TableInfo_levelup info in kInfo_levelup)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_levelup()
	{
		if(kInfo_levelup != null)
			return;
		
		string _txtFile = "levelup";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');
		
		TableInfo_levelup[] infoData = new TableInfo_levelup[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_levelup();
			infoData[i-1].iID						= int.Parse(values[0]);
			// Column 1 must hold an integer experience value; columns 2 and 3 are copied as text.
			infoData[i-1].iExp						= int.Parse(values[1]);
			infoData[i-1].stitle					= values[2];
			infoData[i-1].icon						= values[3];
		}
		kInfo_levelup = infoData;
	}

	public	TableInfo_matchtype	GetTableInfo_matchtype( int iSourceID)
	{
		foreach (TableInfo_matchtype info in kInfo_matchtype)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_matchtype()
	{
		if(kInfo_matchtype != null)
			return;
		
		string _txtFile = "matchtype";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');
		
		TableInfo_matchtype[] infoData = new TableInfo_matchtype[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_matchtype();
			// Columns 1 to 5 must all parse as integers; only column 6 is text.
			infoData[i-1].iID						= int.Parse(values[0]);
			infoData[i-1].iPrize					= int.Parse(values[1]);
			infoData[i-1].iCharge					= int.Parse(values[2]);
			infoData[i-1].iWinExp					= int.Parse(values[3]);
			infoData[i-1].iLoseExp					= int.Parse(values[4]);
			infoData[i-1].iWinGoal					= int.Parse(values[5]);
			infoData[i-1].image						= values[6];
		}
		kInfo_matchtype = infoData;
	}

	public	TableInfo_formation	GetTableInfo_formation( int iSourceID)
	{
		foreach (TableInfo_formation info in kInfo_formation)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_formation()
	{
		if(kInfo_formation != null)
			return;
		
		string _txtFile = "formation";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');
		
		TableInfo_formation[] infoData = new TableInfo_formation[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_formation();
			infoData[i-1].iID						= int.Parse(values[0]);
			infoData[i-1].sName						= values[1];
			// Columns 2 to 11 hold five X/Y pairs in order, parsed with the current culture's
			// number format.
			infoData[i-1].X_1						= float.Parse(values[2]);
			infoData[i-1].Y_1						= float.Parse(values[3]);
			infoData[i-1].X_2						= float.Parse(values[4]);
			infoData[i-1].Y_2						= float.Parse(values[5]);
			infoData[i-1].X_3						= float.Parse(values[6]);
			infoData[i-1].Y_3						= float.Parse(values[7]);
			infoData[i-1].X_4						= float.Parse(values[8]);
			infoData[i-1].Y_4						= float.Parse(values[9]);
			infoData[i-1].X_5						= float.Parse(values[10]);
			infoData[i-1].Y_5						= float.Parse(values[11]);
		}
		kInfo_formation = infoData;
	}

	public	TableInfo_country	GetTableInfo_country( int iSourceID)
	{
		foreach (TableInfo_country info in kInfo_country)
		{
			if (info != null && info.iID == iSourceID)
				return info;
		}
		
		return null;
	}

	public	TableInfo_country	GetTableInfo_country_by_code( string code )
	{
		foreach (TableInfo_country info in kInfo_country)
		{
			// String == compares ordinally and is case-sensitive, so the code must match the
			// table's spelling exactly.
			if (info != null && info.code == code)
				return info;
		}
		
		return null;
	}
	void LoadDataTable_country()
	{
		if(kInfo_country != null)
			return;
		
		string _txtFile = "country";
		TextAsset t = LoadTextAsset( _txtFile );
		string[] allLines = t.text.Split('\n');
		
		TableInfo_country[] infoData = new TableInfo_country[allLines.Length];
		for(int i=0; i<allLines.Length; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
			string[] values = allLines[i].Split('\t');
			if(values[0] == string.Empty)
				continue; 
			
			infoData[i-1] = new TableInfo_country();
			infoData[i-1].iID						= int.Parse(values[0]);
			infoData[i-1].code						= values[1];
			infoData[i-1].name						= values[2];
			// Split-based loading leaves quotes in cells, so every double quote is removed here. A
			// cell written as "A, B" with quotes becomes A, B.
			infoData[i-1].name = infoData[i-1].name.Replace("\"", "");
			infoData[i-1].image						= values[3];
		}
		kInfo_country = infoData;
	}

	public void ReadCSV()
	{
		List<string> allLines;
		// The relative path resolves against the process working directory, not Resources, and the
		// bytes are decoded as EUC-KR.
		using (StreamReader aReader = new StreamReader ("csvtest.txt", Encoding.GetEncoding("euc-kr")))
			allLines = LineSplit( aReader.ReadToEnd() );
		
		for(int i=0; i<allLines.Count; i++)
		{
			if(allLines[i] == null) continue;
			
			if(i == 0) continue;
			
		string[] values = allLines[i].Split('\t');
		for(int j=0; j<values.Length; j++)
		{
		if(values[j] == string.Empty)
		continue;
		}
		}
	}

	/// <summary>
	/// Splits text into rows at newlines that are outside double quotes. A doubled quote becomes
	/// one literal quote, and single quotes are removed. For example, 1\t"a\nb"\n2\tc gives the two
	/// rows 1\ta\nb and 2\tc.
	/// </summary>
	public List<string> LineSplit(string text)
	{
		char[] charArray = text.ToCharArray();
		List<string> lines = new List<string>();
		
		// True between an opening and a closing quote. While it is set, '\n' and '\r' are kept as
		// cell text.
		bool isOpen = false;
		StringBuilder sb = new StringBuilder(string.Empty);
		// Text after the last unquoted '\n' is added after the loop, so the final row needs no
		// trailing newline.
		for(int i=0; i<text.Length; i++)
		{
			char ch = charArray[i];

			if(ch == '\"')
			{
				// The character after every quote is read; the end of the text reads as '\n'.
				char next_ch = i + 1 < text.Length ? charArray[i+1] : '\n';
				// A doubled quote is skipped past its second half, and ch stays '"', so one
				// literal quote is appended whether or not a quoted section is open.
				if(next_ch == '\"')
				{
					i++;
				}
				else if(isOpen == false)
				{
					// The opening quote is dropped, and the character after it is handled in its
					// place in this same pass.
					isOpen = true;
					ch = next_ch;
					i++;
				}
				else
				{
					// The closing quote is dropped. The following tab or newline is then handled
					// outside the quotes, so a newline right after it ends the row.
					isOpen = false;
					ch = next_ch;
					i++;
				}
			}

			if(ch == '\n' && isOpen == false)
			{
				// A newline that directly follows another newline adds no row, so blank LF lines
				// disappear. In CRLF text the previous character is '\r', so a blank line there
				// gives an empty row.
				char prev_ch = charArray[i-1];
				if(prev_ch != '\n')
				{
					lines.Add(sb.ToString());
					sb.Remove(0, sb.Length);
				}
			}
			else if(ch == '\r' && isOpen == false)
			{
				// An unquoted '\r' is dropped, so CRLF rows come out without it.
				continue;
			}
			else
			{
				// This also appends newlines and '\r' inside quotes, and the literal quote left by
				// a doubled pair.
				sb.Append(ch);
			}
		}
		if(sb.Length > 0)
		{
			lines.Add(sb.ToString());
		}
		
		return lines;
	}
}

/// <summary>
/// One row of the item table; the fields follow the column order read by LoadDataTable_item.
/// </summary>
public class	TableInfo_item
{
	public int				iID;
	public string			sName;
	public string			sIcon;
	public string			sDesc;
	public int				iParam1;
	public int				iParam2;
	public int				iParam3;
}

public class	TableInfo_shop
{
	public int				iID;
	public string			sCategory;
	public string			sSubType;
	public string			sName;
	public string			sIcon;
	public int				iItem_index;
	public int				iItem_count;
	public string			sPrice_type;
	public int				iPrice_value;
	public string			sDesc;
}

/// <summary>
/// Each of three market entries has a name, a money type and a money value, all kept as strings.
/// </summary>
public class	TableInfo_purchase
{
	public int				iID;
	public string			sMarket1;
	public string			sMarket1_money_type;
	public string			sMarket1_money_value;
	public string			sMarket2;
	public string			sMarket2_money_type;
	public string			sMarket2_money_value;
	public string			sMarket3;
	public string			sMarket3_money_type;
	public string			sMarket3_money_value;
}

public class	TableInfo_matchtype
{
	public int				iID;
	public int				iPrize;
	public int				iCharge;
	public int				iWinExp;
	public int				iLoseExp;
	public int				iWinGoal;
	public string			image = string.Empty;
}
/// <summary>
/// Holds five X/Y coordinate pairs in column order. sName defaults to empty so a new object has no
/// null name.
/// </summary>
public class	TableInfo_formation
{
	public int				iID;
	public string			sName = string.Empty;
	public float			X_1;
	public float			Y_1;
	public float			X_2;
	public float			Y_2;
	public float			X_3;
	public float			Y_3;
	public float			X_4;
	public float			Y_4;
	public float			X_5;
	public float			Y_5;
}

/// <summary>
/// The code field is the key used by GetTableInfo_country_by_code, and name holds the cell with
/// quotes removed.
/// </summary>
public class	TableInfo_country
{
	public int				iID;
	public string			code = string.Empty;
	public string			name = string.Empty;
	public string			image = string.Empty;
}
