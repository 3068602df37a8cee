using UnityEngine;

public static partial class Scenes
{
    static void Splash() { }
    static void Login() { }
    static void PriledexIdentityTest() { }
    static void Benchmark03() { }
}
