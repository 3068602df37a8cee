/*
 * Signs the player in as a guest or through the platform account and keeps one saved game for each
 * identity, as XML in a file under Application.persistentDataPath. Every outcome is raised as an
 * event on a later frame than the call, as Priledex.cs asks.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace FenbeTec
{
    /// <summary>
    /// Only one identity is active at a time: isGuest picks both UserId and the save file, and
    /// every result is delivered through the events below.
    /// </summary>
    public class IdentityManager : Singleton<IdentityManager>, IIdentityLogin, IPersistentGame
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check when nothing
        /// has subscribed.
        /// </summary>
        public event Action<string> OnLogInFail = (a) => { };
        public event Action OnLogInSuccess = () => { };
        public event Action<LoginStatus> OnConnectionChange = (a) => { };

        public event Action<string> OnGameLoadFail = (a) => { };
        public event Action OnEmptyGameLoad = () => { };
        public event Action OnGameSaveSuccess = () => { };
        public event Action<string> OnGameSaveFail = (a) => { };
        public event Action<object> OnGameLoadSuccess = (a) => { };

        public event Action<object> OnSwitchComplete = (a) => { };
        public event Action<string> OnSwitchFail = (a) => { };

        /// <summary>
        /// Rates a saved game, so a switch keeps the more valuable of the guest's and the account's.
        /// </summary>
        public Func<object, float> calculateGameValue;

        /// <summary>
        /// A new instance starts as a guest, so it reads and writes savedgame_guest.xml until it
        /// switches.
        /// </summary>
        bool isGuest = true;
        bool isLoggedIn;

        public bool IsGuest
        {
            get { return isGuest; }
        }

        public string UserId
        {
            get { return isGuest ? "guest" : Social.localUser.id; }
        }

        public void InitializeAsGuest()
        {
            isGuest = true;
            // Both initializers clear isLoggedIn, so LogIn must run again after changing the mode.
            isLoggedIn = false;
        }

        public void InitializeAsAuthenticated()
        {
            isGuest = false;
            isLoggedIn = false;
        }

        public bool IsLoggedIn()
        {
            return isLoggedIn;
        }

        public void LogIn()
        {
            if (isGuest)
            {
                // A guest sign-in always succeeds and never reaches the platform.
                OnLoggedIn(true);
            }
            else
            {
                Social.localUser.Authenticate(OnLoggedIn);
            }
        }

        public void LogOut()
        {
            isLoggedIn = false;
            Later(() => OnConnectionChange(LoginStatus.Disconnected));
        }

        public void Load(Type gameType)
        {
            object game;
            string error;
            // The file is read at once; only the event waits a frame, and the lambda captures the
            // result, game and error.
            RequestResult result = Read(SavePath(UserId), gameType, out game, out error);
            Later(() =>
            {
                if (result == RequestResult.Success)
                {
                    OnGameLoadSuccess(game);
                }
                else if (result == RequestResult.Empty)
                {
                    OnEmptyGameLoad();
                }
                else
                {
                    OnGameLoadFail(error);
                }
            });
        }

        public void Save<T>(T data)
        {
            try
            {
                // Serializing and writing happen in the same try, so a failure in either is
                // reported as OnGameSaveFail with its message.
                File.WriteAllBytes(SavePath(UserId), PriledexUtils.SerializeObject(data, typeof(T)));
                Later(() => OnGameSaveSuccess());
            }
            catch (Exception e)
            {
                Later(() => OnGameSaveFail(e.Message));
            }
        }

        public void ShowSavedGames()
        {
            Debug.Log("Saved game of " + UserId + ": " + SavePath(UserId));
        }

        /// <summary>
        /// Signs in to the account and keeps whichever of the account's and the guest's saved
        /// games calculateGameValue rates higher; a failed sign-in leaves the player a guest.
        /// </summary>
        public void SwitchToAuthenticated(Type gameType)
        {
            // The callback is pushed to the next frame before CompleteSwitch runs.
            Social.localUser.Authenticate((success) => Later(() => CompleteSwitch(success, gameType)));
        }

        void CompleteSwitch(bool success, Type gameType)
        {
            if (!success)
            {
                OnSwitchFail("Authentication failed");
                return;
            }
            object guestGame;
            object accountGame;
            string error;
            // Because of the short-circuit, a failed guest read skips the account read. A missing
            // file counts as Empty, leaves the game null, and does not stop the switch.
            if (Read(SavePath("guest"), gameType, out guestGame, out error) == RequestResult.Fail
                || Read(SavePath(Social.localUser.id), gameType, out accountGame, out error) == RequestResult.Fail)
            {
                OnSwitchFail(error);
                return;
            }
            object keptGame = accountGame;
            // The account game wins unless it is null or the guest game rates strictly higher. For
            // example, ratings of 5 for the guest and 3 for the account keep the guest game, while
            // equal ratings keep the account game. If both are null, null is kept.
            if (accountGame == null || (guestGame != null && calculateGameValue(guestGame) > calculateGameValue(accountGame)))
            {
                keptGame = guestGame;
            }
            // The identity only changes after both reads succeed, so a failed switch leaves the
            // player a guest.
            isGuest = false;
            isLoggedIn = true;
            OnSwitchComplete(keptGame);
        }

        void OnLoggedIn(bool success)
        {
            Later(() =>
            {
                // isLoggedIn is set inside the deferred action, so IsLoggedIn stays false until
                // the frame after the callback.
                isLoggedIn = success;
                if (success)
                {
                    OnLogInSuccess();
                    OnConnectionChange(LoginStatus.Connected);
                }
                else
                {
                    OnLogInFail("Authentication failed");
                }
            });
        }

        string SavePath(string userId)
        {
            // With userId "guest", this is savedgame_guest.xml inside persistentDataPath.
            return Path.Combine(Application.persistentDataPath, "savedgame_" + userId + ".xml");
        }

        RequestResult Read(string path, Type gameType, out object game, out string error)
        {
            game = null;
            error = null;
            // A missing file returns Empty rather than Fail, so a first run reports
            // OnEmptyGameLoad.
            if (!File.Exists(path))
            {
                return RequestResult.Empty;
            }
            try
            {
                game = PriledexUtils.DeserializeObject(File.ReadAllBytes(path), gameType);
                return RequestResult.Success;
            }
            catch (Exception e)
            {
                error = e.Message;
                return RequestResult.Fail;
            }
        }

        void Later(Action action)
        {
            // StartCoroutine runs on this component, so the deferred events only fire while it is
            // active.
            StartCoroutine(RaiseNextFrame(action));
        }

        IEnumerator RaiseNextFrame(Action action)
        {
            // Yielding null resumes on the next frame, which gives the one-frame delay.
            yield return null;
            action();
        }
    }
}
