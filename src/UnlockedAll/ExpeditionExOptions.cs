/*
 * Extends the Expedition character select so that every registered slugcat can be picked, paging
 * the extra ones ten at a time. The playable-character hook builds the list that the page hooks
 * later index by slot. Buttons from slot 3 onward are placed either by the IL edit of the page
 * constructor or by ShowButton, which moves the current page on screen and parks the rest at
 * (3000, 3000). The shared page field links the constructor hook, the Next/Prev signals and
 * ShowButton. Other hooks treat non-base characters as unlocked, supply their names, descriptions
 * and portraits, and, when SlugBase is present, bypass two of its save-state hooks in Expedition
 * mode.
 */
using BepInEx;
using System;
using System.IO;
using System.Linq;
using Menu;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using Expedition;
using RWCustom;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using Mono.Cecil.Cil;
using MoreSlugcats;


namespace ExpeditionEx
{
    [BepInPlugin("expeditionformod", "Expedition for Mod Cat", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        // Add hooks
        public void OnEnable()
        {
            On.RainWorld.OnModsInit += RainWorld_OnModsInit;
        }
        private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            //// do it after mod inited
            try
            {
                // The game's init runs inside its own try so that an exception thrown there, for
                // example by another mod's init, is only logged and the hooks below still get
                // registered.
                orig(self);
            } catch(Exception e)
            {
                Debug.LogException(e);
                Debug.LogWarning("[Expedition Ex] Another mod init failed");
            }
            try
            {
                // OnModsInit can run more than once, and the flag keeps each hook from being
                // attached a second time.
                if (!isLoaded)
                {
                    On.Expedition.ExpeditionData.GetPlayableCharacters += ExpeditionData_GetPlayableCharacters;
                    On.Menu.CharacterSelectPage.ctor += CharacterSelectPage_ctor;
                    IL.Menu.CharacterSelectPage.ctor += IL_CharacterSelectPage_ctor;
                    On.Menu.CharacterSelectPage.Singal += CharacterSelectPage_Singal;
                    On.Menu.CharacterSelectPage.GetSlugcatPortrait += CharacterSelectPage_GetSlugcatPortrait;
                    On.Menu.CharacterSelectPage.UpdateSelectedSlugcat += CharacterSelectPage_UpdateSelectedSlugcat;
                    On.RainWorld.OnModsDisabled += RainWorld_OnModsDisabled;
                    On.Expedition.ExpeditionProgression.CheckUnlocked += ExpeditionProgression_CheckUnlocked;
                    
                    // The lookup passes false so that a missing SlugBase gives null instead of
                    // throwing, and the two SlugBase hooks are then simply skipped.
                    Type type = Type.GetType("SlugBase.Features.FeatureHooks,SlugBase", false);
                    if (type != null)
                    {
                        // try to fix SaveState.setDenPosition until SlugBase fix
                        new Hook(type.GetMethod("SaveState_ctor", BindingFlags.NonPublic | BindingFlags.Static), typeof(Plugin).GetMethod("SlugBase_SaveState_ctorFix", BindingFlags.Public | BindingFlags.Static));
                        new Hook(type.GetMethod("SaveState_setDenPosition", BindingFlags.NonPublic | BindingFlags.Static), typeof(Plugin).GetMethod("SlugBase_SaveState_setDenPositionFix", BindingFlags.Public | BindingFlags.Static));
                        Debug.Log("[Expedition Ex] fix slugbase");
                    }
                    
                    Debug.Log("[Expedition Ex] mod inited");
                    isLoaded = true;
                }



            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Debug.LogError("[Expedition Ex] mod init failed");
                // The exception is rethrown after logging, so a failure here still reaches the
                // caller of OnModsInit.
                throw;
            }
        }

        private void IL_CharacterSelectPage_ctor(ILContext il)
        {
            ILCursor cursor = new ILCursor(il);

            // The cursor is placed before the first 415f constant, and the delegate rewrites the
            // float then on top of the stack. For example, with 13 or more characters it subtracts
            // (13 - 8) * 55 = 275, and with 8 characters it subtracts 0.
            if(cursor.TryGotoNext(MoveType.AfterLabel,
                i => i.MatchLdcR4(415f)))
            {
                cursor.EmitDelegate<Func<float, float>>((a) =>
                {
                    return a - ((Mathf.Min(ExpeditionGame.playableCharacters.Count, 13) - 8) * 55f);
                });
            } else
            {
                Debug.LogError("[Expedition Ex] IL hook 1 failed");
            }

            // This matches the load of slugcatButtons[local 3] that is followed by a virtual call
            // and then by ldarg.0, where local 3 serves as the slot index. The delegate receives
            // the page and that index.
            if (cursor.TryGotoNext(MoveType.AfterLabel,
                i => i.MatchLdfld<CharacterSelectPage>("slugcatButtons"),
                i => i.MatchLdloc(3),
                i => i.MatchLdelemRef(),
                i => i.OpCode == OpCodes.Callvirt,
                i => i.MatchLdarg(0)))
            {
                cursor.Emit(OpCodes.Ldarg_0);
                cursor.Emit(OpCodes.Ldloc_3);
                cursor.EmitDelegate<Action<CharacterSelectPage, int>>((self, i) =>
                {
                    // Slots 8 to 12 are rebuilt on the first page's layout, where num is the
                    // number of shown slots, capped at 10. With 13 characters, num is 10 and slot
                    // 8 lands at x = 415 - 275 + 110 * 5 = 690. Slots 0 to 7 are left as they are.
                    if (i < 13)
                    {
                        int num = ExpeditionGame.playableCharacters.Count - 3;
                        num = Mathf.Min(10, num);
                        if(i > 7)
                        {
                            self.slugcatButtons[i] = new SelectOneButton(self.menu, self, "", "SLUG-" + i, new Vector2(415f - ((num - 5) * 55f) + 110f * (i - 3), 410f), new Vector2(94f, 94f), self.slugcatButtons, i);
                            self.subObjects.Add(self.slugcatButtons[i]);
                        }
                    } else
                    {
                        // Slots from 13 upward belong to later pages, so their button is built
                        // with that page's count and then hidden off screen until ShowButton
                        // reveals it.
                        int num = Mathf.Min(ExpeditionGame.playableCharacters.Count - 3 - 10 * (i / 10), 10);
                        self.slugcatButtons[i] = new SelectOneButton(self.menu, self, "", "SLUG-" + i, new Vector2(415f - ((num - 5) * 55f) + 110f * (i - 3), 410f), new Vector2(94f, 94f), self.slugcatButtons, i);
                        self.subObjects.Add(self.slugcatButtons[i]);
                        self.slugcatButtons[i].pos = new Vector2(3000f, 3000f);
                    }
                });
            } else
            {
                Debug.LogError("[Expedition Ex] IL hook 2 failed");
            }

        }

        private void CharacterSelectPage_ctor(On.Menu.CharacterSelectPage.orig_ctor orig, CharacterSelectPage self, Menu.Menu menu, MenuObject owner, Vector2 pos)
        {
            // add button
            orig(self, menu, owner, pos);
            // These run after orig so that the page's own objects already exist. Both buttons
            // report through Singal with the messages "NP" and "PP".
            self.subObjects.Add(new SimpleButton(menu, self, "Next Page", "NP", new Vector2(975f, 550f), new Vector2(80f, 40f)));
            if (!ModManager.CoopAvailable)
            {
                self.subObjects.Add(new SimpleButton(menu, self, "Prev Page", "PP", new Vector2(440f, 550f), new Vector2(80f, 40f)));
            } else
            {
                self.subObjects.Add(new SimpleButton(menu, self, "Prev Page", "PP", new Vector2(340f, 550f), new Vector2(80f, 40f)));
            }
            // A new page always starts at page 0, so the index left from an earlier menu is not
            // reused.
            page = 0;
            ShowButton(self);
        }

        /// <summary>
        /// The current page of slots 3 and up is held on the plugin, not on the page, so one index
        /// is shared by whichever page is open.
        /// </summary>
        public int page = 0;

        private void CharacterSelectPage_Singal(On.Menu.CharacterSelectPage.orig_Singal orig, CharacterSelectPage self, MenuObject sender, string message)
        {
            orig(self, sender, message);
            if(message == "NP")
            {
                page++;
                // The last page index is (Count - 4) / 10. With 13 characters there are 10 paged
                // slots and only page 0; with 14 there are two pages, and going past the last one
                // wraps to 0.
                if (page > ((ExpeditionGame.playableCharacters.Count - 4) / 10))
                    page = 0;
                ShowButton(self);
                return;
            }
            if (message == "PP")
            {
                page--;
                // Going back from page 0 wraps to the last page, which uses the same formula as
                // Next.
                if (page < 0)
                    page = (ExpeditionGame.playableCharacters.Count - 4) / 10;
                ShowButton(self);
                return;
            }
        }

        /// <summary>
        /// Every slot from 3 up is hidden first, and then only the current page's slots are placed,
        /// centred on their count num. With a full page of 10, the slot positions run from x = 140
        /// to 1130 in steps of 110. With 5 slots the row starts at 415. Portraits follow their
        /// buttons offset by (5, 5).
        /// </summary>
        public void ShowButton(CharacterSelectPage self)
        {
            for (int i = 3;i < ExpeditionGame.playableCharacters.Count; i++)
            {
                self.slugcatButtons[i].pos = new Vector2(3000f, 3000f);
                self.slugcatPortraits[i].pos = new Vector2(3000f, 3000f) + new Vector2(5f, 5f);
            }
            for (int i = 3 + 10 * page; i < Mathf.Min(3 + 10 * (page + 1), ExpeditionGame.playableCharacters.Count); i++)
            {
                int num = Mathf.Min(3 + 10 * (page + 1), ExpeditionGame.playableCharacters.Count) - 3 - 10 * page;
                self.slugcatButtons[i].pos = new Vector2(415f - ((num - 5) * 55f) + 110f * (i - 3 - 10 * page), 410f);
                self.slugcatPortraits[i].pos = new Vector2(415f - ((num - 5) * 55f) + 110f * (i - 3 - 10 * page), 410f) + new Vector2(5f, 5f);
            }
        }

        private bool isLoaded = false;

        /// <summary>
        /// The SlugBase hook is passed in as modFunc. In Expedition mode it is skipped and the
        /// game's constructor is called directly; otherwise SlugBase's logic runs as usual.
        /// </summary>
        public static void SlugBase_SaveState_ctorFix(Action<On.SaveState.orig_ctor, SaveState, SlugcatStats.Name, PlayerProgression> modFunc, On.SaveState.orig_ctor orig, SaveState self, SlugcatStats.Name saveStateNumber, PlayerProgression progression)
        {
            if (ModManager.Expedition && progression.rainWorld.ExpeditionMode)
            {
                orig(self, saveStateNumber, progression);
            }
            else
            {
                modFunc(orig, self, saveStateNumber, progression);
            }
        }

        /// <summary>
        /// This uses the same bypass as the constructor fix, applied to the den-position step of
        /// the save state.
        /// </summary>
        public static void SlugBase_SaveState_setDenPositionFix(Action<On.SaveState.orig_setDenPosition, SaveState> modFunc, On.SaveState.orig_setDenPosition orig, SaveState self)
        {
            if (ModManager.Expedition && self.progression.rainWorld.ExpeditionMode)
            {
                orig(self);
            }
            else
            {
                modFunc(orig, self);
            }
        }

        // to revert character
        private void RainWorld_OnModsDisabled(On.RainWorld.orig_OnModsDisabled orig, RainWorld self, ModManager.Mod[] newlyDisabledMods)
        {
            orig(self, newlyDisabledMods);
            // This only acts when this mod's own id is among the mods just disabled. A selected
            // character that is not a base one is then replaced with White, so the selection stays
            // valid.
            if (newlyDisabledMods.Any(i => i.id == "expeditionformod"))
            {
                if (!OriginCharacter().Contains(ExpeditionData.slugcatPlayer))
                    ExpeditionData.slugcatPlayer = SlugcatStats.Name.White;
                Debug.Log("[Expedition Ex] reset character");
            }
        }

        private bool ExpeditionProgression_CheckUnlocked(On.Expedition.ExpeditionProgression.orig_CheckUnlocked orig, ProcessManager manager, SlugcatStats.Name slugcat)
        {
            // Every character outside the base list counts as unlocked. Base characters keep the
            // game's own unlock check.
            if (!OriginCharacter().Contains(slugcat))
                return true;
            return orig(manager, slugcat);
        }

        private void CharacterSelectPage_UpdateSelectedSlugcat(On.Menu.CharacterSelectPage.orig_UpdateSelectedSlugcat orig, CharacterSelectPage self, int num)
        {
            // The index is clamped into the playable list before use, so later indexing with num
            // stays in range.
            num = Mathf.Clamp(num, 0, ExpeditionGame.playableCharacters.Count - 1);
            orig(self, num);
            // SlugBase is reached through reflection, and the type is null when SlugBase is
            // absent. Its static Get method is called with the character, and a null result falls
            // through to the plain-name branch.
            Type type = Type.GetType("SlugBase.SlugBaseCharacter,SlugBase", false);
            if (!OriginCharacter().Contains(ExpeditionGame.playableCharacters[num]))
            {
                if (ModManager.MSC && ExpeditionGame.playableCharacters[num] == MoreSlugcatsEnums.SlugcatStatsName.Sofanthiel)
                {
                    self.slugcatName.text = self.menu.Translate("Sofanthiel");
                    self.slugcatDescription.text = self.menu.Translate("Thanks Robin.");
                    self.slugcatScene = MenuScene.SceneID.Landscape_SH;
                }
                else if (ModManager.MSC && ExpeditionGame.playableCharacters[num] == MoreSlugcatsEnums.SlugcatStatsName.Slugpup)
                {
                    self.slugcatName.text = self.menu.Translate("Slugpup");
                    self.slugcatDescription.text = self.menu.Translate("Why you want to play this?");
                }
                else if(type != null && type.GetMethod("Get").Invoke(null, new object[] { ExpeditionGame.playableCharacters[num] }) is object basechar)
                {
                    // The SlugBase description has its <LINE> markers turned into real line breaks
                    // after translation.
                    self.slugcatDescription.text = self.menu.Translate(basechar.GetType().GetProperty("Description").GetValue(basechar).ToString()).Replace("<LINE>", Environment.NewLine);
                    self.slugcatName.text = self.menu.Translate(basechar.GetType().GetProperty("DisplayName").GetValue(basechar).ToString());
                } else
                {
                    // For unknown characters the display name comes from the game's name lookup,
                    // and the description is cleared.
                    self.slugcatName.text = self.menu.Translate(SlugcatStats.getSlugcatName(ExpeditionGame.playableCharacters[num]));
                    self.slugcatDescription.text = "";
                }
            }
        }

        private MenuIllustration CharacterSelectPage_GetSlugcatPortrait(On.Menu.CharacterSelectPage.orig_GetSlugcatPortrait orig, CharacterSelectPage self, SlugcatStats.Name slugcat, Vector2 pos)
        {
            // For a non-base character a portrait file is searched for first by the name
            // multiplayerportrait41-<value>. It then tries multiplayerportrait01- through 31-. If
            // no file is found, the game's own portrait is used.
            if (!OriginCharacter().Contains(slugcat))
            {
                if (File.Exists(AssetManager.ResolveFilePath("illustrations/multiplayerportrait41-" + slugcat.value + ".png")))
                    return new MenuIllustration(self.menu, self, "illustrations", "multiplayerportrait41-" + slugcat.value, pos, true, true);
                for (int i = 0; i < 4; i++)
                {
                    if (File.Exists(AssetManager.ResolveFilePath(string.Format("illustrations/multiplayerportrait{0}1-{1}.png", i, slugcat.value))))
                        return new MenuIllustration(self.menu, self, "illustrations", string.Format("multiplayerportrait{0}1-{1}", i, slugcat.value), pos, true, true);
                }
            }
            return orig(self, slugcat, pos);
        }

        // get base game character
        private List<SlugcatStats.Name> OriginCharacter()
        {
            List<SlugcatStats.Name> cs = new List<SlugcatStats.Name>(){
                SlugcatStats.Name.Yellow,
                SlugcatStats.Name.White,
                SlugcatStats.Name.Red,
            };
            if (ModManager.MSC)
            {
                List<SlugcatStats.Name> msc = new List<SlugcatStats.Name>(){
                    MoreSlugcatsEnums.SlugcatStatsName.Gourmand,
                    MoreSlugcatsEnums.SlugcatStatsName.Artificer,
                    MoreSlugcatsEnums.SlugcatStatsName.Spear,
                    MoreSlugcatsEnums.SlugcatStatsName.Rivulet,
                    MoreSlugcatsEnums.SlugcatStatsName.Saint
                };
                cs.AddRange(msc);
            }
            return cs;
        }

        /// <summary>
        /// orig is never called. The list is every registered slugcat name except those containing
        /// "player" or "night" in any case, or "PRP" in exact case, in registration order. Passing
        /// false creates no new enum entries.
        /// </summary>
        private List<SlugcatStats.Name> ExpeditionData_GetPlayableCharacters(On.Expedition.ExpeditionData.orig_GetPlayableCharacters orig)
        {
            List<SlugcatStats.Name> chars = new List<SlugcatStats.Name>();

            
            foreach (var str in ExtEnum<SlugcatStats.Name>.values.entries)
            {
                if (!str.ToLower().Contains("player") && !str.ToLower().Contains("night") && !str.Contains("PRP"))
                    chars.Add(new SlugcatStats.Name(str, false));
            }
            return chars;
        }

    }
}
