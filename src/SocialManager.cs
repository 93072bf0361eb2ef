using System;
using Cloud;
using UnityEngine;

/// <summary>
/// Signs the player in and keeps a copy of the progress in the cloud.
/// </summary>
public class SocialManager
{
    const string SaveName = "PlayerState";

    Action _postponed;

    public bool Authenticated { get; private set; }

    public SocialManager()
    {
        if (GameCore.PlayerPrefsHelper.LoginDisabled)
        {
            return;
        }
        // The answer may come at once, before GameCore holds this manager, so it waits for the next Update.
        Social.localUser.Authenticate(success => _postponed = () => OnAuthenticated(success));
    }

    public void ExecutePostponedActions()
    {
        var action = _postponed;
        _postponed = null;
        action?.Invoke();
    }

    void OnAuthenticated(bool success)
    {
        Authenticated = success;
        if (!success)
        {
            return;
        }
        var bytes = SavedGames.Load(SaveName);
        if (bytes != null)
        {
            GameCore.Instance.PlayerState.MergeWith(bytes);
        }
    }

    public void TrySaveToCloud()
    {
        if (!Authenticated)
        {
            return;
        }
        SavedGames.Save(SaveName, GameCore.Instance.PlayerState.ToBytes());
    }
}
