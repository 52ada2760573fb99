/*
 * Builds the scrollable list of owned formations from twenty fixed shop ids when the grid starts.
 * Each owned entry becomes a row named after its shop id. The row gets its icon and a use button
 * wired to kFormation.onClick_item_use, and shows either that button or an in-use sprite.
 * Reset_item applies the same visibility rule again to rows that already exist, so Formation can
 * call it after the formation changes. GetChildObj looks up parts of a row by name, including
 * inactive ones.
 */
using UnityEngine;

public class FormationGrid : MonoBehaviour {

    public Formation kFormation;

    public GameObject item;
    /// <summary>
    /// The order of this array sets the order in which rows are created; the ids must match the
    /// cases in Formation.onClick_item_use or their buttons do nothing.
    /// </summary>
    int[] index = { 
                    440000, 440001,    440002,    440003 , 440004 
                  , 440005, 440006,   440007,  440008,  440009
                  , 440010, 440011,   440012,  440013,  440014
                  , 440015, 440016,   440017,  440018,  440019
                 };

	// Use this for initialization
	void Start () {
        print("FormationGrid start");

        InitItem();
	}

    void InitItem()
    {        
        for (int i = 0; i < index.Length; i++)
        {
            TableInfo_shop info = CGame.Instance.kTable.GetTableInfo_shop(index[i]);
            // Products with a zero count get no row at all, so the list only shows formations the
            // player holds.
            if (CGame.Instance.kDef.kMyInfo.Product_get_count(info.iItem_index) == 0) continue;

            GameObject obj = (GameObject)Instantiate(item, new Vector3(0, 0, 0), Quaternion.identity);
            if (obj != null)
            {
                obj.transform.parent = this.transform;
                obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // The row name is the shop id as text; Formation parses it back on click and
                // Reset_item finds the row with GameObject.Find, which only finds active objects.
                obj.transform.name = (index[i]).ToString();

                UITexture image_texture = GetChildObj(obj, "image_texture").GetComponent<UITexture>();
                string strPath = "Texture/" + info.sIcon;
                Texture2D tex = CGame.Instance.GetResourceImage(strPath);
                image_texture.mainTexture = tex;

                UIButton item_use_button = GetChildObj(obj, "use_button").GetComponent<UIButton>();
                // Every row's button calls the same handler, which tells rows apart only by the
                // row name set above.
                UIEventListener.Get(item_use_button.gameObject).onClick += kFormation.onClick_item_use;

                UISprite use_sprite = GetChildObj(obj, "use_sprite").GetComponent<UISprite>();

                // Three states: the formation in use shows only the sprite, another formation with
                // a positive count shows only the button, and otherwise both are hidden.
                if (CGame.Instance.kDef.kMyInfo.use_formation == info.iItem_index)
                {
                    item_use_button.gameObject.SetActive(false);
                    use_sprite.gameObject.SetActive(true);
                }
                else
                {
                    if (CGame.Instance.kDef.kMyInfo.Product_get_count(info.iItem_index) > 0)
                    {
                        item_use_button.gameObject.SetActive(true);
                        use_sprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        item_use_button.gameObject.SetActive(false);
                        use_sprite.gameObject.SetActive(false);
                    }
                }
            }
        }

        // Called once, after all rows are parented, so the grid lays them out in a single pass.
        GetComponent<UIGrid>().Reposition();
    }

    public void Reset_item()
    {
        for (int i = 0; i < index.Length; i++)
        {
            TableInfo_shop info = CGame.Instance.kTable.GetTableInfo_shop(index[i]);
            // Uses the same skip as InitItem, so a product whose count has fallen to zero keeps
            // whatever state its row last had.
            if (CGame.Instance.kDef.kMyInfo.Product_get_count(info.iItem_index) == 0) continue;

            GameObject obj = GameObject.Find((index[i]).ToString());
            if (obj != null)
            {
                UIButton item_use_button = GetChildObj(obj, "use_button").GetComponent<UIButton>();
                UISprite use_sprite = GetChildObj(obj, "use_sprite").GetComponent<UISprite>();
                
                if (CGame.Instance.kDef.kMyInfo.use_formation == info.iItem_index)
                {
                    item_use_button.gameObject.SetActive(false);
                    use_sprite.gameObject.SetActive(true);
                }
                else
                {
                    if (CGame.Instance.kDef.kMyInfo.Product_get_count(info.iItem_index) > 0)
                    {
                        item_use_button.gameObject.SetActive(true);
                        use_sprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        item_use_button.gameObject.SetActive(false);
                        use_sprite.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    GameObject GetChildObj(GameObject source, string strName)
    {
        // Passing true includes inactive children, which matters because use_button or use_sprite
        // may have been deactivated earlier. Returns the first match in hierarchy order, or null
        // when none is found.
        Transform[] children = source.GetComponentsInChildren<Transform>(true);
        GameObject target = null;

        foreach (Transform child in children)
        {
            if (child.name == strName)
            {
                target = child.gameObject;
                break;
            }
        }

        return target;
    }
}
