// The start's builders: what the missing Unity scenes 0-3 and prefabs held for the scripts - the objects and named
// children they find, the components they get, and the fields the inspector wired. No art, no layout.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

static class Build
{
	/// <summary>
	/// The assembly of the game's scripts: Window and Panel look script types up in it by name, and
	/// FillAll and Near act only on its types.
	/// </summary>
	static Assembly kGame = typeof(CGame).Assembly;

	public static void Register()
	{
		// Scenes are registered by build index; the play scene uses eGameScene.Play, which is 3.
		Player.RegisterScene(0, Scene_start);
		Player.RegisterScene(1, Scene_intro);
		Player.RegisterScene(2, Scene_lobby);
		Player.RegisterScene(eGameScene.Play, Scene_play);

		// Each plain window gets only its script and a UIPanel; FillAll then creates whatever its
		// public fields still need.
		foreach (string n in new string[] { "WindowLoading", "WindowNotice", "WindowNotice2", "WindowNotice3", "WindowConfirm",
			"DisplayPoint", "WindowNickname", "WindowPlayerInfo", "WindowLevelup", "WindowSignUp", "WindowLogin", "WindowTerms" })
			Player.RegisterPrefab("Prefab/" + n, () => Window(n, null, null, null));
		// Each page is listed before its labels, as Kids needs: page 1 has one label, pages 2 to 4
		// have three and pages 5 to 7 have four. So the string starts label_0_1 page_1
		// page_1/label_1_1 page_2 page_2/label_2_1.
		Player.RegisterPrefab("Prefab/WindowGuide", () => {
			string s = "label_0_1";
			for (int i = 1; i <= 7; i++) {
				s += " page_" + i;
				for (int j = 1; j <= (i == 1 ? 1 : i < 5 ? 3 : 4); j++) s += " page_" + i + "/label_" + i + "_" + j;
			}
			return Window("WindowGuide", null, null, s);
		});
		Player.RegisterPrefab("Prefab/WindowCountry", () => Window("WindowCountry", "WindowCountryGrid", "flag_texture name_label ok_button", null));
		Player.RegisterPrefab("Prefab/WindowSelectID", () => Window("WindowSelectID", "WindowSelectIDGrid", "name_label level_label cash_label coin_label ok_button", null));

		// Row templates of the scenes' grids (prefab assets in Unity, referenced by the grids' item fields).
		foreach (string[] r in new string[][] {
			new string[] { "Rank", "rank_sprite rank_label face_texture nickname_label coin_label country_texture" },
			new string[] { "Rank2", "rank_sprite rank_label country_texture countryname_label value_label value_text_label" },
			new string[] { "Message", "image_texture comment_label ok_button ok_button/lable" },
			new string[] { "Coupon", "num_label expire_label" },
			new string[] { "Friend", "name_label image_texture ok_button" },
			new string[] { "Formation", "image_texture use_button use_sprite" },
			new string[] { "Shop", "name_label price_label buy_button use_button have_sprite use_sprite" } })
			Player.RegisterPrefab("Row/" + r[0], () => Kids(new GameObject("item"), r[1]));
	}

	static void Scene_start()
	{
		Go("Main Camera", null, typeof(Camera));
		// CGame, the socket component and CServer share one object, with CWebPlayer as its child.
		GameObject kBase = Go("SceneBase", null, typeof(CGame), typeof(SocketIO.SocketIOComponent), typeof(CServer));
		Go("CWebPlayer", kBase, typeof(CWebPlayer));
		Go("UI Root (3D)", null);
		Go("SceneStart", null, typeof(SceneStart));
	}

	static void Scene_intro()
	{
		Go("UI Root (3D)", null);
		FillAll(Go("SceneIntro", null, typeof(SceneIntro)));
	}

	static void Scene_lobby()
	{
		Go("UI Root (3D)", null);
		GameObject go = Go("SceneLobby", null, typeof(SceneLobby));
		SceneLobby kLobby = go.GetComponent<SceneLobby>();
		Kids(go, "cash_button coin_button");
		kLobby.kSelectMatchType = Go("kSelectMatchType", go);
		kLobby.kSelectMatchType.transform.localScale = Vector3.zero;	// scaled up by Start_fx_logo
		for (int i = 1; i <= 4; i++)
			Set(kLobby, "kMatchType_" + i, Kids(Go("item" + i, kLobby.kSelectMatchType), "top_label stage_label entry_label wingoal_label"));

		Panel(go, "Matching");
		GameObject p = Panel(go, "Shop");
		string[] cats = { "Ruby", "Gold", "Teams", "Formations" };
		for (int i = 1; i <= 4; i++) {
			// Tab i and grid i share an index, and grid i gets cats[i - 1], so tab 1 pairs with
			// Ruby and tab 4 with Formations.
			Set(p.GetComponent<Shop>(), "m_top_menu_" + i, Go("tap" + i + "_toggle", p, typeof(UIToggle)).GetComponent<UIToggle>());
			ShopGrid kGrid = (ShopGrid)Grid(Go("m_category_" + i, p), typeof(ShopGrid), Row("Shop"));
			kGrid.sCategory = cats[i - 1];
			Set(p.GetComponent<Shop>(), "kGrid" + i, kGrid);
		}

		p = Panel(go, "Settings");
		Settings kSet = p.GetComponent<Settings>();
		GameObject lang = Go("m_language", p);
		for (int i = 1; i <= 6; i++) Set(kSet, "m_toggle_" + i, Go(i + "_toggle", lang, typeof(UIToggle)).GetComponent<UIToggle>());
		kSet.m_sound_fx = Go("sound_fx_toggle", p, typeof(UIToggle)).GetComponent<UIToggle>();
		kSet.m_sound_bgm = Go("sound_bgm_toggle", p, typeof(UIToggle)).GetComponent<UIToggle>();

		p = Panel(go, "Ranking");
		Ranking kRank = p.GetComponent<Ranking>();
		kRank.tap_1_toogle = Go("tap_toggle_1", p, typeof(UIToggle)).GetComponent<UIToggle>();
		kRank.tap_2_toogle = Go("tap_toggle_2", p, typeof(UIToggle)).GetComponent<UIToggle>();
		// The league labels are added first, so they sit beside the ScrollView that Grid adds
		// under m_category_1.
		Grid(Kids(Go("m_category_1", p), "league_name_label league_texture reward_time_label"), typeof(RankGrid), Row("Rank"));
		((RankGrid2)Grid(Go("m_category_2", p), typeof(RankGrid2), Row("Rank2"))).Type = 1;

		Panel(go, "MyInfo");
		Grid(Panel(go, "Message"), typeof(MessageGrid), Row("Message"));
		// The Message panel is built just above, so Below finds its script under the lobby object
		// and hands it the coupon grid.
		Component kCoupons = Grid(Panel(go, "Coupon"), typeof(CouponGrid), Row("Coupon"));
		((Message)Below(go.transform, typeof(Message))).kCouponGrid = (CouponGrid)kCoupons;
		Kids(Panel(go, "DailyBonus"), "item_label");
		Grid(Panel(go, "Friend"), typeof(FriendGrid), Row("Friend"));
		Panel(go, "Charge");
		// Filled last, so every field set above is kept and Fill supplies only what is still null.
		FillAll(go);
	}

	static void Scene_play()
	{
		Go("Main Camera", null, typeof(Camera));
		// The ball's radius is 0.271 and each player's 0.521; right-side players also get a
		// player_mark child.
		GameObject ball = Piece("Ball", 0.271f);
		for (int i = 1; i <= 5; i++) {
			Kids(Piece("player_l_" + i, 0.521f), "player_turn");
			Kids(Piece("player_r_" + i, 0.521f), "player_turn player_mark");
		}
		// Walls round the field (x -8..8, z -4.6..4.6) and round the goal pockets (8 <= |x| <= 9.5, |z| <= 1.6).
		GameObject field = Go("Field", null, typeof(MeshRenderer));
		// Counts the twelve fences, six per side, so each gets a unique name from Fence_1 to
		// Fence_12.
		int n = 0;
		foreach (float s in new float[] { -1, 1 })
			foreach (float[] b in new float[][] { new float[] { 0, 5.1f, 16, 1 }, new float[] { 8.5f, 3.1f, 1, 3 }, new float[] { 8.5f, -3.1f, 1, 3 },
				new float[] { 8.75f, 2.1f, 1.5f, 1 }, new float[] { 8.75f, -2.1f, 1.5f, 1 }, new float[] { 10, 0, 1, 3.2f } }) {
				GameObject f = Go("Fence_" + ++n, field, typeof(CMove), typeof(BoxCollider));
				// Only the first wall, with x 0, is mirrored in z, which gives the long walls at z
				// -5.1 and 5.1. The others are mirrored in x only, so {8.5, 3.1} with s = -1 lands
				// at (-8.5, 0, 3.1).
				f.transform.position = new Vector3(s * b[0], 0, b[0] == 0 ? s * b[1] : b[1]);
				// b[2] is the width along x and b[3] the depth along z.
				f.GetComponent<BoxCollider>().size = new Vector3(b[2], 1, b[3]);
			}

		GameObject ui = Go("UI Root (3D)", null);
		GameObject go = Go("ScenePlay", null, typeof(ScenePlay));
		ScenePlay kPlay = go.GetComponent<ScenePlay>();
		kPlay.ball = ball;
		kPlay.kField = field;
		// kPlayUserInfo must already hold at least two slots when ScenePlay is added.
		for (int i = 0; i < 2; i++) kPlay.kPlayUserInfo[i] = Go("user_" + i, ui, typeof(PlayUserInfo)).GetComponent<PlayUserInfo>();
		// Kids returns its parent, so the indicator's component is reached on the same line; dummy
		// is a separate child of ScenePlay.
		Kids(Go("indicator", go, typeof(Indicator)), "aim_1 aim_2 aim_3 aim_4 aim_5 aim_6 aim_7").GetComponent<Indicator>().dummy = Go("dummy", go);
		Go("CheckGoal", go, typeof(CheckGoal)).GetComponent<CheckGoal>().go = ball;
		GameObject chat = Go("kMessage", go);
		// Ten chat entries, named 21000 to 21009, each hold a label named after its id; the whole
		// chat starts hidden.
		for (int i = 21000; i <= 21009; i++) Kids(Go(i.ToString(), chat), "txt_label_" + i);
		chat.SetActive(false);
		Grid(Panel(go, "Formation"), typeof(FormationGrid), Row("Formation"));
		Panel(go, "WindowPlayMatch");
		Panel(go, "WindowPlayResult");
		FillAll(go);
		// The UI root is a separate root object, so it is filled on its own.
		FillAll(ui);
	}

	static GameObject Piece(string name, float radius)
	{
		GameObject go = Go(name, null, typeof(CMove), typeof(Rigidbody), typeof(SphereCollider));
		go.GetComponent<SphereCollider>().radius = radius;
		// Only players get a user_body mesh child; the ball has none.
		if (name != "Ball") Go("user_body", go, typeof(MeshRenderer));
		return go;
	}

	static GameObject Window(string name, string grid, string row, string kids)
	{
		// name must be a script type in the game's assembly.
		GameObject go = Go(name, null, kGame.GetType(name), typeof(UIPanel));
		if (kids != null) Kids(go, kids);
		// The window's own children are added before the grid; its row template is a new root
		// object named item built here, not loaded from Resources.
		if (grid != null) Grid(go, kGame.GetType(grid), Kids(new GameObject("item"), row));
		FillAll(go);
		return go;
	}

	static GameObject Row(string name)
	{
		// Loads a template registered under Row/ in Register, so Register must have run first.
		return (GameObject)Resources.Load("Row/" + name);
	}

	// A panel of the scene: its script and UIPanel, starting hidden.
	static GameObject Panel(GameObject parent, string name)
	{
		GameObject go = Go(name, parent, kGame.GetType(name), typeof(UIPanel));
		go.SetActive(false);
		return go;
	}

	// A grid script with its UIGrid under a UIScrollView, and its row template.
	static Component Grid(GameObject parent, Type t, GameObject item)
	{
		// Builds parent/ScrollView/<type name>, where the last object holds both the UIGrid and
		// the grid script.
		Component c = Go(t.Name, Go("ScrollView", parent, typeof(UIScrollView)), typeof(UIGrid)).AddComponent(t);
		FieldInfo f = t.GetField("item");
		// Only grid types with a public field named item get the row template.
		if (f != null) f.SetValue(c, item);
		return c;
	}

	static GameObject Go(string name, GameObject parent, params Type[] types)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	// Named children; the name says the NGUI widget ("a/b" is b under a).
	static GameObject Kids(GameObject parent, string names)
	{
		foreach (string s in names.Split(' ')) {
			int i = s.LastIndexOf('/');
			string n = s.Substring(i + 1);
			// The widget comes from the last path part, tested in this order: label anywhere or
			// exactly lable gives UILabel, then texture, sprite and button. So rank_sprite is a
			// UISprite, ok_button/lable a UILabel, and player_turn gets no widget.
			Type t = n.Contains("label") || n == "lable" ? typeof(UILabel) : n.Contains("texture") ? typeof(UITexture)
				: n.Contains("sprite") ? typeof(UISprite) : n.Contains("button") ? typeof(UIButton) : null;
			// For a/b, a must already exist under parent as an earlier name in the same list, or
			// FindChild gives null and this fails.
			GameObject go = Go(n, i < 0 ? parent : parent.transform.FindChild(s.Substring(0, i)).gameObject);
			if (t != null) go.AddComponent(t);
		}
		return parent;
	}

	static void Set(object o, string field, object v)
	{
		o.GetType().GetField(field).SetValue(o, v);
	}

	/// <summary>
	/// Recurses into every child, inactive ones too, after the object's own scripts, so children
	/// made by a parent's Fill are filled as well.
	/// </summary>
	static void FillAll(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			if (mb.GetType().Assembly == kGame) Fill(mb);
		for (int i = 0; i < go.transform.childCount; i++) FillAll(go.transform.GetChild(i).gameObject);
	}

	// The inspector's wiring: each unset public field of a component or GameObject type gets the child named after
	// the field, else (for the game's own scripts) the nearest one above or below, else a new child named after it.
	static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType, e = t.GetElementType();
			// Only the slots of an existing array are filled, each with a new child named after
			// the field plus its index, so a field marks gets marks0, marks1; a null array stays
			// null.
			if (e != null && e.IsSubclassOf(typeof(Component))) {
				Array a = (Array)f.GetValue(c);
				for (int i = 0; a != null && i < a.Length; i++)
					if ((Object)a.GetValue(i) == null) a.SetValue(Part(c, f.Name + i, e), i);
			}
			else if ((t == typeof(GameObject) || t.IsSubclassOf(typeof(Component))) && (Object)f.GetValue(c) == null) {
				Transform k = Named(c.transform, f.Name);
				// A GameObject field takes the descendant with the field's name, else a new empty
				// child with that name.
				if (t == typeof(GameObject)) f.SetValue(c, k != null ? k.gameObject : Go(f.Name, c.gameObject));
				else f.SetValue(c, (k != null ? Get(k.gameObject, t) : null) ?? Near(c.transform, t) ?? Part(c, f.Name, t));
			}
		}
	}

	static Component Get(GameObject go, Type t)
	{
		// Goes through GetComponents, so a missing component gives a plain C# null, which the ??
		// chain in Fill depends on.
		Component[] a = go.GetComponents(t);
		return a.Length > 0 ? a[0] : null;
	}

	static Transform Named(Transform t, string name)
	{
		// Searches all descendants, inactive ones too, but not t itself; the first name match
		// wins.
		foreach (Transform k in t.gameObject.GetComponentsInChildren<Transform>(true))
			if (k != t && k.name == name) return k;
		return null;
	}

	static Component Part(Component owner, string name, Type t)
	{
		Component c = Go(name, owner.gameObject).AddComponent(t);
		// A new component from outside the engine's assembly is filled at once, so a created
		// script gets its own fields wired.
		if (t.Assembly != typeof(GameObject).Assembly) Fill(c);
		return c;
	}

	static Component Near(Transform t, Type type)
	{
		if (type.Assembly != kGame) return null;
		// Starts at t itself, so a component on the same object beats its parents, and parents
		// beat anything below.
		for (Transform p = t; p != null; p = p.parent)
			if (Get(p.gameObject, type) != null) return Get(p.gameObject, type);
		return Below(t, type);
	}

	static Component Below(Transform t, Type type)
	{
		// Depth first: a child's own component comes before its descendants, and earlier children
		// before later ones.
		for (int i = 0; i < t.childCount; i++) {
			Component c = Get(t.GetChild(i).gameObject, type);
			if (c == null) c = Below(t.GetChild(i), type);
			if (c != null) return c;
		}
		return null;
	}
}
