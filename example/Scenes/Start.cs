/*
 * Most methods here lay out one scene through Build calls: a Canvas, a full-screen fade image, a
 * component whose fields come from an anonymous object, and buttons wired to that component's
 * methods. Splash and Login both fade from black and back, using gradients from Fade.
 */
using UnityEngine;

public static partial class Scenes
{
    static void Splash()
    {
        var canvas = Build.Obj("Canvas");
        var fade = Build.Img("Fade", canvas);
        // colorIn runs from opaque to clear black and colorOut the reverse, with fadeIn,
        // waitVideoTime and fadeOut as times in seconds.
        Build.Add<FadeScreen>(canvas, new { nextSceneName = "Login", fadeImage = fade, colorIn = Fade(1, 0), colorOut = Fade(0, 1), fadeIn = 0.5f, waitVideoTime = 1f, fadeOut = 0.5f });
        var loading = Build.Add<InitLoading>(canvas, new { gameScene = 1 });
        // Skip calls InitScene on the loader directly, so it does not wait for the fade.
        Build.Btn("Skip", canvas, loading.InitScene);
    }

    static void Login()
    {
        var canvas = Build.Obj("Canvas");
        var fade = Build.Img("Fade", canvas);
        var retry = Build.Panel("RetryLoginPanel", canvas);
        var login = Build.Add<LoginManager>(canvas, new { nextSceneName = "MainMenu", retryLoginPanel = retry, fadeImage = fade, colorIn = Fade(1, 0), colorOut = Fade(0, 1), fadeIn = 0.3f, waitVideoTime = 0.5f, fadeOut = 0.3f });
        // The Retry button sits inside the retry panel, so it only appears when LoginManager shows
        // that panel.
        Build.Btn("Retry", retry, login.HideRetryPanel);
        Build.Add<PlayerDataLogic>(Build.Obj("PlayerData"));
    }

    // Back to Login, which signs in and loads the save before the main menu.
    static void PriledexIdentityTest()
    {
        var canvas = Build.Obj("Canvas");
        var selector = Build.Add<IdentityModeSelector>(canvas, new { nextSceneName = "Login" });
        Build.Btn("Authenticated", canvas, selector.OnAuthenticatedClick);
        Build.Btn("Guest", canvas, selector.OnGuestClick);
    }

    static void Benchmark03()
    {
        Build.Add<TMPro.Examples.Benchmark03>(Build.Obj("Benchmark"), new { SpawnType = 0, NumberOfNPC = 12, TheFont = new Font { name = "Arial" } });
    }

    // Black, from one alpha to the other.
    static Gradient Fade(float from, float to)
    {
        var g = new Gradient();
        // Both colour keys are black, so only the alpha changes from time 0 to time 1; with the
        // default blend, Fade(1, 0) has alpha 0.5 at time 0.5.
        g.SetKeys(new[] { new GradientColorKey(Color.black, 0), new GradientColorKey(Color.black, 1) }, new[] { new GradientAlphaKey(from, 0), new GradientAlphaKey(to, 1) });
        return g;
    }
}
