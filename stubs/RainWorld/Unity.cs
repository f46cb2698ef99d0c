// Stand-in for UnityEngine, the game's engine.
using System;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    /// <summary>
    /// Warnings and errors print like plain logs here, without Unity's log levels.
    /// </summary>
    public static void LogWarning(object message) => Log(message);
    public static void LogError(object message) => Log(message);
    public static void LogException(Exception exception) => Log(exception);
}

public static class Mathf
{
    public static int Min(int a, int b) => Math.Min(a, b);
    public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
}

public struct Vector2(float x, float y)
{
    public float x = x, y = y;

    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public override string ToString() => $"({x}, {y})";
}
