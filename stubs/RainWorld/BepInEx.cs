// Stands in for BepInEx, the plug-in loader: a plug-in's base class and attribute.
using System;

namespace BepInEx;

public abstract class BaseUnityPlugin { }

[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin(string GUID, string Name, string Version) : Attribute { }
