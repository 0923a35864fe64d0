/*
 * Settlement-claimant decision that stores the capturing hero and the siege at construction and
 * hands the choice of the settlement's new owner to the capturer's clan, not to the base
 * decision's chooser.
 */
using RightfulOwnership;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.Election;

namespace RightfulOwnership.Decisions
{
    public class FairSettlementClaimantDecision : SettlementClaimantDecision
    {
        private Hero captor;
        private SiegeEvent siege;

        public FairSettlementClaimantDecision(Clan proposerClan, Settlement settlement, Hero capturerHero, Clan clanToExclude, int maxWaitInHours, SiegeEvent siege) 
            : base(proposerClan, settlement, capturerHero, clanToExclude, maxWaitInHours)
        {
            this.captor = capturerHero;
            this.siege = siege;
        }

        /// <summary>
        /// The chooser is fixed by whichever hero was passed as capturerHero; the base selection is
        /// not consulted.
        /// </summary>
        public override Clan DetermineChooser()
        {
            return captor.Clan;
        }
    }
}
