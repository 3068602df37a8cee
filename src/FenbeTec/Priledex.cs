/*
 * LogIn, LogOut, Load and Save return nothing, so every outcome, including an empty load or a
 * dropped connection, arrives only through the matching event. Listeners have to be attached
 * before these calls to see it.
 */
namespace FenbeTec
{
    using System;

    public interface IIdentityLogin
    {
        event Action<string> OnLogInFail;

        event Action OnLogInSuccess;

        event Action<LoginStatus> OnConnectionChange;

        string UserId { get; }

        bool IsLoggedIn();

        void LogIn();

        void LogOut();
    }

    public interface IPersistentGame
    {
        event Action<string> OnGameLoadFail;

        event Action OnEmptyGameLoad;

        event Action OnGameSaveSuccess;

        event Action<string> OnGameSaveFail;

        event Action<object> OnGameLoadSuccess;

        /// <summary>
        /// Load is given the Type to rebuild, and OnGameLoadSuccess hands back a plain object that
        /// the subscriber casts to that type.
        /// </summary>
        void Load(Type gameType);

        void Save<T>(T data);

        void ShowSavedGames();
    }

    public enum LoginStatus
    {
        Connected,
        Disconnected
    }

    public enum RequestResult
    {
        Success,
        Fail,
        Empty
    }
}
