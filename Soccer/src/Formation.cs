/*
 * Shows and hides the formation-choice panel and handles a row's use button. The clicked row's
 * name is read back as a shop id and looked up in the shop table. For ids 440000–440019 the linked
 * item index is passed to kScenePlay.FormationChange, every row's button state is refreshed
 * through the parent FormationGrid, and the panel closes. bActive is set by Show and Close but is
 * not read in this class.
 */
using UnityEngine;

public class Formation : MonoBehaviour {

    public ScenePlay kScenePlay;

    public UILabel top_title_label;

    bool bActive;

    public Formation()
    {

    }

	// Use this for initialization
	void Start () {
	
	}

    public void Show()
    {
        bActive = true;

        gameObject.SetActive(true);

        if (top_title_label != null)
        {
            top_title_label.text = CGame.Instance.GetText(10002);
        }
    }

    public void Close()
    {
        bActive = false;

        gameObject.SetActive(false);
    }

    public void onClick_close(GameObject _obj)
    {
        Close();
    }

    public void onClick_item_use(GameObject _obj)
    {
        CGameSnd.instance.PlaySound(eSound.button);
        // The button's parent is the row FormationGrid names after its shop id, so parsing the
        // name gives that id back; a name that is not a number makes Convert.ToInt32 throw.
        int _index = System.Convert.ToInt32(_obj.transform.parent.name);

        print ("onClick_item_use " + _index);

        bool ok = false;

        TableInfo_shop info = CGame.Instance.kTable.GetTableInfo_shop(_index);
        if (info == null) return;

        // Only these twenty ids change the formation; any other id that exists in the table leaves
        // ok false, so nothing is refreshed and the panel stays open.
        switch (_index)
        {
        case 440000:
        case 440001:
        case 440002:
        case 440003:
        case 440004:
        case 440005:
        case 440006:
        case 440007:
        case 440008:
        case 440009:
        case 440010:
        case 440011:
        case 440012:
        case 440013:
        case 440014:
        case 440015:
        case 440016:
        case 440017:
        case 440018:
        case 440019:
            kScenePlay.FormationChange(info.iItem_index);

            print("use_formation :  " + info.iItem_index);
            ok = true;
            break;
        }

        if (ok)
        {
            // Runs after FormationChange so that Reset_item reads the new use_formation when it
            // decides which row shows the in-use sprite.
            Reset_item(_index);

            Close();
        }
    }

    void Reset_item(int _index)
    {
        GameObject obj = GameObject.Find(_index.ToString());
        if (obj != null)
        {
            FormationGrid grid = obj.transform.parent.GetComponent<FormationGrid>();
            grid.Reset_item();
        }
    }
}
