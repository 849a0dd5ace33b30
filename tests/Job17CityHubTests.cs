/*
 * Tests the city hub, which builds a city from the defence deck and shows the city's stats, and
 * the battle environment built from a battle's defence deck. The helpers give each rarity one
 * building definition whose base, middle and top blocks are prefabs registered under
 * "City/<rarity>/<part>", then lay out two three-storey buildings, a jumbotron on the second, a
 * background and a stats panel with a level-up rondel. The builders work over several frames, so
 * each test runs frames before reading the block clone names, sky and background sprites,
 * jumbotron texture and stats text. In every check the second building carries the deck's leading
 * rarity and the first the other rarity.
 */
using System.Collections.Generic;
using System.Linq;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 17: the city hub (AsyncCityBuilder building the city from the defence deck, CityStatsPopulator).
    /// </summary>
    [Collection("Engine")]
    public class Job17CityHubTests
    {
        private static QualityBasedPrefabResource Block(string rarity, string part)
        {
            // Registers a prefab only when the path does not load yet, so repeated calls across
            // rarities and tests reuse one prefab; naming it rarity plus part makes its clones
            // come out as, for example, "GoldBase(Clone)".
            string path = "City/" + rarity + "/" + part;
            if (Resources.Load<GameObject>(path) == null)
            {
                Resources.Register(path, Engine.NewPrefab(rarity + part));
            }
            // High and low resolution point to the same path, so whichever quality is used gives
            // the same block.
            return new QualityBasedPrefabResource { HighRes = new ResourcesObject { ResourcePath = path }, LowRes = new ResourcesObject { ResourcePath = path } };
        }

        /// <summary>
        /// One definition per rarity with no special blocks, so each storey is filled from the
        /// base, middle or top list.
        /// </summary>
        private static CityBuildingDefinition[] Buildings(string rarity)
        {
            CityBuildingDefinition d = ScriptableObject.CreateInstance<CityBuildingDefinition>();
            d.BaseBlocks = new[] { Block(rarity, "Base") };
            d.MiddleBlocks = new[] { Block(rarity, "Middle") };
            d.SpecialBlocks = new QualityBasedPrefabResource[0];
            d.TopBlocks = new[] { Block(rarity, "Top") };
            return new[] { d };
        }

        /// <summary>Gives a city its building and signage data and two three-storey buildings.</summary>
        private static void Fill(CityBuildingManager city)
        {
            city.CityBuildingData = ScriptableObject.CreateInstance<CityBuildingData>();
            city.CityBuildingData.CommonBuildings = Buildings("Bronze");
            city.CityBuildingData.UncommonBuildings = Buildings("Silver");
            city.CityBuildingData.RareBuildings = Buildings("Gold");
            city.CityBuildingData.SuperRareBuildings = Buildings("Diamond");
            city.CitySignageData = ScriptableObject.CreateInstance<CitySignageData>();
            // Every rarity gets an empty signage array, and the storeys below also turn signage
            // off.
            city.CitySignageData.CommonSignage = city.CitySignageData.UncommonSignage = city.CitySignageData.RareSignage = city.CitySignageData.SuperRareSignage = new CitySignageResource[0];
            // Two buildings of three storey locators each, added to RarityOrder in order, so index
            // 0 is the first and index 1 the second.
            for (int b = 0; b < 2; b++)
            {
                CityBuildingLocator building = GameScenes.Add<CityBuildingLocator>(city.gameObject, "Building" + b);
                building.MinStoreyHeight = 3;
                building.MaxStoreyHeight = 4;
                for (int s = 0; s < 3; s++)
                {
                    GameScenes.Add<CityStoreyLocator>(building.gameObject, "Storey" + s).EnableSignage = false;
                }
                city.RarityOrder.Add(building);
            }
        }

        /// <summary>The city hub as the scene holds it: a two-building city and the stats panel.</summary>
        private static CityStatsPopulator Hub(out AsyncCityBuilder city)
        {
            GameObject hub = new GameObject("CityHub");
            // Inactive until the city, jumbotron, background and stats panel are all wired.
            hub.SetActive(false);
            GameObject cityObject = GameScenes.Child(hub, "City");
            city = cityObject.AddComponent<AsyncCityBuilder>();
            Fill(city);
            // The jumbotron sits on RarityOrder[1], the building that gets the deck's leading
            // rarity.
            city.Jumbotron = Jumbotron(city);
            city.CityBackgroundImage = GameScenes.Add<CityBackgroundImage>(hub, "Background");
            // Two distinct sprites, so the tests can tell by reference which background the
            // builder chose.
            city.CityBackgroundImage.RareBackground = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            city.CityBackgroundImage.SuperRareBackground = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

            CityStatsPopulator stats = GameScenes.Add<CityStatsPopulator>(hub, "Stats");
            stats.CityBuilder = city;
            stats.Name = GameScenes.Add<Text>(stats.gameObject, "Name");
            stats.Health = Display(stats, "Health");
            stats.CriticalDamage = Display(stats, "CriticalDamage");
            stats.CriticalChance = Display(stats, "CriticalChance");
            stats.BronzeBuff = Display(stats, "Bronze");
            stats.SilverBuff = Display(stats, "Silver");
            stats.GoldBuff = Display(stats, "Gold");
            stats.DiamondBuff = Display(stats, "Diamond");
            GameObject rondel = GameScenes.Child(hub, "CityRondel");
            stats.CityRondel = rondel.AddComponent<CityLevelUpRondel>();
            stats.CityRondel.Rondel = rondel.AddComponent<AnimatedRadialValue>();
            stats.CityRondel.Level = GameScenes.Add<AnimatedTextValue>(rondel, "Level");
            stats.CityRondel.Exp = GameScenes.Add<Text>(rondel, "Exp");
            stats.CityRondel.RondelAnimator = rondel.AddComponent<Animator>();
            stats.CityRondel.Portrait = GameScenes.Add<Image>(rondel, "Portrait");
            stats.CityRondel.MonsterGraphicsLibrary = Job13MonsterLevelUpTests.Graphics();
            stats.CityRondel.ExpBoostLocator = GameScenes.Child(rondel, "ExpBoost").transform;
            hub.SetActive(true);
            return stats;
        }

        private static Jumbotron Jumbotron(CityBuildingManager city)
        {
            Jumbotron jumbotron = GameScenes.Add<Jumbotron>(city.gameObject, "Jumbotron");
            jumbotron.Building = city.RarityOrder[1];
            jumbotron.Mesh = jumbotron.gameObject.AddComponent<MeshRenderer>();
            jumbotron.CommonJumbotron = new ResourcesObject { ResourcePath = "City/Jumbotron/Bronze" };
            jumbotron.UncommonJumbotron = new ResourcesObject { ResourcePath = "City/Jumbotron/Silver" };
            jumbotron.RareJumbotron = new ResourcesObject { ResourcePath = "City/Jumbotron/Gold" };
            jumbotron.SuperRareJumbotron = new ResourcesObject { ResourcePath = "City/Jumbotron/Diamond" };
            return jumbotron;
        }

        /// <summary>
        /// Each stat display is a child with its own Text and Animator.
        /// </summary>
        private static CityStatsPopulator.StatDisplay Display(CityStatsPopulator stats, string name)
        {
            GameObject go = GameScenes.Child(stats.gameObject, name);
            return new CityStatsPopulator.StatDisplay { Text = go.AddComponent<Text>(), Animator = go.AddComponent<Animator>() };
        }

        /// <summary>The block names of each building, bottom storey first.</summary>
        private static List<string> Blocks(CityBuildingManager city, int building)
        {
            // Storeys without a block are skipped; names stay in storey order from the bottom up.
            return city.RarityOrder[building].Storeys.Where(s => s.Block != null).Select(s => s.Block.name).ToList();
        }

        [Fact]
        public void Job17_CityHub()
        {
            Assert.True(Harness.Boot());
            Texture2D gold = new Texture2D(1, 1);
            // Only the gold jumbotron texture is registered, so Assert.Same shows the gold path
            // was chosen.
            Resources.Register("City/Jumbotron/Gold", gold);
            AsyncCityBuilder city;
            CityStatsPopulator stats = Hub(out city);
            // The builder works asynchronously; ten frames let it finish before anything is read.
            Engine.RunFrames(10);

            // The stats text of a new city.
            Assert.Equal("100", stats.Health.Text.text);
            Assert.Equal("+55%", stats.CriticalDamage.Text.text);
            Assert.Equal("-94%", stats.CriticalChance.Text.text);
            Assert.Equal("+0%", stats.GoldBuff.Text.text);
            Assert.Equal(Data.Database.Instance.GetData<Data.StringTableData>().Translate("ID_UNNAMED_USER"), stats.Name.text);

            // The default defence deck holds four bronze, four silver and four gold cards: the city
            // is gold with one silver building, under the gold sky and jumbotron.
            Assert.Equal(new[] { "GoldBase(Clone)", "GoldMiddle(Clone)", "GoldTop(Clone)" }, Blocks(city, 1));
            // The first building is only checked for silver blocks and a count of three, not for
            // each part.
            Assert.All(Blocks(city, 0), n => Assert.StartsWith("Silver", n));
            Assert.Equal(3, Blocks(city, 0).Count);
            Assert.Same(city.CityBackgroundImage.RareBackground, city.CityBackgroundImage.GetComponent<Image>().sprite);
            Assert.True(city.Jumbotron.gameObject.activeSelf);
            Assert.Same(gold, city.Jumbotron.Mesh.material.mainTexture);
        }

        [Fact]
        public void DeckChangeRebuildsTheCityWithTheRarestOfItsTwoMainRarities()
        {
            Assert.True(Harness.Boot());
            AsyncCityBuilder city;
            Hub(out city);
            Engine.RunFrames(10);

            // Eight bronze cards and four diamonds: diamond leads although bronze is more common.
            ProfileCardList deck = PlayerProfile.DefenseCards.Deck;
            deck.Clear();
            foreach (int id in new[] { 0, 1, 2, 3, 16, 20, 24, 28, 12, 13, 14, 15 })
            {
                deck.AddCard(id);
            }
            // The deck is edited directly, so the update event is raised by hand; the city is
            // rebuilt over the following frames.
            PlayerProfile.DefenseCards.InvokeCardsUpdated();
            Engine.RunFrames(10);

            Assert.Equal(new[] { "DiamondBase(Clone)", "DiamondMiddle(Clone)", "DiamondTop(Clone)" }, Blocks(city, 1));
            Assert.Equal(new[] { "BronzeBase(Clone)", "BronzeMiddle(Clone)", "BronzeTop(Clone)" }, Blocks(city, 0));
            // Exactly three diamond-named transforms under the second building, so the rebuild did
            // not stack a second set of diamond blocks.
            Assert.Equal(3, city.RarityOrder[1].GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Diamond")));
            Assert.Same(city.CityBackgroundImage.SuperRareBackground, city.CityBackgroundImage.GetComponent<Image>().sprite);
        }
    

        [Fact]
        public void BattleEnvironmentIsBuiltFromTheCityDefenceDeck()
        {
            Assert.True(Harness.Boot());
            // Only the rare sky path resolves to a texture; the other fields point to "Sky/None",
            // which is never registered.
            Resources.Register("Sky/Gold", new Texture2D(1, 1));
            EnvironmentManager environment = null;
            // The callback fills the battle root with the environment before the stage starts, so
            // the environment sees the battle's defence deck.
            BattleStage stage = BattleStage.Enter(root =>
            {
                GameObject go = GameScenes.Child(root, "Environment");
                environment = go.AddComponent<EnvironmentManager>();
                environment.Sky = GameScenes.Add<MeshRenderer>(go, "Sky");
                foreach (string field in new[] { "CommonSky", "UncommonSky", "RareSky", "SuperRareSky", "CommonBuildingBillboard", "UncommonBuildingBillboard", "RareBuildingBillboard", "SuperRareBuildingBillboard" })
                {
                    GameScenes.Set(environment, field, new ResourcesObject { ResourcePath = field == "RareSky" ? "Sky/Gold" : "Sky/None" });
                }
                environment.CityBuildings = GameScenes.Add<CityBuildingManager>(go, "City");
                Fill(environment.CityBuildings);
                environment.Jumbotron = Jumbotron(environment.CityBuildings);
            });
            // Frames for the environment to build its sky and city.
            Engine.RunFrames(3);

            // The battle's defence deck (four bronze, four silver, four gold cards) gives a gold sky and city.
            Assert.Equal(12, stage.Context.DefenseDeck.Deck.Count + stage.Context.DefenseDeck.Hand.Count);
            Assert.Same(Resources.Load<Texture2D>("Sky/Gold"), environment.Sky.material.mainTexture);
            // Only the first three block names of the second building are compared.
            Assert.Equal(new[] { "GoldBase(Clone)", "GoldMiddle(Clone)", "GoldTop(Clone)" }, Blocks(environment.CityBuildings, 1).Take(3).ToArray());
        }
    }
}
