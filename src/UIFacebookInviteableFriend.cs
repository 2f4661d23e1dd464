/*
 * One row in a friend-invite list, showing a friend's name, picture and selection toggle. It reads
 * and writes the parent dialog's selectedFriends, which is keyed by fb_name with fb_id as the
 * value.
 */
using UnityEngine;
using System.Collections;

public class UIFacebookInviteableFriend : MonoBehaviour {

    public UITexture img;
    public FacebookUser friend;
    public UIToggle toggle;
    public UILabel labelName;
    UIFBInviteWP8Dialog parentDialog;

    void Start()
    {
        // The picture loads only if friend is set by Start, so Init has to be called right after
        // the row is created.
        if (friend != null)
        {
            StartCoroutine(LoadImage());
        }
    }

    public void Init(FacebookUser _user, UIFBInviteWP8Dialog _parentDialog)
    {
        friend = _user;
        parentDialog = _parentDialog;

        labelName.text = friend.fb_name;
        // The toggle starts from the parent's current selection, so rebuilt rows keep earlier
        // choices.
        toggle.value = parentDialog.CheckSelected(friend.fb_name, friend.fb_id);
    }

    public void OnToogleSelect()
    {
        if (friend == null)
        {
            return;
        }

        // Keys are names, so two friends with the same fb_name share one entry, and the
        // contains-checks keep add and remove from throwing on repeats.
        if (toggle.value)
        {
            if (!parentDialog.selectedFriends.ContainsKey(friend.fb_name))
            {
                parentDialog.selectedFriends.Add(friend.fb_name, friend.fb_id);
            }
        }
        else
        {
            if (parentDialog.selectedFriends.ContainsKey(friend.fb_name))
            {
                parentDialog.selectedFriends.Remove(friend.fb_name);
            }
        }
    }

    IEnumerator LoadImage()
    {
        WWW www = new WWW(friend.image_url);
        yield return www;

        // On a download error the texture stays as it was.
        if (www.error == null)
        {
            img.mainTexture = www.texture;
        }
    }
}
