// Stand-in for MonoMod HookGen's On./IL. hook events of the game.
using System;
using System.Collections.Generic;
using Menu;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using GameMenu = Menu.Menu;
using Name = SlugcatStats.Name;
using Page = Menu.CharacterSelectPage;
using RW = RainWorld;
using Save = SaveState;
using UnityEngine;

namespace On
{
    public class RainWorld
    {
        public delegate void orig_OnModsInit(RW self);
        public delegate void orig_OnModsDisabled(RW self, ModManager.Mod[] newlyDisabledMods);
        /// <summary>
        /// Removing a handler with -= does nothing in this stub, unlike HookGen's events, which
        /// undo the hook.
        /// </summary>
        public static event Action<orig_OnModsInit, RW> OnModsInit { add => Hook.On(value); remove { } }
        public static event Action<orig_OnModsDisabled, RW, ModManager.Mod[]> OnModsDisabled { add => Hook.On(value); remove { } }
    }

    public class SaveState
    {
        public delegate void orig_ctor(Save self, Name saveStateNumber, PlayerProgression progression);
        public delegate void orig_setDenPosition(Save self);
        public static event Action<orig_ctor, Save, Name, PlayerProgression> ctor { add => Hook.On(value); remove { } }
        public static event Action<orig_setDenPosition, Save> setDenPosition { add => Hook.On(value); remove { } }
    }
}

namespace On.Expedition
{
    public class ExpeditionData
    {
        public delegate List<Name> orig_GetPlayableCharacters();
        public static event Func<orig_GetPlayableCharacters, List<Name>> GetPlayableCharacters { add => Hook.On(value); remove { } }
    }

    public class ExpeditionProgression
    {
        public delegate bool orig_CheckUnlocked(ProcessManager manager, Name slugcat);
        public static event Func<orig_CheckUnlocked, ProcessManager, Name, bool> CheckUnlocked { add => Hook.On(value); remove { } }
    }
}

namespace On.Menu
{
    public class CharacterSelectPage
    {
        public delegate void orig_ctor(Page self, GameMenu menu, MenuObject owner, Vector2 pos);
        public delegate void orig_Singal(Page self, MenuObject sender, string message);
        public delegate MenuIllustration orig_GetSlugcatPortrait(Page self, Name slugcat, Vector2 pos);
        public delegate void orig_UpdateSelectedSlugcat(Page self, int num);
        public static event Action<orig_ctor, Page, GameMenu, MenuObject, Vector2> ctor { add => Hook.On(value); remove { } }
        public static event Action<orig_Singal, Page, MenuObject, string> Singal { add => Hook.On(value); remove { } }
        public static event Func<orig_GetSlugcatPortrait, Page, Name, Vector2, MenuIllustration> GetSlugcatPortrait { add => Hook.On(value); remove { } }
        public static event Action<orig_UpdateSelectedSlugcat, Page, int> UpdateSelectedSlugcat { add => Hook.On(value); remove { } }
    }
}

namespace IL.Menu
{
    public class CharacterSelectPage
    {
        public static event ILContext.Manipulator ctor { add => Hook.IL(typeof(Page).GetConstructors()[0], value); remove { } }
    }
}
