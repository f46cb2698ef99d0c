// Stands in for Rain World (Assembly-CSharp): only the game's members that the plug-in and its host use.
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Expedition;
using static MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName;

public class ExtEnumType { public List<string> entries = new(); }

public class ExtEnum<T> where T : ExtEnum<T>
{
    public static ExtEnumType values = new();
    public string value;

    public ExtEnum(string value, bool register)
    {
        this.value = value;
        if (register && !values.entries.Contains(value))
            values.entries.Add(value);
    }

    public override bool Equals(object obj) => obj is ExtEnum<T> other && other.value == value;
    public override int GetHashCode() => value.GetHashCode();
    public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => Equals(a, b);
    public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => !Equals(a, b);
}

public class SlugcatStats
{
    public class Name : ExtEnum<Name>
    {
        public static readonly Name White = new("White", true), Yellow = new("Yellow", true), Red = new("Red", true), Night = new("Night", true);
        static Name() { }
        public Name(string value, bool register) : base(value, register) { }
    }

    public static string getSlugcatName(Name i) => i.value;
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static SlugcatStats.Name Gourmand, Artificer, Spear, Rivulet, Saint, Sofanthiel, Slugpup;

            public static void RegisterValues()
            {
                foreach (var field in typeof(SlugcatStatsName).GetFields())
                    field.SetValue(null, new SlugcatStats.Name(field.Name, true));
            }
        }
    }
}

namespace RWCustom
{
    public static class Custom { }
}

public class ModManager
{
    public static bool MSC, Expedition, CoopAvailable;
    public class Mod { public string id; }
}

public class RainWorld
{
    public bool ExpeditionMode;
    public PlayerProgression progression;

    public RainWorld() => progression = new PlayerProgression { rainWorld = this };

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnModsInit()
    {
        if (ModManager.MSC)
            RegisterValues();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnModsDisabled(ModManager.Mod[] newlyDisabledMods) { }
}

public class PlayerProgression { public RainWorld rainWorld; }

public class ProcessManager(RainWorld rainWorld) { public RainWorld rainWorld = rainWorld; }

public class SaveState(SlugcatStats.Name saveStateNumber, PlayerProgression progression)
{
    public SlugcatStats.Name saveStateNumber = saveStateNumber;
    public PlayerProgression progression = progression;
    public string denPosition;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void setDenPosition() => denPosition = progression.rainWorld.ExpeditionMode ? ExpeditionData.startingDen : "SU_C04";
}

public static class AssetManager
{
    public static string ResolveFilePath(string path) => Path.GetFullPath(path);
}

namespace Expedition
{
    public static class ExpeditionData
    {
        public static SlugcatStats.Name slugcatPlayer = SlugcatStats.Name.White;
        public static string startingDen = "SU_A43";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<SlugcatStats.Name> GetPlayableCharacters()
        {
            var list = new List<SlugcatStats.Name> { SlugcatStats.Name.White, SlugcatStats.Name.Yellow, SlugcatStats.Name.Red };
            if (ModManager.MSC)
                list.AddRange(new[] { Gourmand, Artificer, Spear, Rivulet, Saint });
            return list;
        }
    }

    public static class ExpeditionGame { public static List<SlugcatStats.Name> playableCharacters = new(); }

    public static class ExpeditionProgression
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckUnlocked(ProcessManager manager, SlugcatStats.Name slugcat) => slugcat == SlugcatStats.Name.White || slugcat == SlugcatStats.Name.Yellow;
    }
}
