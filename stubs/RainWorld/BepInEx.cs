// Stand-in for BepInEx, the plug-in loader.
using System;

namespace BepInEx;

public abstract class BaseUnityPlugin { }

/// <summary>
/// This stub discards its arguments, unlike BepInEx, which keeps them.
/// </summary>
public class BepInPlugin(string GUID, string Name, string Version) : Attribute { }
