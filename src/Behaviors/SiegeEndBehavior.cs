/*
 * Campaign behavior that subscribes to no campaign events and stores no save data; its siege-end
 * handler has no body.
 */
using TaleWorlds.CampaignSystem;

namespace RightfulOwnership.Behaviors
{
    class SiegeEndBehavior : CampaignBehaviorBase
    {
        public override void RegisterEvents()
        {
        }

        public override void SyncData(IDataStore dataStore)
        {
        }

        private void OnSiegeEventEnd()
        {
        }
    }
}
