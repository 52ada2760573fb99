/*
 * Shows two terms texts in scrolling lists and closes only when both toggles are checked. Start
 * launches AddTerms, which waits until the end of the frame. It then splits each text asset on
 * carriage returns, adds the lines to its list and scrolls each list to the top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowTerms : CWindow
{
  public UITextList m_TextList_l;
  public UITextList m_TextList_r;
  public UIToggle m_Toggle_L;
  public UIToggle m_Toggle_R;

  public override void Show (GameObject _root, Action<string> _callback, string _param = "")
  {
    base.Show (_root, _callback, _param);
  }

  // Use this for initialization
  void Start ()
  {
    Debug.Log ("Terms");

    StartCoroutine ("AddTerms");
  }

  public IEnumerator AddTerms ()
  {
    yield return new WaitForEndOfFrame ();
    {
      string cdata1 = CGameDef.ReadTextAsset ("Table/Terms1");
      string[] rows1 = cdata1.Split("\r".ToCharArray ());
      // The last split piece is skipped; for example, "a\rb\r" splits into a, b and an empty tail,
      // and only a and b are added.
      for(int i=0; i<rows1.Length -1; i++) //columns in the row
      {
        m_TextList_l.Add (rows1[i]);
      }
      m_TextList_l.scrollBar.value = 0f;

      string cdata2 = CGameDef.ReadTextAsset ("Table/Terms2");
      string[] rows2 = cdata2.Split("\r".ToCharArray ());
      for(int i=0; i<rows2.Length -1; i++) //columns in the row
      {
        m_TextList_r.Add (rows2[i]);
      }
      m_TextList_r.scrollBar.value = 0f;
    }
  }

  public void OnClose()
  {
    // With either toggle off, the click does nothing.
    if (m_Toggle_L.value && m_Toggle_R.value) 
    {
      // The callback is called without a null check, so Show must have been given one.
      callback_func (string.Empty);
      NGUITools.Destroy(gameObject);
    }
  }
}
