/*
 * Module entry point that reads config.xml through Settings when the module loads, decides from it
 * whether the Rightful Ownership policy is used, builds that policy and applies every Harmony
 * patch in the assembly. Once a campaign finishes initializing, it installs the policy, or removes
 * it from kingdoms that still hold it. The patches call BypassElection to decide whether a
 * settlement taken by siege skips the claimant election. OnSubModuleLoad has to run first, because
 * it sets usePolicy and creates roPolicy, which the other members read.
 */
using HarmonyLib;
using RightfulOwnership.Policies;
using System;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.CampaignSystem;
using TaleWorlds.MountAndBlade;
using SandBox.CampaignBehaviors;

namespace RightfulOwnership
{
    public class Main : MBSubModuleBase
    {
        public static bool usePolicy;
        private static Settings settings;
        private static CustomPolicy roPolicy;
        private static bool settingsRead = false;

        /// <summary>
        /// Example: with usePolicy false, every kingdom faction bypasses; with it true, only
        /// kingdoms whose active policies include the custom one do. Non-kingdom factions never
        /// bypass.
        /// </summary>
        public static bool BypassElection(IFaction kingdom)
        {
            // The && short-circuits, so the cast to Kingdom is only reached once IsKingdomFaction
            // is true.
            return kingdom.IsKingdomFaction && (!usePolicy || roPolicy.IsPolicyActive((Kingdom)kingdom));
        }

        protected override void OnBeforeInitialModuleScreenSetAsRoot()
        {
            InformationManager.DisplayMessage(new InformationMessage("[RightfulOwnership] Loaded, UsePolicy = ".Add(Main.usePolicy.ToString(), true), Color.FromUint(4282569842U)));
            if(!settingsRead)
                InformationManager.DisplayMessage(new InformationMessage("[RightfulOwnership] Failed to read config.xml ".Add(Main.usePolicy.ToString(), true), Color.FromUint(4282569842U)));
        }

        protected override void OnSubModuleLoad()
        {
            settings = new Settings();
            settingsRead = settings.Init();
            if (!settingsRead)
            {
                // A missing or unreadable config falls back to the vanilla-wide behaviour of
                // bypassing elections for every kingdom.
                Main.usePolicy = false;
            } else
            {
                Main.usePolicy = settings.GetUsePolicy();
            }

            roPolicy = new CustomPolicy("policy_rightful_ownership", "Rightful Ownership", "The rightful owner of a besieged settlement is determined by the captor, not by a vote.", "Skips the election and grants immediate ownership of a besieged settlement to the captor");

            Harmony.DEBUG = false;
            // Clears Harmony's log file, so the error written below belongs to this load.
            FileLog.Reset();
            var harmony = new Harmony("mod.bannerlord.rightfulownership");
            try
            {
                // Patches every HarmonyPatch-attributed class in this assembly, including
                // ElectionPatch and NotificationPatch; a failure is logged and loading carries on.
                harmony.PatchAll();
            } catch (Exception ex)
            {
                FileLog.Log("Error patching:\n" + ex.Message + " \n\n" + ex.InnerException?.Message);
            }
        }

        public override void OnGameInitializationFinished(Game game)
        {
            if (game.GameType is Campaign)
            {
                if (usePolicy)
                {
                    roPolicy.InstallPolicy(game);
                }
                else
                {
                    // With the policy disabled, any kingdom that still lists it as active has it
                    // removed.
                    roPolicy.UninstallPolicy();
                    InformationManager.DisplayMessage(new InformationMessage("[RightfulOwnership] Removed defunct policies", Color.FromUint(4282569842U)));
                }
            }
        }
    }
}
