// The start: plays the game's part, loading the module and having a settlement taken by siege.
// Usage: dotnet run --project example -- <settlement> <captor> [player] [policy]
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.Actions;
using TaleWorlds.MountAndBlade;

MBSubModuleBase module = MBSubModuleBase.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml"));

Kingdom kingdom = new Kingdom();
Hero ruler = new Hero("the ruler", new Clan(kingdom));
Hero captor = new Hero(args[1], new Clan(kingdom));
Settlement settlement = new Settlement(args[0], new Hero("an enemy lord", new Clan(new Kingdom())));
if (args.Contains("player"))
{
    Hero.MainHero = captor;
}
if (args.Contains("policy"))
{
    kingdom.AddPolicy(new PolicyObject("policy_rightful_ownership"));
}

module.StartCampaign();
ChangeOwnerOfSettlementAction.ApplyBySiege(ruler, captor, settlement);

Console.WriteLine($"{settlement.Name} is owned by {settlement.Owner.Name}");
Console.WriteLine($"Open claimant decisions in the kingdom: {kingdom.Decisions.Count}");
Console.WriteLine($"The kingdom's active policies: {string.Join(", ", kingdom.ActivePolicies.Select(p => p.StringId))}");
