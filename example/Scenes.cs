// The scenes by build index, each built in code as its scene file would hold it.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene(0, "Splash", Splash);
        Engine.RegisterScene(1, "Login", Login);
        Engine.RegisterScene(2, "MainMenu", MainMenu);
        Engine.RegisterScene(3, "Game", Game);
        Engine.RegisterScene(4, "Shop", Shop);
        Engine.RegisterScene(5, "Character", Character);
        Engine.RegisterScene(6, "PriledexAdsTest", PriledexAdsTest);
        Engine.RegisterScene(7, "PriledexIdentityTest", PriledexIdentityTest);
        Engine.RegisterScene(8, "Benchmark03", Benchmark03);
    }
}
