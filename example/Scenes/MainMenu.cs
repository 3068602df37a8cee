using UnityEngine;

public static partial class Scenes
{
    static void MainMenu() { }
    static void Shop() { }
    static void Character() { }
}
