/*
 * Holds the friend rows of the Friend panel. ListAdd stores copies of FriendInfo, and InitItem
 * builds one row per stored entry. Each row is named after the social id, loads its profile
 * picture asynchronously, and has its ok button wired to kFriend.onClick_item; the button is
 * hidden for friends already marked "ok". ClearItem destroys all rows and resets the scroll view,
 * and Reset_item hides one row's button by id.
 */
using UnityEngine;
using System.Collections;

public class FriendGrid : MonoBehaviour {

    public GameObject item;

    public Friend kFriend;

    private ArrayList kList = new ArrayList();

	// Use this for initialization
	void Start () {
	
	}

    public void ListClear()
    {
        kList.Clear();
    }

    public void ListAdd(FriendInfo _info)
    {
        // Stores a copy, so later changes to the objects in Friend's list do not alter the entries
        // held here.
        FriendInfo info = new FriendInfo();
        info.social_id = _info.social_id;
        info.name = _info.name;
        info.reward = _info.reward;

        kList.Add(info);
    }

    /// <summary>
    /// Returns the first entry with the given social id, or null when none matches.
    /// </summary>
    FriendInfo GetItem(string _id)
    {
        foreach (FriendInfo info in kList)
        {
            if (info.social_id == _id)
            {
                return info;
            }
        }
        return null;
    }

    public void InitItem()
    {
        foreach(FriendInfo info in kList)
        {
            GameObject obj = (GameObject)Instantiate(item, new Vector3(0, 0, 0), Quaternion.identity);
            if (obj != null)
            {
                obj.transform.parent = this.transform;
                obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                UILabel name_label = CGame.Instance.GetChildObj(obj, "name_label").GetComponent<UILabel>();
                name_label.text = info.name;

                // A row with an empty id keeps the prefab's name and gets no picture, so a click
                // on it sends that name as the id.
                if (info.social_id != string.Empty)
                {
                    obj.transform.name = info.social_id;

                    // The picture arrives later; obj is captured, so a row already destroyed by
                    // ClearItem by then is skipped.
                    CGame.Instance.kMyFacebook.ProfileImage(info.social_id, (tex) =>
                    {
                        if (tex != null && obj != null)
                        {
                            UITexture p_texture = CGame.Instance.GetChildObj(obj, "image_texture").GetComponent<UITexture>();
                            p_texture.mainTexture = tex;
                        }
                    });
                }

                UIButton ok_button = CGame.Instance.GetChildObj(obj, "ok_button").GetComponent<UIButton>();
                UIEventListener.Get(ok_button.gameObject).onClick += kFriend.onClick_item;

                if (info.reward == "ok")
                {
                    ok_button.gameObject.SetActive(false);
                }
            }
        }

        GetComponent<UIGrid>().Reposition();
    }

    public void ClearItem()
    {
        UIGrid grid = GetComponent<UIGrid>();
        // Always takes child 0; the loop ends because NGUITools.Destroy detaches the child at
        // once, so childCount drops on each pass.
        while (grid.transform.childCount > 0)
        {
            NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
        }

        // After the rows are gone the scroll view is moved back to its start so the next list
        // opens at the top.
        UIScrollView sv = transform.parent.GetComponent<UIScrollView>();
        sv.ResetPosition();
        sv.UpdatePosition();
    }

    public void Reset_item(string _id)
    {
        // Finds the row by its social-id name; GameObject.Find searches the whole scene and only
        // active objects.
        GameObject row = GameObject.Find(_id);
        if (row != null)
        {
            UIButton ok_button = CGame.Instance.GetChildObj(row, "ok_button").GetComponent<UIButton>();
            ok_button.gameObject.SetActive(false);
        }
    }
}
