/*
 * Replaces the game's owner-change notification when the player's own siege capture skips the
 * election. In that case it shows a short "{SETTLEMENT} is yours." message instead of the default
 * text. All other owner changes go through to the original handler unchanged. It uses the same
 * BypassElection test as ElectionPatch, with an added check that the capturer is the main hero.
 */
using HarmonyLib;
using static TaleWorlds.CampaignSystem.Actions.ChangeOwnerOfSettlementAction;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors;
using SandBox.CampaignBehaviors;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;

namespace RightfulOwnership.Patches
{
    [HarmonyPatch(typeof(DefaultNotificationsCampaignBehavior), "OnSettlementOwnerChanged")]
    public class NotificationPatch
    {
        static bool Prefix(DefaultNotificationsCampaignBehavior __instance, ref Settlement settlement, ref bool openToClaim, ref Hero newOwner, ref Hero previousOwner, ref Hero capturerHero, ref ChangeOwnerOfSettlementDetail detail)
        {
            if (detail == ChangeOwnerOfSettlementDetail.BySiege && Hero.MainHero == capturerHero && Main.BypassElection(capturerHero.MapFaction))
            {
                //Write the new lord notification
                TextObject textObject = new TextObject("{SETTLEMENT} is yours.");
                textObject.SetTextVariable("SETTLEMENT", settlement.Name);
                InformationManager.AddQuickInformation(textObject, 0, null, "");

                // Returning false tells Harmony to skip the original notification method, so only
                // this message appears.
                return false;
            }
            // Any other owner change, or any capture by someone other than the player, runs the
            // default notification.
            return true;
        }
    }
}
