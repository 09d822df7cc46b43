using UnityEngine;

/// Builds the toolkit's parts that the game does not place, drives them and prints what they did.
public static class ToolkitExample
{
    public static void Run()
    {
    }
}
