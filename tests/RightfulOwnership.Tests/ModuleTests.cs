using RightfulOwnership.Decisions;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.Actions;
using TaleWorlds.MountAndBlade;
using Xunit;

namespace RightfulOwnership.Tests
{
    // Harmony's patches and Main's fields are process-wide: the module is loaded once, the tests run in turn.
    public class ModuleTests
    {
        private static MBSubModuleBase module;
        private static string loadOutput = Run(() => module = MBSubModuleBase.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml")));

        private Kingdom kingdom = new Kingdom();
        private Hero ruler;
        private Hero captor;
        private Settlement settlement;

        public ModuleTests()
        {
            ruler = new Hero("Ruler", new Clan(kingdom));
            captor = new Hero("Aserai", new Clan(kingdom));
            settlement = new Settlement("Pravend", new Hero("Enemy", new Clan(new Kingdom())));
            Hero.MainHero = null;
        }

        private static string Run(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(output);
            action();
            Console.SetOut(stdout);
            return output.ToString();
        }

        private static string Start(bool usePolicy)
        {
            Main.usePolicy = usePolicy;
            return Run(() => module.StartCampaign());
        }

        private string Siege(Hero captor, Settlement settlement)
        {
            return Run(() => ChangeOwnerOfSettlementAction.ApplyBySiege(ruler, captor, settlement));
        }

        [Fact]
        public void LoadingReadsConfigAndShowsUsePolicy()
        {
            Assert.Contains("[RightfulOwnership] Loaded, UsePolicy = False", loadOutput);
            Assert.DoesNotContain("Failed to read config.xml", loadOutput);
        }

        [Fact]
        public void LordTakingSettlementBySiegeOwnsItWithoutVote()
        {
            Start(false);
            Siege(captor, settlement);
            Assert.Equal(captor, settlement.Owner);
            Assert.Empty(kingdom.Decisions);
        }

        [Fact]
        public void PlayerTakingSettlementIsToldItIsHis()
        {
            Start(false);
            Hero.MainHero = captor;
            string output = Siege(captor, settlement);
            Assert.Contains("Pravend is yours.", output);
            Assert.DoesNotContain("You have taken", output);
        }

        [Fact]
        public void PolicyModeSkipsVoteOnlyForKingdomsThatAdoptedPolicy()
        {
            Start(true);
            Assert.Contains(DefaultPolicies.All, p => p.StringId == "policy_rightful_ownership" && p.Name.ToString() == "Rightful Ownership");
            Siege(captor, settlement);
            Assert.Equal(ruler, settlement.Owner);
            Assert.Single(kingdom.Decisions);

            kingdom.AddPolicy(new PolicyObject("policy_rightful_ownership"));
            Settlement other = new Settlement("Husn Fulq", settlement.Owner);
            Siege(captor, other);
            Assert.Equal(captor, other.Owner);
            Assert.Single(kingdom.Decisions);
        }

        [Fact]
        public void PolicyModeOffRemovesPolicyFromKingdoms()
        {
            kingdom.AddPolicy(new PolicyObject("policy_rightful_ownership"));
            Assert.Contains("[RightfulOwnership] Removed defunct policies", Start(false));
            Assert.Empty(kingdom.ActivePolicies);
        }

        [Fact]
        public void FairDecisionIsChosenByCaptorsClan()
        {
            Assert.Equal(captor.Clan, new FairSettlementClaimantDecision(ruler.Clan, settlement, captor, null, 48, new SiegeEvent()).DetermineChooser());
        }

        [Fact]
        public void GamesOwnPathStandsForCaptorOutsideKingdoms()
        {
            Start(false);
            Hero.MainHero = new Hero("Player", new Clan(null));
            Assert.Contains("You have taken Pravend", Siege(Hero.MainHero, settlement));
            Assert.Equal(ruler, settlement.Owner);
            Assert.Single(kingdom.Decisions);
        }

        [Fact]
        public void SettingsReadUsePolicyOnlyFromWellFormedConfig()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "config.xml");
            string shipped = File.ReadAllText(path);
            try
            {
                Assert.True(ReadUsePolicy(path, shipped.Replace("false", "true")));
                Assert.False(ReadUsePolicy(path, shipped.Replace("false", "yes")));
                Assert.False(ReadUsePolicy(path, shipped.Replace("UsePolicy", "Other")));
                File.WriteAllText(path, "not xml");
                Assert.False(new Settings().Init());
                File.Delete(path);
                Assert.False(new Settings().Init());
            }
            finally
            {
                File.WriteAllText(path, shipped);
            }
        }

        private static bool ReadUsePolicy(string path, string config)
        {
            File.WriteAllText(path, config);
            Settings settings = new Settings();
            Assert.True(settings.Init());
            return settings.GetUsePolicy();
        }
    }
}
