/*
 * Wraps the Facebook SDK. FB_init starts the SDK, and its init callback asks the player to log in
 * with profile, email and friends read permissions. After a successful login, /me is fetched. If
 * the local player has no social_id yet, "id#name" goes to the ID selection window; otherwise the
 * picture for the stored social_id is fetched into social_image. ProfileImage and GetFriends each
 * keep a single pending callback, so a second call before the reply replaces the first caller's
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

using Facebook;
using Facebook.Unity;
using Facebook.MiniJSON;

public class MyFacebook : MonoBehaviour {
  private Texture2D profilePic;
  private System.Action<Texture2D> profilePic_callback;
  private System.Action<string> friends_callback;

  public List<object> friendlist;

  // Use this for initialization
  void Start () {
    friendlist = new List<object>();
  }

  public void FB_init() {
    // Once the SDK is initialized this does nothing, so the login request in OnInitComplete does
    // not run again from here.
    if (!FB.IsInitialized) {
      FB.Init(OnInitComplete, OnHideUnity);
    }
  }

  private void OnInitComplete() {
    string logMessage = string.Format(
      "OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
      FB.IsLoggedIn,
      FB.IsInitialized);
    print(logMessage);

    if (AccessToken.CurrentAccessToken != null) {
      print(AccessToken.CurrentAccessToken.ToString());
    }

    List<string> permissions = new List<string>();
    permissions.Add("public_profile");
    permissions.Add("email");
    permissions.Add("user_friends");
    // Asks for login every time init completes, whether or not an access token already exists.
    FB.LogInWithReadPermissions(permissions, HandleResult_login);
  }

    private void OnHideUnity(bool isGameShown) {

    }

  	protected void HandleResult_login(IResult result) {
      if (result == null) {
		    return;
      }

      // An error is checked before a cancel. A reply with neither and an empty RawResult is
      // ignored, so /me is fetched only after a success with a body.
      if (!string.IsNullOrEmpty(result.Error)) {
        print("Error Response:\n" + result.Error);
      }
      else if (result.Cancelled) {
        print("Cancelled Response:\n" + result.RawResult);
      }
      else if (!string.IsNullOrEmpty(result.RawResult)) {
        print("Success Response:\n" + result.RawResult);
        FB.API("/me", HttpMethod.GET, HandleResult_getme);
      }
    }

    protected void HandleResult_getme(IResult result) {
        if (result == null) {
		    return;
        }

        if (!string.IsNullOrEmpty(result.Error)) {
          print("Error Response:\n" + result.Error);
        }
        else if (result.Cancelled) {
          print("Cancelled Response:\n" + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult)) {
            print("Success Response:\n" + result.RawResult);
						// Assumes the reply is a JSON object with string id and name. The
						// dictionary indexer throws if either key is absent.
						var dict = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
						string id = (string)dict["id"];
						string name = (string)dict["name"];
            
            // Only an empty string counts as unset. A null social_id takes the else branch.
            if (CGame.Instance.kDef.kMyInfo.social_id == string.Empty) {
              string comment = id + "#" + name;
              CGame.Instance.Show_Window("Prefab/WindowSelectID", delegate(string rt2) {
                // A window result of "1" is not logged; any other value is.
                if (rt2 != "1") {
                  print(" WindowSelectID  success " + rt2);
                }
              }, comment);
            }
            else {
              // Goes through the shared CGame instance. A null texture leaves the previous
              // social_image in place.
              CGame.Instance.kMyFacebook.ProfileImage(CGame.Instance.kDef.kMyInfo.social_id,  delegate(Texture2D tex) {
                if (tex != null) {
                  CGame.Instance.kDef.kMyInfo.social_image = tex;
                }
              });
            }
         }
    }


    public void ProfileImage(string userId, System.Action<Texture2D> _callback) {
      // Stored in a field until the Graph reply comes back to ProfilePhotoCallback.
      profilePic_callback = _callback;
      FB.API("/" + userId + "/picture", HttpMethod.GET, ProfilePhotoCallback);
    }

    private void ProfilePhotoCallback(IGraphResult result) {
      if (string.IsNullOrEmpty(result.Error) && result.Texture != null) {
        profilePic = result.Texture;
      }
      else {
        // On error or no texture the callback gets null, not an earlier user's picture.
        profilePic = null;
      }

      if (profilePic_callback != null) {
        profilePic_callback(profilePic);
      }
    }


    public void GetFriends(string param, System.Action<string> _callback) {
      friends_callback = _callback;
      FB.API("/me/friends", HttpMethod.GET, GetFriendsCallback);
    }

    private void GetFriendsCallback(IResult result) {
      // On an error, or a reply without a "data" array, the callback gets null and friendlist is
      // kept.
      var dict = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
      object data = null;
      // The && order matters: data is read only when there is no error, dict exists and holds the
      // key, and the value must be a list before the cast at the next step.
      bool ok = string.IsNullOrEmpty(result.Error) && dict != null && dict.TryGetValue("data", out data) && data is List<object>;
      if (ok) {
        friendlist = (List<object>)data;
      }

      if (friends_callback != null) {
        // The caller gets the raw JSON text, not the parsed friendlist.
        friends_callback(ok ? result.RawResult : null);
      }
    }


    public void GameRequest() {
      // Sends an app request with a fixed message and no recipients, filters or data. The outcome
      // is only logged by HandleResult.
      FacebookDelegate<IAppRequestResult> myDelegate = this.HandleResult;
      FB.AppRequest("Pritera Soccer",
        null,
        null,
        null,
        null,
        string.Empty,
        string.Empty,
        myDelegate);
    }

    protected void HandleResult(IResult result) {
      if (result == null) {
	      return;
      }
      if (!string.IsNullOrEmpty(result.Error)) {
        print("Error Response:\n" + result.Error);
      }
      else if (result.Cancelled) {
        print("Cancelled Response:\n" + result.RawResult);
      }
      else if (!string.IsNullOrEmpty(result.RawResult)) {
        print("Success Response:\n" + result.RawResult);
      }
      else {

      }
    }
}
