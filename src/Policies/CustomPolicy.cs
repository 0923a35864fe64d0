/*
 * Holds the text of one custom kingdom policy and manages it at runtime. InstallPolicy registers a
 * PolicyObject under the stored id with the game's object manager, initializes its texts and
 * effect values, and adds it to DefaultPolicies.All so it appears among the policies. Lookups and
 * removal find a kingdom's policy by comparing StringId with the stored id, not by reference to
 * the installed object. That lets UninstallPolicy clear the policy from kingdoms even when
 * InstallPolicy was never called this session.
 */
using System;
using System.Linq;
using SandBox.CampaignBehaviors;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;

namespace RightfulOwnership.Policies
{
    public class CustomPolicy
    {
        string id = "";
        string title = "";
        string description = "";
        string subDescription = "";

        PolicyObject policy;

        public CustomPolicy(string id, string title, string description, string subDescription)
        {
            this.id = id;
            this.title = title;
            this.description = description;
            this.subDescription = subDescription;
        }

        public void InstallPolicy(Game game)
        {
            policy = game.ObjectManager.RegisterPresumedObject(new PolicyObject(id));
            policy.Initialize(new TextObject(title), new TextObject(description), new TextObject("null"), new TextObject(subDescription), 0.5f, 0.5f, -0.5f);
            DefaultPolicies.All.Add(policy);
        }
        public String Id { get { return id; } }
        /// <summary>
        /// Linear scan of the kingdom's active policies, so its cost grows with the number of
        /// policies the kingdom has active.
        /// </summary>
        public bool IsPolicyActive(Kingdom k)
        {
            foreach(PolicyObject p in k.ActivePolicies)
            {
                if (p.StringId.Equals(id))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the kingdom's own policy instance with this id, or null when it is not active;
        /// RemovePolicy receives that instance.
        /// </summary>
        private PolicyObject GetPolicyObjectFromKingdom(Kingdom k)
        {
            foreach (PolicyObject p in k.ActivePolicies)
            {
                if (p.StringId.Equals(id))
                    return p;
            }
            return null;
        }
        public void UninstallPolicy() {
            foreach (Kingdom k in Kingdom.All)
            {
                // The IsPolicyActive check ensures GetPolicyObjectFromKingdom finds a match, so
                // RemovePolicy is not handed null.
                if(k != null && k.IsKingdomFaction && IsPolicyActive(k)) {
                    PolicyObject p = GetPolicyObjectFromKingdom(k);
                    k.RemovePolicy(p);

                }
            }
        }
    }
}
