// A stand-in for the game Mount & Blade II: Bannerlord, which can't be had here and is not rebuilt:
// only what src/ calls, written from its callers, with just enough game behind it to load and run the module.
using System.Reflection;
using System.Xml.Linq;
using SandBox.CampaignBehaviors;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.Election;
using TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using static TaleWorlds.CampaignSystem.Actions.ChangeOwnerOfSettlementAction;

namespace TaleWorlds.Library
{
    public struct Color
    {
        public static Color FromUint(uint rgba)
        {
            return new Color();
        }
    }

    public static class StringExtensions
    {
        public static string Add(this string text, string value, bool add)
        {
            return add ? text + value : text;
        }
    }
}

namespace TaleWorlds.Localization
{
    public class TextObject
    {
        private string text;
        private Dictionary<string, TextObject> variables = new();

        public TextObject(string text)
        {
            this.text = text;
        }

        public void SetTextVariable(string tag, TextObject value)
        {
            this.variables[tag] = value;
        }

        public override string ToString()
        {
            return this.variables.Aggregate(this.text, (text, v) => text.Replace("{" + v.Key + "}", v.Value.ToString()));
        }
    }
}

namespace TaleWorlds.Core
{
    public abstract class GameType
    {
    }

    public class Game
    {
        public GameType GameType { get; }
        public MBObjectManager ObjectManager { get; } = new();

        public Game(GameType gameType)
        {
            this.GameType = gameType;
        }
    }

    public class MBObjectBase
    {
        public string StringId { get; protected set; }
    }

    public class MBObjectManager
    {
        private Dictionary<string, MBObjectBase> objects = new();

        public T RegisterPresumedObject<T>(T obj) where T : MBObjectBase
        {
            this.objects.TryAdd(obj.StringId, obj);
            return (T)this.objects[obj.StringId];
        }
    }

    public class InformationMessage
    {
        public string Information { get; }

        public InformationMessage(string information, Color color)
        {
            this.Information = information;
        }
    }

    // Prints on stdout what the game shows on screen.
    public static class InformationManager
    {
        public static void DisplayMessage(InformationMessage message)
        {
            Console.WriteLine(message.Information);
        }

        public static void AddQuickInformation(TextObject message, int priority, object announcer, string soundEventPath)
        {
            Console.WriteLine(message);
        }
    }
}

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        // The game's part: loads the module that SubModule.xml names from the DLL beside it.
        public static MBSubModuleBase Load(string subModuleXml)
        {
            XDocument xml = XDocument.Load(subModuleXml);
            string dll = Path.Combine(Path.GetDirectoryName(subModuleXml), xml.Descendants("DLLName").First().Attribute("value").Value);
            string type = xml.Descendants("SubModuleClassType").First().Attribute("value").Value;
            MBSubModuleBase module = (MBSubModuleBase)Activator.CreateInstance(Assembly.LoadFrom(dll).GetType(type));
            module.OnSubModuleLoad();
            module.OnBeforeInitialModuleScreenSetAsRoot();
            return module;
        }

        public void StartCampaign()
        {
            this.OnGameInitializationFinished(new Game(new Campaign()));
        }

        protected internal virtual void OnSubModuleLoad()
        {
        }

        protected internal virtual void OnBeforeInitialModuleScreenSetAsRoot()
        {
        }

        public virtual void OnGameInitializationFinished(Game game)
        {
        }
    }
}

namespace TaleWorlds.CampaignSystem
{
    public interface IFaction
    {
        bool IsKingdomFaction { get; }
    }

    public interface IDataStore
    {
    }

    public abstract class CampaignBehaviorBase
    {
        public abstract void RegisterEvents();

        public abstract void SyncData(IDataStore dataStore);
    }

    public class Campaign : GameType
    {
        public static Campaign Current { get; private set; }
        internal Action<Settlement, bool, Hero, Hero, Hero, ChangeOwnerOfSettlementDetail> SettlementOwnerChanged;

        public Campaign()
        {
            Current = this;
            this.SettlementOwnerChanged += new SettlementClaimantCampaignBehavior().OnSettlementOwnerChanged;
            this.SettlementOwnerChanged += new DefaultNotificationsCampaignBehavior().OnSettlementOwnerChanged;
        }
    }

    public class PolicyObject : MBObjectBase
    {
        public TextObject Name { get; private set; }

        public PolicyObject(string stringId)
        {
            this.StringId = stringId;
        }

        public void Initialize(TextObject name, TextObject description, TextObject hint, TextObject subDescription, float weight1, float weight2, float weight3)
        {
            this.Name = name;
        }
    }

    public static class DefaultPolicies
    {
        public static List<PolicyObject> All { get; } = new();
    }

    public class Kingdom : IFaction
    {
        public static List<Kingdom> All { get; } = new();
        public bool IsKingdomFaction => true;
        public List<PolicyObject> ActivePolicies { get; } = new();
        public List<SettlementClaimantDecision> Decisions { get; } = new();

        public Kingdom()
        {
            All.Add(this);
        }

        public void AddPolicy(PolicyObject policy)
        {
            this.ActivePolicies.Add(policy);
        }

        public void RemovePolicy(PolicyObject policy)
        {
            this.ActivePolicies.Remove(policy);
        }
    }

    public class Clan : IFaction
    {
        public Kingdom Kingdom { get; }
        public bool IsKingdomFaction => false;

        public Clan(Kingdom kingdom)
        {
            this.Kingdom = kingdom;
        }
    }

    public class Hero
    {
        public static Hero MainHero { get; set; }
        public TextObject Name { get; }
        public Clan Clan { get; }
        public IFaction MapFaction => (IFaction)this.Clan.Kingdom ?? this.Clan;

        public Hero(string name, Clan clan)
        {
            this.Name = new TextObject(name);
            this.Clan = clan;
        }
    }

    public class Settlement
    {
        public TextObject Name { get; }
        public Hero Owner { get; internal set; }

        public Settlement(string name, Hero owner)
        {
            this.Name = new TextObject(name);
            this.Owner = owner;
        }
    }

    public class SiegeEvent
    {
    }
}

namespace TaleWorlds.CampaignSystem.Actions
{
    public static class ChangeOwnerOfSettlementAction
    {
        public enum ChangeOwnerOfSettlementDetail
        {
            Default,
            BySiege
        }

        public static void ApplyByDefault(Hero hero, Settlement settlement)
        {
            Apply(settlement, false, hero, null, ChangeOwnerOfSettlementDetail.Default);
        }

        public static void ApplyBySiege(Hero newOwner, Hero capturerHero, Settlement settlement)
        {
            Apply(settlement, true, newOwner, capturerHero, ChangeOwnerOfSettlementDetail.BySiege);
        }

        private static void Apply(Settlement settlement, bool openToClaim, Hero newOwner, Hero capturerHero, ChangeOwnerOfSettlementDetail detail)
        {
            Hero oldOwner = settlement.Owner;
            settlement.Owner = newOwner;
            Campaign.Current.SettlementOwnerChanged(settlement, openToClaim, newOwner, oldOwner, capturerHero, detail);
        }
    }
}

namespace TaleWorlds.CampaignSystem.Election
{
    public class SettlementClaimantDecision
    {
        private Clan proposerClan;

        public SettlementClaimantDecision(Clan proposerClan, Settlement settlement, Hero capturerHero, Clan clanToExclude, int maxWaitInHours)
        {
            this.proposerClan = proposerClan;
        }

        public virtual Clan DetermineChooser()
        {
            return this.proposerClan;
        }
    }
}

namespace TaleWorlds.CampaignSystem.SandBox.CampaignBehaviors
{
    public class SettlementClaimantCampaignBehavior
    {
        // The vote that the module skips, in the new owner's kingdom.
        public void OnSettlementOwnerChanged(Settlement settlement, bool openToClaim, Hero newOwner, Hero oldOwner, Hero capturerHero, ChangeOwnerOfSettlementDetail detail)
        {
            if (openToClaim)
            {
                newOwner.Clan.Kingdom.Decisions.Add(new SettlementClaimantDecision(newOwner.Clan, settlement, capturerHero, oldOwner.Clan, 48));
            }
        }
    }
}

namespace SandBox.CampaignBehaviors
{
    public class DefaultNotificationsCampaignBehavior
    {
        public void OnSettlementOwnerChanged(Settlement settlement, bool openToClaim, Hero newOwner, Hero previousOwner, Hero capturerHero, ChangeOwnerOfSettlementDetail detail)
        {
            if (detail == ChangeOwnerOfSettlementDetail.BySiege && capturerHero == Hero.MainHero)
            {
                TextObject text = new TextObject("You have taken {SETTLEMENT}.");
                text.SetTextVariable("SETTLEMENT", settlement.Name);
                InformationManager.AddQuickInformation(text, 0, null, "");
            }
        }
    }
}
