using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Small helpers: Base64 text for the local save, a web text fetch, and cutting text between
/// two markers.
/// </summary>
public class CGameUtil : MonoBehaviour
{
	public static string EncodeTo64(string toEncode)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode));
	}

	public static string DecodeFrom64(string encodedData)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(encodedData));
	}

	/// <summary>
	/// Fetches the text at _url off the game thread and hands it to _callback on the game thread
	/// in a later frame; any failure gives "error".
	/// </summary>
	public void GetXmlFromUrl(string _url, Action<string> _callback)
	{
		StartCoroutine(coGetXmlFromUrl(_url, _callback));
	}

	IEnumerator coGetXmlFromUrl(string _url, Action<string> _callback)
	{
		string rt = null;
		ThreadPool.QueueUserWorkItem(delegate(object state) {
			string text = "error";
			try {
				using (WebClient wc = new WebClient()) {
					wc.Encoding = Encoding.UTF8;
					text = wc.DownloadString(_url);
				}
			}
			catch (Exception) {
			}
			Interlocked.Exchange(ref rt, text);
		});
		while (Interlocked.CompareExchange(ref rt, null, null) == null) yield return null;
		_callback(rt);
	}

	/// <summary>
	/// Text between the first _start and the _end after it, or empty when either is missing.
	/// </summary>
	public string StringCut(string _source, string _start, string _end)
	{
		int s = _source.IndexOf(_start);
		if (s < 0) return string.Empty;
		s += _start.Length;
		int e = _source.IndexOf(_end, s);
		if (e < 0) return string.Empty;
		return _source.Substring(s, e - s);
	}
}
