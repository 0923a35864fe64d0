/*
 * Wraps SettlementClaimantCampaignBehavior.OnSettlementOwnerChanged so that a siege capture in a
 * bypassing kingdom never opens a claimant election. The prefix marks the settlement as not open
 * to claim before the original runs. The postfix then gives the settlement straight to the
 * capturer. Both check the same condition on the capturer's map faction, so they act on the same
 * events.
 */
using HarmonyLib;
using SandBox.CampaignBehaviors;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.Actions;
using static TaleWorlds.CampaignSystem.Actions.ChangeOwnerOfSettlementAction;
using TaleWorlds.CampaignSystem.Election;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors;
using TaleWorlds.Core;

namespace RightfulOwnership.Patches
{
    [HarmonyPatch(typeof(SettlementClaimantCampaignBehavior), "OnSettlementOwnerChanged")]
    public class ElectionPatch
    {
        static void Prefix(SettlementClaimantCampaignBehavior __instance, ref Settlement settlement, ref bool openToClaim, ref Hero newOwner, ref Hero oldOwner, ref Hero capturerHero, ref ChangeOwnerOfSettlementDetail detail)
        {
            if (detail == ChangeOwnerOfSettlementDetail.BySiege && Main.BypassElection(capturerHero.MapFaction))
            {
               // Because openToClaim is passed by ref, the original method sees false and does not
               // treat the settlement as open to claim.
               openToClaim = false;
            } 
        }

        static void Postfix(SettlementClaimantCampaignBehavior __instance, ref Settlement settlement, ref bool openToClaim, ref Hero newOwner, ref Hero oldOwner, ref Hero capturerHero, ref ChangeOwnerOfSettlementDetail detail)
        {
            if (detail == ChangeOwnerOfSettlementDetail.BySiege && Main.BypassElection(capturerHero.MapFaction))
            {
                // Runs after the original, so ownership goes to the capturing hero with the
                // default owner-change detail.
                ChangeOwnerOfSettlementAction.ApplyByDefault(capturerHero, settlement);
            }
        }
    }
}
